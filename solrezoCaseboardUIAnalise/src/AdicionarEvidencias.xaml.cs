/*
 * Lets the user choose analysis options for a batch of new evidences and then loads them into a
 * collection in the background. The second constructor takes the collection, the file explorer and
 * the selected tree item, and sets the option boxes from the collection's saved parameters.
 * FinalizarJanela is the entry point. It reads the boxes into one shared parameter object, tags
 * each evidence with the collection Guid and drops any duplicate. It then starts the load through
 * ExploradorDeArquivos with a cancellation token, and the progress control's cancel button routes
 * that token to ManipuladorProcessamento.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Syncfusion.Windows.Shared;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AdicionarEvidencias : ChromelessWindow
    {
        #region Propriedades

        public ItemPadrao ItemPadrao;
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return UTILS.ImagemHelper.EscurecerCor(CorJanela); } }

        private int _index { get; set; }
        public string Topo { get; set; }
        /// <summary>
        /// Proxies the window Title, so setting it changes the caption directly.
        /// </summary>
        public string TituloJanela
        {
            get { return Title; }
            set { Title = value; }
        }
        public string IconeJanela { get; set; }
        public List<Evidencia> NovasEvidencias { get; set; } = new List<Evidencia>();
        public Colecao Colecao { get; set; }
        /// <summary>
        /// Created with the window and reused for every cancel request; btnCancelar_Click hands it
        /// the current CancelToken.
        /// </summary>
        public ManipuladorDeProcessamento ManipuladorProcessamento { get; set; } = new ManipuladorDeProcessamento();
        /// <summary>
        /// Null until FinalizarJanela runs, then replaced with a new source on each call.
        /// </summary>
        private CancellationTokenSource CancelToken { get; set; }
        private TreeViewItem tviDaColecaoSelecionada { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        /// <summary>
        /// Passed to the ribbon built in ChromelessWindow_Loaded; this class adds no tabs to it.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        private ParametrosProcessamento ParametrosDeProcessamento { get; set; } = new ParametrosProcessamento();
        #endregion Propriedades

        #region Construtores

        /// <summary>
        /// Leaves Colecao, ExploradorDeArquivos and the tree item null; only the other constructor
        /// supplies what FinalizarJanela reads.
        /// </summary>
        public AdicionarEvidencias()
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Nova_evidencia");
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Cadastro_Rapido";
            // The 'as' cast yields null when the resource is missing or is not a SolidColorBrush,
            // and that null then reaches Background.
            CorJanela = System.Windows.Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;

            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;
        }

        /// <summary>
        /// The three arguments are kept for FinalizarJanela. It marks evidences with the
        /// collection, checks duplicates against the collection's evidences and passes the explorer
        /// and tree item to the loading call.
        /// </summary>
        public AdicionarEvidencias(ExploradorDeArquivos exploradorDeArquivos, Colecao colecao, TreeViewItem colecaoSelecionadaTvi)
        {
            InitializeComponent();

            this.Colecao = colecao;
            tviDaColecaoSelecionada = colecaoSelecionadaTvi;
            this.ExploradorDeArquivos = exploradorDeArquivos;

            TituloJanela = Lang.Label("Nova_evidencia");
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_WorkFlow";
            CorJanela = System.Windows.Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;

            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // The boxes start from the collection's saved parameters. FinalizarJanela reads them
            // into a separate object, so the user's changes reach the new evidences but not
            // colecao.Parametros.
            ckOCR.IsChecked = colecao.Parametros.OCR;
            ckReconhecimentoFacial.IsChecked = colecao.Parametros.ReconhecimentoFacial;
            ckIdentificacaoDeObjetos.IsChecked = colecao.Parametros.DeteccaoDeObjetos;
            ckHashesDeArquivos.IsChecked = colecao.Parametros.HashesArquivos;
            ckDetectarNudez.IsChecked = colecao.Parametros.DetectarNudez;
            ckDetectarPedofilia.IsChecked = colecao.Parametros.Pedofilia;
        }

        #endregion Construtores

        #region Metodos

        private void CancelarOperacao()
        {
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; failures from the awaited load end up
        /// in the catch below rather than reaching the caller.
        /// </summary>
        internal async void FinalizarJanela(List<Evidencia> novasEvidencias)
        {
            try
            {
                // Holds the same list reference as the argument, so the duplicate removals below
                // also shrink the caller's list.
                NovasEvidencias = novasEvidencias;

                // Stays true unless an evidence path already exists in the collection; in that
                // case loading runs without that evidence but the window stays open.
                bool fecharJanela = true;

                // OCR, face recognition, object detection, file hashes, nudity and child-abuse
                // detection are copied here from their boxes, checked or not.
                ParametrosDeProcessamento.OCR = ckOCR.IsChecked == true;
                ParametrosDeProcessamento.ReconhecimentoFacial = ckReconhecimentoFacial.IsChecked == true;
                ParametrosDeProcessamento.DeteccaoDeObjetos = ckIdentificacaoDeObjetos.IsChecked == true;
                ParametrosDeProcessamento.HashesArquivos = ckHashesDeArquivos.IsChecked == true;
                ParametrosDeProcessamento.DetectarNudez = ckDetectarNudez.IsChecked == true;
                ParametrosDeProcessamento.Pedofilia = ckDetectarPedofilia.IsChecked == true;

                // Every evidence gets the same ParametrosDeProcessamento instance, so a later
                // change to one evidence's parameters shows on all of them. A duplicate is
                // removed from the list and the remaining items are still prepared.
                foreach (var item in NovasEvidencias.ToList())
                {
                    // Set before the duplicate test, so a removed item still carries the
                    // collection Guid. Iterating a ToList copy is what lets Remove run inside the
                    // loop without an enumeration error.
                    item.Colecao = Colecao.EntidadeColecao.Guid;

                    // Example: with three new items where the second one's path is already in
                    // Colecao.Evidencias, the second is dropped and the other two get the shared
                    // parameters. Loading then runs for two items, and fecharJanela stays false,
                    // so the window stays open without a DialogResult.
                    if (ExploradorDeArquivosHelper.ValidarSeEvidenciaEstaDuplicada(Colecao.Evidencias.Select(x => x.CaminhoEvidencia).ToList(), item.CaminhoEvidencia, Colecao.Evidencias))
                    {
                        fecharJanela = false;
                        NovasEvidencias.Remove(item);
                        continue;
                    }

                    item.Parametros = ParametrosDeProcessamento;
                }

                // A fresh source is made on each run. The registration makes cancellation call
                // CancelarOperacao, and the same token goes to both Task.Run and the loading call.
                CancelToken = new CancellationTokenSource();
                CancellationToken token = CancelToken.Token;
                token.Register(() => this.CancelarOperacao());

                // The progress control's cancel button is wired to btnCancelar_Click, which hands
                // CancelToken to ManipuladorProcessamento.
                ucProgressBarEvidencia.InicializarProgressBar(Lang.Label("Carregando"), 0, true);
                ucProgressBarEvidencia.MostrarBotaoCancelar(new RoutedEventHandler(btnCancelar_Click));

                // Loading runs on a thread-pool thread and receives this window, the progress bar,
                // the handler and the token. If the token is cancelled before the task starts, the
                // await throws and control goes to the catch.
                await Task.Run(() =>
                {
                    ExploradorDeArquivos.AdicionarEvidenciaEmOutraTela(this, Colecao, ucProgressBarEvidencia, ManipuladorProcessamento, tviDaColecaoSelecionada, token);
                }, token);

                // Runs after the await resumes on the window's thread, so it can update the
                // control directly.
                ucProgressBarEvidencia.FinalizarProgresso();

                if (fecharJanela)
                {
                    DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Reached with a null CancelToken if the failure happened before it was created.
                if (CancelToken != null && CancelToken.Token.IsCancellationRequested == true)
                {
                    // Cancellation path: shows the releasing-resources message, waits two seconds,
                    // re-enables the confirm button, ends the progress display, clears any cursor
                    // override and forces a garbage collection.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBarEvidencia.AtualizarProgresso(Lang.Label("Liberando_recursos"));
                    }));

                    // Thread.Sleep blocks the calling thread for the two seconds.
                    Thread.Sleep(2000);
                    ucDadosEvidencia.btnConfirmarEvidencia.IsEnabled = true;

                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBarEvidencia.FinalizarProgresso();
                    }));

                    Mouse.OverrideCursor = null;

                    System.GC.Collect();
                }
                else
                {
                    // Any other failure, including one in the duplicate check or in loading, ends
                    // the progress display and shows the exception message.
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ucProgressBarEvidencia.FinalizarProgresso();
                    }));

                    CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }

            }
        }
        #endregion Metodos

        #region Eventos
        /// <summary>
        /// Builds the ribbon from the resource keys held in IconeJanela and Topo, whose values
        /// differ between the constructors. It then collapses the border, so the ribbon exists but
        /// is hidden.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ucRibbonAreaAbas = new UCRibbonAreaAbas(abas);

            ucRibbonAreaAbas.CorJanela = CorJanela;
            ucRibbonAreaAbas.ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource;
            ucRibbonAreaAbas.ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource;

            borderTopo.Child = ucRibbonAreaAbas;
            borderTopo.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// ManipularProcessamento receives CancelToken as it stands, which is null before
        /// FinalizarJanela has run.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ManipuladorProcessamento.ManipularProcessamento(CancelToken,
                                                                ucProgressBarEvidencia);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Sets five of the six analysis boxes; ckHashesDeArquivos is left as it was, so the
        /// select-all box does not control file hashing.
        /// </summary>
        private void ckSelecionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ckOCR.IsChecked = true;
                ckReconhecimentoFacial.IsChecked = true;
                ckIdentificacaoDeObjetos.IsChecked = true;
                ckDetectarNudez.IsChecked = true;
                ckDetectarPedofilia.IsChecked = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Mirrors the Checked handler: it clears the same five boxes and leaves ckHashesDeArquivos
        /// unchanged.
        /// </summary>
        private void ckSelecionarTodos_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                ckOCR.IsChecked = false;
                ckReconhecimentoFacial.IsChecked = false;
                ckIdentificacaoDeObjetos.IsChecked = false;
                ckDetectarNudez.IsChecked = false;
                ckDetectarPedofilia.IsChecked = false;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckOCR_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckReconhecimentoFacial_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckIdentificacaoDeObjetos_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckHashesDeArquivos_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckDetectarNudez_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckDetectarPedofilia_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckIndexarTexto_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckMetaDados_Checked(object sender, RoutedEventArgs e)
        {
        }
        #endregion Eventos
    }
}
