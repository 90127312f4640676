/*
 * Runs a step-by-step wizard window that collects the settings for a new collection, and for the
 * environment too when the environment has no collections yet, then processes that collection on a
 * background task. The Loaded handler builds the header and the list of steps. Each navigation
 * path (clicking the list, Back, Next) first validates the step being left, then updates _index,
 * sets the button states and swaps the panel shown by ucDados. When the list has four steps, the
 * environment step is absent and each switch adds one to the index, so case numbers 0 to 4 always
 * mean the same kind of step. Confirm checks every step's icon, creates the output folder, builds
 * the collection and runs it with a cancellation token that the Cancel button also uses through
 * ManipuladorProcessamento, then writes an optional error log, records the collection in the
 * environment and closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Threading.Tasks.Sources;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.DAL;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.UI;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using _solrezo.Languages;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;
using MaterialDesignThemes.Wpf;
using Syncfusion.Windows.Shared;
using Syncfusion.Windows.Tools.Controls;
using MetadataExtractor;
using Directory = System.IO.Directory;
using Syncfusion.UI.Xaml.Charts;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class NovaColecao : ChromelessWindow
    {
        public ItemPadrao ItemPadrao;
        public Brush CorJanela {
            get;
            set;
        }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change of the window
        /// colour.
        /// </summary>
        public Brush _corJanelaEscura
        {
            get { return ImagemHelper.EscurecerCor(CorJanela); }
        }

        /// <summary>
        /// Zero-based position in lbItens of the step now shown; it is the raw list index, before
        /// the one-step shift used by the switch statements.
        /// </summary>
        private int _index { get; set; }
        public int Contador { get; set; }
        /// <summary>
        /// Replaced on every confirm and read by the Cancel handler and by the catch block of
        /// btnConfirmar_Click; it is null until the first confirm.
        /// </summary>
        private CancellationTokenSource CancelToken { get; set; }
        private bool EstaPausado { get; set; }
        private object TravaDePausa { get; set; } = new object();

        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Filled in the constructor from the custom Syncfusion chart palette resource.
        /// </summary>
        private List<Brush> PaletaDeCores { get; set; } = new List<Brush>();
        /// <summary>
        /// Shared between the background processing, the Cancel button and the cancellation
        /// cleanup, which resets its FoiCancelado flag.
        /// </summary>
        public ManipuladorDeProcessamento ManipuladorProcessamento { get; set; } = new ManipuladorDeProcessamento();

        public string Topo { get; set; }

        public string TituloJanela { get => Title; set => Title = value; }
        public string IconeJanela { get; set; }
        public Colecao Colecao { get; set; }

        private AmbienteExploradorDeArquivos Ambiente { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }

        /// <summary>
        /// The title and the group header depend on whether the environment already has
        /// collections: with none, this wizard also creates the environment itself.
        /// </summary>
        public NovaColecao(AmbienteExploradorDeArquivos ambiente, ExploradorDeArquivos exploradorDeArquivos)
        {
            InitializeComponent();

            string titulo;

            if (ambiente.Colecoes.Count < 1)
            {
                titulo = Lang.Label("Assistente_de_criacao_de_Ambiente");
                gbPassos.Header = Lang.Label("Novo_Ambiente");
            }
            else
            {
                titulo = Lang.Label("Assistente_de_criacao_de_Colecao");
                gbPassos.Header = Lang.Label("Nova_Colecao");
            }

            TituloJanela = titulo;

            Ambiente = ambiente;
            ExploradorDeArquivos = exploradorDeArquivos;
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Explorador_Arquivos";

            // The as cast gives null if the resource is not a SolidColorBrush, and that null then
            // becomes the window and status bar background.
            CorJanela = (System.Windows.Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush);
            PaletaDeCores = (System.Windows.Application.Current.Resources["CustomColor"] as Syncfusion.UI.Xaml.Charts.ChartColorModel).
                                GetBrushes(Syncfusion.UI.Xaml.Charts.ChartColorPalette.Custom);

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // Passes the explorer to the data control so that its progress reporting can use it.
            ucDados.getExploradorDeArquivosParaManipularProgressBar(exploradorDeArquivos);
        }

        /// <summary>
        /// Every step starts with the CheckboxIntermediate icon, which ValidacaoBotaoConfirmar
        /// reads as a step that has not been validated yet.
        /// </summary>
        private void CriarMenuItem(string titulo, string icone, int numeroItem, ObservableCollection<MenuItemEtapa> listaItens)
        {
            var novaAba = new MenuItemEtapa()
            {
                Numero = numeroItem,
                Titulo = titulo,
                Icone = System.Windows.Application.Current.Resources[icone] as ImageSource,
                IconKind = MaterialDesignThemes.Wpf.PackIconKind.CheckboxIntermediate
            };

            listaItens.Add(novaAba);
        }

        /// <summary>
        /// Builds five steps when the environment has no collections, or four when the environment
        /// step is left out; the display numbers run from 1 with no gaps in both cases.
        /// </summary>
        private void CarregarMenuDeItensDaJanela()
        {
            var listaItens = new ObservableCollection<MenuItemEtapa>();
            int contadorDoNumeroItem = 0;


            if (Ambiente.Colecoes.Count < 1)
            {
                contadorDoNumeroItem++;
                CriarMenuItem(Lang.Label("Ambiente"), "ExploradorArquivos_Cor", contadorDoNumeroItem, listaItens);
            }

            // Colecao

            contadorDoNumeroItem++;
            CriarMenuItem(Lang.Label("Colecao"), "EA_Colecao", contadorDoNumeroItem, listaItens);

            // Evidencias

            contadorDoNumeroItem++;
            CriarMenuItem(Lang.Label("Evidencias"), "EA_Evidencia", contadorDoNumeroItem, listaItens);

            // Parametros

            contadorDoNumeroItem++;
            CriarMenuItem(Lang.Label("Parametros"), "Selecionar_ComParametros", contadorDoNumeroItem, listaItens);

            // Diretorio de saida

            contadorDoNumeroItem++;
            CriarMenuItem(Lang.Label("Diretorio_de_Saida"), "Ligacao_Saida", contadorDoNumeroItem, listaItens);

            // Bind

            lbItens.ItemsSource = listaItens;
            // Selecting index 0 matches the starting value of _index, so the first click or button
            // press validates the right step.
            lbItens.SelectedIndex = 0;

            AlternarVisualizacaoNaTela(lbItens.SelectedIndex);

        }

        /// <summary>
        /// The item is fetched with the raw list index before the shift, while the switch uses the
        /// shifted index. For example, with four steps, index 0 fetches the collection item,
        /// becomes 1, and is validated by its name field.
        /// </summary>
        private void ValidarItensDoIndexAnterior(int index)
        {
            var itemDaLista = lbItens.Items.GetItemAt(index) as MenuItemEtapa;

            if ((lbItens.Items.Count == 4) && (index < 4))
            {
                index++;
            }

            switch (index)
            {
                case 0:
                    ucDados.ValidarNomeDoAmbiente(itemDaLista);
                    break;
                case 1:
                    ucDados.ValidarEntidadePeloCampoNome(ExploradorDeArquivosHelper.GetEntidadeModeloColecoes(), ExploradorDeArquivosHelper.GetEntidadePadraoColecoes(), ucDados.stkColecao, itemDaLista);
                    break;
                case 2:
                    ucDados.ValidarSeEvidenciaExiste(itemDaLista);
                    break;
                case 3:
                    ucDados.ValidarCheckBoxesProcessamento(itemDaLista);
                    break;
                case 4:
                    ucDados.ValidarDiretorioSaida(itemDaLista);
                    break;
            }
        }

        /// <summary>
        /// Same one-step shift as in validation; the legend panel is shown only for the
        /// environment, collection and evidence steps.
        /// </summary>
        private void AlternarVisualizacaoNaTela(int index)
        {
            if (lbItens.Items.Count == 4) 
            {
                index++;
            }

            switch (index)
            {
                case 0:
                    ucDados.VisualizarDefinicoesDoAmbiente();
                    stkLegenda.Visibility = Visibility.Visible;
                    break;
                case 1:
                    ucDados.VisualizarDefinicoesDaColecao();
                    stkLegenda.Visibility = Visibility.Visible;
                    break;
                case 2:
                    ucDados.VisualizarDefinicoesDeEvidencias();
                    stkLegenda.Visibility = Visibility.Visible;
                    break;
                case 3:
                    ucDados.VisualizarSelecaoDeParametros();
                    stkLegenda.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    ucDados.VisualizarSeleçãoDeDiretorioDeSaida();
                    stkLegenda.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Case 0 disables Back and case 4, the output folder step, swaps Next for Confirm. With
        /// four steps, list index 0 maps to case 1, so Back stays enabled there, but
        /// btnVoltar_Click returns at once when _index is 0.
        /// </summary>
        private void ValidarSelecaoDeItemNaLista(int index)
        {
            if (lbItens.Items.Count == 4)
            {
                index++;
            }

            switch (index)
            {
                case 0:
                    btnVoltar.IsEnabled = false;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    if (lbItens.Items.Count == 4)
                    {
                        btnVoltar.IsEnabled = true;
                    }
                    else
                    {
                        btnVoltar.IsEnabled = true;
                    }
                    
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 2:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 3:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = true;
                    btnProximo.Visibility = Visibility.Visible;
                    btnConfirmar.Visibility = Visibility.Collapsed;
                    break;
                case 4:
                    btnVoltar.IsEnabled = true;
                    btnProximo.IsEnabled = false;
                    btnProximo.Visibility = Visibility.Collapsed;
                    btnConfirmar.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Returns true only when no step is still unvalidated or invalid; any exception is shown
        /// in a message box and counts as a failed check.
        /// </summary>
        private bool ValidacaoBotaoConfirmar()
        {
            try
            {
                var itensDaLista = lbItens.Items.OfType<MenuItemEtapa>();

                // A step is validated only when the user leaves it, and nobody leaves the last
                // step before confirming, so a filled output folder marks that final step valid
                // here.
                if (!ucDados.txtDiretorioDeSaida.Text.IsNullOrWhiteSpace())
                {
                    var indexultimo = lbItens.Items.Count;
                    indexultimo--;
                    var ultimoItem = lbItens.Items.GetItemAt(indexultimo) as MenuItemEtapa;
                    ultimoItem.ValidarItem();
                }

                // Unvalidated steps are reported before invalid ones; each message lists the
                // titles of the matching steps, one per line.
                if (itensDaLista.Any(x => (int)x.IconKind == (int)PackIconKind.CheckboxIntermediate))
                {
                    var itemNaoValidados = itensDaLista.Where(x => (int)x.IconKind == (int)PackIconKind.CheckboxIntermediate).
                                                        Select(x => x.Titulo);

                    CbMessageBox.Show(Lang.Message("Voce_nao_concluiu_todas_as_etapas_para_a_criacao_de_uma_nova_colecao_P0", string.Join("\n", itemNaoValidados)),
                                                Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);

                    return false;
                }

                if (itensDaLista.Any(x => (int)x.IconKind == (int)PackIconKind.CancelBold))
                {
                    var itemInvalidos = itensDaLista.Where(x => (int)x.IconKind == (int)PackIconKind.CancelBold).
                                                     Select(x => x.Titulo);

                    CbMessageBox.Show(Lang.Message("E_necessario_preencher_os_atributos_obrigatorios_das_seguintes_etapas_P0", string.Join("\n", itemInvalidos)),
                                      Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                    return false;
                }


                return true;
            }

            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                return false;
            }
        }

        /// <summary>
        /// Writes the error log of the last run to a text file in the output folder; the new GUID
        /// in the name gives each run its own file.
        /// </summary>
        private void GerarLogDeErro(string diretorioDeSaida)
        {
            var guid = Guid.NewGuid();
            var diretorio = $@"{diretorioDeSaida}\{Lang.Label("Log_de_Erros")} {guid}.txt";
            File.Create(diretorio).Close();

            // With no errors recorded, the file gets a localized completion message instead; the
            // ?? "" keeps the stored text non-null if that message lookup returns null.
            if (ExploradorDeArquivos.LogDeErro.IsNullOrWhiteSpace())
            {
                ExploradorDeArquivos.LogDeErro = Lang.Message("Processamento_finalizou_sem_erros") ?? "";
            }

            File.WriteAllText(diretorio, ExploradorDeArquivos.LogDeErro);
        }

        private void CancelarOperacao()
        {
        }

        /// - EVENTOS - ///

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The ribbon header is built and attached to borderTopo but kept collapsed.
            var novaAba = new UCRibbonAreaAbas(abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource
            };

            borderTopo.Child = novaAba;
            borderTopo.Visibility = Visibility.Collapsed;

            // The step list is built here rather than in the constructor.
            CarregarMenuDeItensDaJanela();

        }

        /// <summary>
        /// A click with no selected item is ignored.
        /// </summary>
        private void Item_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (lbItens.SelectedItem == null)
                {
                    return;
                }

                // The step being left is validated with the stored _index before it is overwritten
                // by the new selection; swapping these lines would validate the step just clicked.
                ValidarItensDoIndexAnterior(_index);

                _index = lbItens.SelectedIndex;

                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }

            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Does nothing on the first step; otherwise validates the current step, moves back one,
        /// and keeps the list selection in step with _index.
        /// </summary>
        private void btnVoltar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_index == 0)
                {
                    return;
                }

                ValidarItensDoIndexAnterior(_index);

                _index--;

                lbItens.SelectedIndex = _index;

                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }

            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnProximo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With five steps the last list index is 4. With four steps the last index is 3,
                // where ValidarSelecaoDeItemNaLista has already hidden the Next button.
                if ((_index == 4) || (_index == 5))
                {
                    return;
                }

                ValidarItensDoIndexAnterior(_index);

                _index++;
                lbItens.SelectedIndex = _index;

                ValidarSelecaoDeItemNaLista(_index);
                AlternarVisualizacaoNaTela(_index);
            }

            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The token and progress bar are handed over only while FoiCancelado is false, so repeated
        /// clicks do nothing until the cancellation cleanup resets that flag.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ManipuladorProcessamento.FoiCancelado)
                {
                    ManipuladorProcessamento.ManipularProcessamento(CancelToken, ucProgressBarColecao);
                }
            }

            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private async void btnConfirmar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidacaoBotaoConfirmar())
                {
                    return;
                }

                // The output folder is the chosen path with a localized folder name added as a
                // subfolder; CreateDirectory does not fail if that folder already exists.
                var diretorio = ucDados.txtDiretorioDeSaida.Text + "\\" + Lang.Label("Diretorio_de_Saida");

                Directory.CreateDirectory(diretorio);

                // If anything later fails, the catch block removes this collection from
                // Ambiente.Colecoes.
                Colecao = ucDados.CriarColecao(Ambiente, diretorio);

                // A new token source for each run, so a cancelled earlier run does not leave the
                // next one already cancelled.
                CancelToken = new CancellationTokenSource();
                var token = CancelToken.Token;

                token.Register(CancelarOperacao);

                ucProgressBarColecao.InicializarProgressBar(Lang.Label("Carregando"), 0, true);
                btnConfirmar.IsEnabled = false;
                ucProgressBarColecao.MostrarBotaoCancelar(btnCancelar_Click);


                // The token goes both to Task.Run and into the processing itself; a cancellation
                // that surfaces as an exception is caught below and recognized by checking the
                // token. After the await, the code resumes on the UI thread.
                await Task.Run(() => ExploradorDeArquivos.CriarNovaColecaoDeOutraTela(Colecao, ucProgressBarColecao, token, ManipuladorProcessamento), token);

                // Reached only on success: the progress bar is closed and Confirm is enabled
                // again.
                ucProgressBarColecao.FinalizarProgresso();
                btnConfirmar.IsEnabled = true;

                // The log is written after the collection is processed, so it holds the errors
                // of this run.
                if (ucDados.ckLogDeErros.IsChecked == true)
                {
                    GerarLogDeErro(diretorio);
                }

                // The name typed in the wizard is used only when the environment has no name yet,
                // which is the case when this run creates the environment.
                if (Ambiente.NomeDoAmbiente.IsNullOrWhiteSpace())
                {
                    Ambiente.NomeDoAmbiente = ucDados.txtNomeDoAmbiente.Text;
                }

                // Records the new collection file in the environment; DialogResult true gives the
                // caller a positive result once the window closes.
                Ambiente.CaminhosDasColecoes.Add(Colecao.ArquivoDaColecao);
                DialogResult = true;

                GC.Collect();
                Close();

            }

            catch (Exception erro)
            {
                // The token decides between a user cancellation and a real error. A cancellation
                // shows a resource-release bar, removes the collection, resets FoiCancelado so
                // Cancel works on the next run, clears any cursor override and keeps the window
                // open with no message.
                if (CancelToken != null && CancelToken.Token.IsCancellationRequested)
                {
                    ucProgressBarColecao.FinalizarProgresso();
                    ucProgressBarColecao.InicializarProgressBar(Lang.Label("Liberando_recursos"), 0, true);
                    Ambiente.Colecoes.Remove(Colecao);
                    btnConfirmar.IsEnabled = true;

                    // Closes the release bar through the application dispatcher right after it was
                    // opened.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            this.ucProgressBarColecao.FinalizarProgresso();

                        }));

                    ManipuladorProcessamento.FoiCancelado = false;
                    Mouse.OverrideCursor = null;
                    GC.Collect();

                    return;
                }

                // For any other error, the same cleanup runs before the message is shown, and the
                // window stays open so the user can correct the input and confirm again.
                ucProgressBarColecao.FinalizarProgresso();
                Ambiente.Colecoes.Remove(Colecao);
                btnConfirmar.IsEnabled = true;

                CbMessageBox.Show(erro.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

    }
}
