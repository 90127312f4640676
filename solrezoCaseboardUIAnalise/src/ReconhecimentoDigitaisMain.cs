/*
 * Lets the user load fingerprint images, search each selected one against the fingerprints of the
 * intelligence database, and send chosen matches to link analysis. Each loaded fingerprint becomes
 * a selectable control in lstDigitais, paired with a horizontal result row in stkFacesSemelhantes;
 * both carry the same short ID in Tag, and the row is also named "stk" plus that ID. The search
 * runs on a BackgroundWorker that finds each row by that name and fills it with the best matches.
 * It marshals every UI access through the Dispatcher. The send command walks the rows, maps each
 * back to its source control through the shared ID, and builds deduplicated entities and links. It
 * passes them to the calling link-analysis window or to a new one.
 */
using _solrezo.Caseboard;
using _solrezo.Caseboard.BLL;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using Syncfusion.UI.Xaml.ProgressBar;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise;

public partial class ReconhecimentoDigitaisMain : ChromelessWindow
{
    #region Propriedades/Construtores

    /// <summary>
    /// Static commands, so every window instance shares them; each instance adds its own
    /// CommandBinding in CarregarEventosRoteados, and PreencherAbasERibbons attaches them to the
    /// ribbon buttons.
    /// </summary>
    public static RoutedCommand btnCarregarImagem = new RoutedCommand();
    public static RoutedCommand btnPesquisarNoBancoDeInteligencia = new RoutedCommand();
    public static RoutedCommand btnEnviarParaAnaliseDeVinculos = new RoutedCommand();

    /// <summary>
    /// Caps how many matches Worker_DoWork puts in each result row; set to 10 on Loaded and changed
    /// in steps of 5, never below 0.
    /// </summary>
    public int LimiteResultados { get; set; }
    /// <summary>
    /// Mirrors the slider value; starts at 40 on Loaded.
    /// </summary>
    public int PercentualCorte { get; set; }
    /// <summary>
    /// When this holds an AnaliseDeVinculos, sending inserts the data into that window and closes
    /// this one instead of opening a new analysis window.
    /// </summary>
    public object JanelaChamadora { get; set; }

    /// <summary>
    /// Field initializers run before the constructor, so this default item is resolved on
    /// construction; CriarEntidadeDigital and CriarLigacaoDigitais read their "Digital" and
    /// "Similaridade Digital" templates from it.
    /// </summary>
    private ItemPadrao itemPadraoFace = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor == "Digitais");
    /// <summary>
    /// Stamp the "Origem" system attribute with the localized window label on every entity and link
    /// this window creates; built in the constructor from the attribute lists below.
    /// </summary>
    private AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
    private AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }
    private List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
    private List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
    /// <summary>
    /// Fingerprints handed to the constructor; Loaded puts them in the list only if any exist.
    /// </summary>
    private List<Digital> Digitais { get; set; } = new List<Digital>();

    /// <summary>
    /// Reset at each search, incremented on the worker thread and read on the UI thread after
    /// completion to decide whether to show "no result".
    /// </summary>
    private int contagemDigitaisEncontradas;
    /// <summary>
    /// A single worker serves every search; calling RunWorkerAsync while it is busy throws, and the
    /// search handler's catch shows that message.
    /// </summary>
    readonly BackgroundWorker worker = new BackgroundWorker();

    public string TituloJanela { get { return Title; } set { Title = value; } }
    public string IconeJanela { get; set; }
    public string Topo { get; set; }
    public Brush CorJanela { get; set; }
    /// <summary>
    /// Recomputed from CorJanela on every read.
    /// </summary>
    public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }

    /// <summary>
    /// Filled once by PreencherAbasERibbons and handed to the ribbon area on Loaded.
    /// </summary>
    List<Aba> abas = new List<Aba>();

    /// <summary>
    /// A null argument keeps the empty Digitais list, so Loaded adds nothing.
    /// </summary>
    public ReconhecimentoDigitaisMain(List<Digital> digitais = null)
    {
        InitializeComponent();

        CarregarEventosRoteados();

        if (digitais != null)
        {
            Digitais = digitais;
        }

        TituloJanela = Lang.Label("Reconhecimento_de_Digitais");
        IconeJanela = "ReconhecimentoDigitais";
        Topo = "Topo_Reconhecimento_Digitais";
        // The as cast yields null if the resource is not a SolidColorBrush.
        CorJanela = Application.Current.Resources["CorReconhecimentoDigital"] as SolidColorBrush;
        Background = CorJanela;
        sbStatusBar.Background = CorJanela;

        parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros()
        {
            ValorAtributo = Lang.Label("Reconhecimento_de_Digitais"),
            GerarHash = false,
            MascaraCustomizada = "",
            AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem")
        };

        parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros()
        {
            ValorAtributo = Lang.Label("Reconhecimento_de_Digitais"),
            GerarHash = false,
            MascaraCustomizada = "",
            AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem")
        };

        // DoWork runs on a pool thread, while ProgressChanged and RunWorkerCompleted come back on
        // the UI thread that started the worker; cancellation support lets Closing stop the
        // search.
        worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
        worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
        worker.WorkerReportsProgress = true;
        worker.WorkerSupportsCancellation = true;
    }

    private void CarregarEventosRoteados()
    {
        CommandBindings.Add(new CommandBinding(btnCarregarImagem, btnCarregarImagem_Executed));
        CommandBindings.Add(new CommandBinding(btnPesquisarNoBancoDeInteligencia, btnPesquisarNoBancoDeInteligencia_Executed));
        CommandBindings.Add(new CommandBinding(btnEnviarParaAnaliseDeVinculos, btnEnviarParaAnaliseDeVinculos_Executed));
    }

    private void PreencherAbasERibbons()
    {
        Aba abaInicio = new Aba("Página Inicial", true, true);

        #region Aba Página Inicial

        // Each call takes an icon resource key, a group label, a caption and the routed command
        // the button runs.
        BotaoRibbonHelper.CriarBotao(abaInicio, "RecFacCarregarImagem", Lang.Label("Arquivos"), Lang.Label("Carregar_Imagem_ML"), btnCarregarImagem);
        BotaoRibbonHelper.CriarBotao(abaInicio, "RecFacPesquisaBancoInteligencia", Lang.Label("Pesquisar"), Lang.Label("Pesquisar_no_Banco_de_Inteligencia_ML"), btnPesquisarNoBancoDeInteligencia);
        BotaoRibbonHelper.CriarSeparador(abaInicio);
        BotaoRibbonHelper.CriarBotao(abaInicio, "Enviar_Analise_Vinculos", Lang.Label("Enviar"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnaliseDeVinculos);

        abas.Add(abaInicio);

        #endregion
    }

    #endregion

    #region Métodos privados

    /// <summary>
    /// Loads one image file into a Digital and appends it to the list; any failure, including one
    /// reading the file, is shown as a message.
    /// </summary>
    private void btnCarregarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.DefaultExt = ".*";
            dialog.Filter = "Image Files (*.jpeg;*.jpg;*.bmp;*.png;*.tiff;*.tif)|*.jpeg;*.jpg;*.bmp;*.png;*.tiff;*.tif|All Files (*.*)|*.*"; // Filter files by extension
            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool, so both null and false mean the user cancelled.
            if (result != true)
            {
                return;
            }

            using ( _ = new WaitCursor(TipoCursor.Pesquisa))
            {
                List<Digital> digitais = new List<Digital>
                {
                    DigitalHelper.GetDigital(dialog.FileName)
                };
                AtualizarListaDePesquisa(digitais);
            }
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    /// <summary>
    /// Each fingerprint gets a source control and an empty result row sharing a 10-character ID.
    /// The source's similarity is 0.0 because it is compared with nothing yet. Source controls pass
    /// true to UCDigital_Selecionar, while result controls in Worker_DoWork pass false.
    /// </summary>
    private void AtualizarListaDePesquisa(List<Digital> digitais)
    {
        using ( _ = new WaitCursor(TipoCursor.Pesquisa))
        {
            foreach (var digital in digitais)
            {
                var guid = ShortID.Generate(10, false, false);

                DigitalComparacao comparacao = new DigitalComparacao();
                comparacao.Digital = digital;
                comparacao.Similaridade = 0.0;

                UCDigital_Selecionar uc = new UCDigital_Selecionar(comparacao, true);
                uc.Tag = guid;
                uc.Height = 115;
                uc.Width = 100;

                StackPanel stk = new StackPanel();
                // Worker_DoWork finds this row by the name "stk" plus the control's Tag, so Name
                // and Tag must stay in step.
                stk.Name = "stk" + guid;
                stk.Tag = guid;
                stk.Orientation = Orientation.Horizontal;
                stk.Height = 120;
                stkFacesSemelhantes.Children.Add(stk);

                ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
                // The lambda captures this row and control, so Excluir removes exactly this pair.
                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), menu, "Excluir", (s, e) => { ItemExcluir_Click(s, e, stk, uc); });
                uc.ContextMenu = menu;

                lstDigitais.Children.Add(uc);
            }
        }
    }

    //Eventos da barra de menu
    void ItemExcluir_Click(object sender, RoutedEventArgs e, StackPanel stkDigitais, UCDigital_Selecionar ucDigital)
    {
        try
        {
            // Clears the row's matches, then removes the row and its source, so no row is left
            // without the control whose Tag maps it.
            stkDigitais.Children.Clear();
            stkFacesSemelhantes.Children.Remove(stkDigitais);
            lstDigitais.Children.Remove(ucDigital);
        }
        catch (Exception)
        {
            CbMessageBox.Show(Lang.Message("Erro_ao_excluir_a_digital"), Lang.Label("Reconhecimento_de_Digitais"));
        }
    }

    /// <summary>
    /// Opened from a result's context menu; shows the loaded fingerprint and the candidate side by
    /// side in a modal matcher window.
    /// </summary>
    private void Menu_Click(object sender, RoutedEventArgs e, Digital digitalA, Digital digitalB)
    {
        try
        {
            new ReconhecimentoDigitais_Matcher(digitalA, digitalB).ShowDialog();
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    private void btnPesquisarNoBancoDeInteligencia_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            // Reset before starting, because the worker only adds to it.
            contagemDigitaisEncontradas = 0;
            ucProgressBar.Visibility = Visibility.Visible;
            // The cursor is set back to the arrow in Worker_RunWorkerCompleted.
            _ = new WaitCursor(TipoCursor.Pesquisa);

            worker.RunWorkerAsync();
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    private void btnEnviarParaAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            // Stops quietly when the license lacks link analysis.
            if (App.VerificaSeLicencaPermiteUsoDaFerramenta(Ferramenta.AnaliseDeVinculos) == false)
            {
                return;
            }

            List<Entidade> entidades = new List<Entidade>();
            List<Ligacao> ligacoes = new List<Ligacao>();

            // First guard: no fingerprint loaded. Second guard: none of the loaded ones is
            // checked.
            if (lstDigitais.Children.OfType<UCDigital_Selecionar>().Any() == false)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_digital_para_comparacao"), Lang.Label("Reconhecimento_de_Digitais"));
                return;
            }
            else if (lstDigitais.Children.OfType<UCDigital_Selecionar>().Any(x => x.Selecionado) == false)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_digital_selecionada_para_comparacao"), Lang.Label("Reconhecimento_de_Digitais"));
                return;
            }

            // Counts rows holding at least one checked match; zero leads to the warning below,
            // even if the loaded fingerprints are checked.
            var countEncontrado = 0;

            //Pegar cada digital
            var bsds = stkFacesSemelhantes.Children.OfType<StackPanel>();
            foreach (StackPanel stk in bsds)
            {
                var itens = stk.Children.OfType<UCDigital_Selecionar>();
                var contem = itens.Any(x => x.Selecionado);
                if (contem)
                {
                    countEncontrado++;

                    // The row's Tag is the ID shared with its source control in lstDigitais.
                    var guid = stk.Tag.ToString();

                    var ucOriginal = lstDigitais.Children.OfType<UCDigital_Selecionar>().FirstOrDefault(x => x.Tag.ToString() == guid);

                    //Cria entidade da digital original
                    var digitalOriginal = ucOriginal.Digital;
                    // The source becomes a new entity. If one with the same hash is already
                    // listed, the listed instance is reused, and the image goes on that instance.
                    var entidadeOriginal = CriarEntidadeDigital(digitalOriginal.Digital);
                    entidadeOriginal = InserirEntidadeNaListaDeEntidades(entidades, entidadeOriginal);

                    Arquivo arq = new Arquivo();
                    arq.TipoObjeto = TipoObjeto.Entidade;
                    arq.Binario = ucOriginal.Digital.Digital.Imagem;
                    entidadeOriginal.ImagemExibicao = arq;

                    //PEgar todos os selecionados
                    var selecionados = itens.Where(x => x.Selecionado);
                    foreach (var item in selecionados)
                    {
                        // A match points by ObjetoID to an entity or a link. An entity is reloaded
                        // and joined to the source by a similarity link. The value is rounded to
                        // two places, so 0.87654 becomes "0.88", with the decimal separator of the
                        // current culture.
                        if (item.Digital.Digital.TipoObjeto == TipoObjeto.Entidade)
                        {
                            var entidade = EntidadeBO.RecuperarEntidadePeloID(item.Digital.Digital.ObjetoID, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                            if (entidade != null)
                            {
                                entidade = InserirEntidadeNaListaDeEntidades(entidades, entidade);

                                Arquivo arq2 = new Arquivo();
                                arq2.TipoObjeto = TipoObjeto.Entidade;
                                arq2.Binario = item.Digital.Digital.Imagem;
                                entidade.ImagemExibicao = arq2;

                                //Criar ligacao
                                var ligacao = CriarLigacaoDigitais(Math.Round(item.Digital.Similaridade, 2).ToString(), entidadeOriginal, entidade);
                                InserirLigacaoNaListaDeLigacoes(ligacoes, ligacao);
                            }
                        }
                        else //ligação
                        {
                            // A matched link is reloaded and added with both its endpoints, so the
                            // board gets complete links.
                            var ligacao = LigacaoBO.RecuperaLigacaoPeloID(item.Digital.Digital.ObjetoID, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);

                            if (ligacao != null)
                            {
                                ligacao = InserirLigacaoNaListaDeLigacoes(ligacoes, ligacao);

                                if (ligacao.EntidadeA != null)
                                {
                                    InserirEntidadeNaListaDeEntidades(entidades, ligacao.EntidadeA);
                                }

                                if (ligacao.EntidadeB != null)
                                {
                                    InserirEntidadeNaListaDeEntidades(entidades, ligacao.EntidadeB);
                                }
                            }
                        }
                    }
                }
            }

            if (countEncontrado == 0)
            {
                CbMessageBox.Show(Lang.Message("Nenhuma_digital_selecionada_para_envio"), Lang.Label("Reconhecimento_de_Digitais"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // When every lookup returned null, nothing is sent and no message appears.
            if (entidades.Any() || ligacoes.Any())
            {
                // The is check already fails on null.
                if (JanelaChamadora != null && JanelaChamadora is AnaliseDeVinculos)
                {
                    var janela = (AnaliseDeVinculos)JanelaChamadora;
                    janela.Board.InserirDados(entidades, ligacoes, false);
                    janela.ColecaoDeItensAlterada();
                    Close();
                    return;
                }

                // Opened without a modal loop and owned by the main window; this window stays
                // open.
                var ferramenta = new AnaliseDeVinculos(entidades, ligacoes);
                ferramenta.Owner = Application.Current.MainWindow;
                ferramenta.Show();
            }
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    /// <summary>
    /// Builds the ribbon, sets defaults and prepares the progress bar. Fingerprints from the
    /// constructor are loaded last, once the named controls exist.
    /// </summary>
    private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
    {
        PreencherAbasERibbons();

        var read = new UCRibbonAreaAbas(abas);
        read.CorJanela = CorJanela;
        read.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
        read.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
        borderTopo.Child = read;

        PercentualCorte = 40;
        LimiteResultados = 10;
        tbPercenturalGeral.Text = PercentualCorte.ToString();
        sliderPercetualGeral.Value = PercentualCorte;

        tbMaximoResultados.Text = LimiteResultados.ToString();

        ucProgressBar.tbLabel.Text = Lang.Label("Processando_TP");
        ucProgressBar.progressBar.IsIndeterminate = true;
        ucProgressBar.progressBar.Progress = 70;
        ucProgressBar.Height = 100;

        if (Digitais.Any())
        {
            AtualizarListaDePesquisa(Digitais);
        }
    }

    /// <summary>
    /// Only requests cancellation; the window still closes. The worker checks the request between
    /// loaded fingerprints, so the current comparison finishes first.
    /// </summary>
    private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
    {
        try
        {
            if (worker.IsBusy)
            {
                worker.CancelAsync();//Cancela a busca
            }
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message, Lang.Label("Padroes_Temporais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
        }
    }

    /// <summary>
    /// Steps down by 5 with a floor of 0: 10 becomes 5, 3 becomes 0. At 0 the search adds no result
    /// to any row.
    /// </summary>
    private void btnMaximoResultadosMenos_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (LimiteResultados - 5 <= 0)
            {
                LimiteResultados = 0;
            }
            else
            {
                LimiteResultados -= 5;
            }

            tbMaximoResultados.Text = LimiteResultados.ToString();
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    /// <summary>
    /// No upper bound applies.
    /// </summary>
    private void btnMaximoResultadosMais_Click(object sender, RoutedEventArgs e)
    {
        LimiteResultados += 5;
        tbMaximoResultados.Text = LimiteResultados.ToString();
    }

    /// <summary>
    /// ValueChanged can fire while XAML is still loading, before the named elements are set, hence
    /// the null checks.
    /// </summary>
    private void sliderPercetualGeral_ValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
    {
        try
        {
            if (sliderPercetualGeral != null)
            {
                PercentualCorte = Convert.ToInt32(((Slider)sender).Value);

                if (tbPercenturalGeral != null)
                {
                    tbPercenturalGeral.Text = PercentualCorte.ToString();
                }
            }
        }
        catch (Exception ax)
        {
            CbMessageBox.Show(ax.Message);
        }
    }

    private void ckSelectionarTodos_Checked(object sender, RoutedEventArgs e)
    {
        // Checked and Unchecked both route here. Each loaded digital's own check box takes the
        // state, and through its handler the Selecionado that the search reads.
        foreach (UCDigital_Selecionar ucDigital in lstDigitais.Children.OfType<UCDigital_Selecionar>())
        {
            ucDigital.ckSelecionado.IsChecked = ckSelectionarTodos.IsChecked == true;
        }
    }

    /// <summary>
    /// Each scroll viewer copies its offsets to the other, keeping loaded fingerprints level with
    /// their result rows.
    /// </summary>
    private void ScroolSincronizadoScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        if (sender == sclFaces)
        {
            sclFacesComparacao.ScrollToVerticalOffset(e.VerticalOffset);
            sclFacesComparacao.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
        else
        {
            sclFaces.ScrollToVerticalOffset(e.VerticalOffset);
            sclFaces.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
    }

    #endregion

    #region asyncWorker

    /// <summary>
    /// Fetches the comparison set once, then snapshots the checked source controls on the UI
    /// thread. For each one, it clears its row and scores every candidate. It adds the
    /// LimiteResultados highest scores as result controls.
    /// </summary>
    void Worker_DoWork(object sender, DoWorkEventArgs e)
    {
        worker.ReportProgress(1, Lang.Message("Recuperando_as_digitais_do_Banco_de_Inteligencia"));
        var digitaisAComparar = DigitalBO.GetDigitaisComparacao(App.UsuarioLogado, Ferramenta.ReconhecimentoDigitais, App.IPMaquina, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);

        List<UCDigital_Selecionar> listaUCDigitais = new List<UCDigital_Selecionar>();
        // Invoke is synchronous, so the list is assigned before the loop reads it.
        Application.Current.Dispatcher.Invoke(() => listaUCDigitais = lstDigitais.Children.OfType<UCDigital_Selecionar>().Where(x => x.Selecionado).ToList());

        foreach (var ucDigital in listaUCDigitais)
        {
            // Checked once per source fingerprint, not per candidate.
            if (worker.CancellationPending)
            {
                e.Cancel = true;
                break;
            }

            StackPanel stk = null;

            worker.ReportProgress(1, Lang.Message("Comparando_com_as_digitais_do_Banco_de_Inteligencia"));

            Application.Current.Dispatcher.Invoke(() =>
            {
                stk = ObjetoVisualHelper.FindChild(stkFacesSemelhantes, "stk" + ucDigital.Tag.ToString(), typeof(StackPanel)) as StackPanel;
                // Clearing first means a repeated search replaces the row's old matches.
                stk.Children.Clear();
            });

            List<DigitalComparacao> comparacoes = new List<DigitalComparacao>();

            foreach (Digital digital in digitaisAComparar)
            {
                DigitalComparacao comparacao = new DigitalComparacao();
                comparacao.Digital = digital;
                comparacao.Similaridade = DigitalHelper.CompararDuasDigitais(ucDigital.Digital.Digital, digital);
                comparacoes.Add(comparacao);
            }

            worker.ReportProgress(1, Lang.Message("Montando_resultados"));

            var count = 0;

            // Descending order with a limit of 2 turns scores 0.2, 0.9, 0.5 into 0.9 then 0.5.
            foreach (var item in comparacoes.OrderByDescending(x => x.Similaridade))
            {
                // Incremented before the limit check. The counter is nonzero whenever any
                // candidate was scored, even with a limit of 0.
                contagemDigitaisEncontradas++;
                worker.ReportProgress(1, Lang.Message("Recuperando_as_digitais_do_Banco_de_Inteligencia"));

                // LimiteResultados is read live, so changing it during a search affects the rows
                // not yet filled.
                if (count >= LimiteResultados)
                {
                    break;
                }

                UCDigital_Selecionar digital = null;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    digital = new UCDigital_Selecionar(item, false);
                    digital.Height = 115;
                    digital.Width = 100;
                    digital.Selecionado = false;
                    stk.Children.Add(digital);

                    ContextMenu menu = ContextMenuHelper.CriarMenuDeContexto();
                    // The menu captures the source and candidate fingerprints for Menu_Click.
                    ContextMenuHelper.CriarItem(Lang.Label("Visualizar_Comparacao"), menu, "ReconhecimentoDigitais_Hover", (s, e) => { Menu_Click(s, e, ucDigital.Digital.Digital, item.Digital); });
                    digital.ContextMenu = menu;

                });

                count++;
            }
        }
    }

    /// <summary>
    /// The percentage is always 1 and ignored; only the text label changes.
    /// </summary>
    void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        if (e.UserState != null)
        {
            ucProgressBar.SetLabel((String)e.UserState);
        }
    }

    /// <summary>
    /// Runs after success, failure or cancellation; an exception thrown in DoWork arrives here as
    /// e.Error.
    /// </summary>
    void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        ucProgressBar.Visibility = Visibility.Collapsed;
        Mouse.OverrideCursor = Cursors.Arrow;

        if (e.Error != null)
        {
            CbMessageBox.Show(e.Error.Message);
            return;
        }

        if (contagemDigitaisEncontradas == 0 && !e.Cancelled)
        {
            CbMessageBox.Show(Lang.Message("Nenhum_resultado_encontrado"), Lang.Label("Reconhecimento_de_Digitais"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
        }
    }

    #endregion

    #region Funções auxiliares

    /// <summary>
    /// Deduplicates by HashDiscriminadores and returns the listed instance, so callers attach
    /// images and links to the object that is actually sent.
    /// </summary>
    private Entidade InserirEntidadeNaListaDeEntidades(List<Entidade> listaEntidades, Entidade entidade)
    {
        try
        {
            var entidadeNaLista = listaEntidades.FirstOrDefault(x => x.HashDiscriminadores == entidade.HashDiscriminadores);
            if (entidadeNaLista == null)
            {
                listaEntidades.Add(entidade);
                return entidade;
            }
            else
            {
                return entidadeNaLista;
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// A link matches when it joins the same two entity Guids in either direction and has the same
    /// hash. A–B and B–A with equal hashes therefore count once.
    /// </summary>
    private Ligacao InserirLigacaoNaListaDeLigacoes(List<Ligacao> listaLigacoes, Ligacao ligacaoNova)
    {
        var ligacaoNaLista = listaLigacoes.FirstOrDefault(lig =>
            ((lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid) ||
            (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid)) &&
            lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

        if (ligacaoNaLista == null)
        {
            listaLigacoes.Add(ligacaoNova);
            return ligacaoNova;
        }
        else
        {
            return ligacaoNaLista;
        }
    }

    /// <summary>
    /// Builds a fingerprint entity from the "Digital" template, using the model's first icon. It
    /// fills Origem and the image attribute, then computes the discriminator hash. The hash comes
    /// last so it covers the filled values that deduplication compares.
    /// </summary>
    private Entidade CriarEntidadeDigital(Digital digital)
    {
        //Encontrando a Entidade do caseboard
        var entPadr = itemPadraoFace.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Digital");
        var entMod = ModeloHelper.GetEntidade(App.Modelo, entPadr.NomeNoCaseboard);
        var entidade = new Entidade(entMod, App.UsuarioLogado.UsuarioID, entMod.Icones.First());

        //Carregar json de atributos para preencher:
        var _jAtributos = entidade.GetJAtributos();

        //Atributos de sistema:
        AtributoHelper.SetValorAtributo(_jAtributos, parametrosSetAtributosEntidadesPadrao);

        //1- Criar atributo Tipo de imagem
        var resAtributo = CriarAtributoEntidade(_jAtributos, digital, entPadr, entMod, "Imagem de Digital(s)");

        AtributoHelperGetParametros getParam = new AtributoHelperGetParametros()
        {
            RetornarComoString = true,
            NomeObjeto = entMod.Nome,
            AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
        };
        AtributoHelper.SetHashDiscriminadores(_jAtributos, getParam);

        entidade.SetJAtributos(_jAtributos); //Seta json de attributos preenchido na entidade.

        return entidade;
    }

    /// <summary>
    /// Stores the fingerprint, serialized as JSON, in the attribute named by nomeInterface. It
    /// returns 1 when the attribute was already present or was set, and 0 only if the setter
    /// throws.
    /// </summary>
    public static int CriarAtributoEntidade(JObject jAtributos, Digital digital, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, String nomeInterface)
    {
        var atrPadrArq = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        var atrModArq = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atrPadrArq.NomeNoCaseboard);

        if (jAtributos["AtributosEspecificos"][atrModArq.Nome] == null)
        {
            AtributoHelperSetParametros aParamenters = new AtributoHelperSetParametros()
            {
                AtributoModelo = atrModArq,
                ValorAtributo = digital.ToJObject().ToString(),
                MascaraCustomizada = "",
                GerarHash = false
            };

            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, aParamenters);
            }
            catch
            {
                return 0;
            }
        }

        return 1;
    }

    /// <summary>
    /// Builds a "Similaridade Digital" link between the two entities and hashes it over the model
    /// attributes flagged Discriminador. The endpoints are assigned again after the attributes.
    /// </summary>
    private Ligacao CriarLigacaoDigitais(string semelhanca, Entidade entidadeA, Entidade entidadeB)
    {
        //Encontrando a Entidade do caseboard
        var entPadr = itemPadraoFace.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Similaridade Digital");
        var entMod = ModeloHelper.GetLigacao(App.Modelo, entPadr.NomeNoCaseboard); //Pegou a entidade no modelo
        var ligacao = new Ligacao(entMod, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);

        //Carregar json de atributos para preencher:
        var _jAtributos = ligacao.GetJAtributos();

        //Atributos de sistema:
        AtributoHelper.SetValorAtributo(_jAtributos, parametrosSetAtributosLigacaoPadrao);

        var resAtributo = CriarAtributoLigacao(_jAtributos, semelhanca, entPadr, entMod, "Similaridade");

        AtributoHelperGetParametros getParam = new AtributoHelperGetParametros()
        {
            RetornarComoString = true,
            NomeObjeto = entMod.Nome,
            AtributosDiscriminadores = entMod.Atributos.Where(atr => atr.Discriminador == true).ToList()
        };
        AtributoHelper.SetHashDiscriminadores(_jAtributos, getParam);

        ligacao.SetJAtributos(_jAtributos); //Seta json de attributos preenchido na entidade.

        ligacao.EntidadeA = entidadeA;
        ligacao.EntidadeB = entidadeB;

        return ligacao;
    }

    /// <summary>
    /// Unlike the entity version, this returns 1 only when it set the value. An existing attribute,
    /// an empty semelhanca or a failing setter all give 0.
    /// </summary>
    public static int CriarAtributoLigacao(JObject jAtributos, string semelhanca, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, String nomeInterface)
    {
        var atrPadrArq = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
        var atrModArq = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atrPadrArq.NomeNoCaseboard);

        if (jAtributos["AtributosEspecificos"][atrModArq.Nome] == null && String.IsNullOrEmpty(semelhanca) == false)
        {
            AtributoHelperSetParametros aParamenters = new AtributoHelperSetParametros()
            {
                AtributoModelo = atrModArq,
                ValorAtributo = semelhanca,
                MascaraCustomizada = "",
                GerarHash = false
            };

            try
            {
                AtributoHelper.SetValorAtributo(jAtributos, aParamenters);
            }
            catch
            {
                return 0;
            }
            return 1;
        }
        else
        {
            return 0;
        }
    }

    #endregion
}
