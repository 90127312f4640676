/*
 * Builds a dialog that lists copies of the given collections and their evidences, so processing
 * options can be edited on the copies without touching the originals until re-processing is
 * confirmed. The constructor makes the summary copies and the Loaded handlers bind and expand them
 * in the grid. Per-option checkbox handlers lock options already marked as processed. The
 * re-process button compares each source evidence with its copy, runs the re-processing on a
 * worker task with a fresh cancellation source, and on a cancel writes the saved original options
 * back to the source evidences.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Syncfusion.UI.Xaml.Grid;
    using _solrezo.Languages;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Data.Common;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// Interação lógica para a janela ResumoProcessamento.xaml
    /// </summary>
    public partial class ResumoProcessamento : Syncfusion.Windows.Shared.ChromelessWindow
    {
        /// <summary>
        /// Handed to the ribbon control only when the window loads, so tabs must be added before
        /// then.
        /// </summary>
        public System.Collections.Generic.List<Aba> abas { get; set; } = new System.Collections.Generic.List<Aba>();
        /// <summary>
        /// Summary copies shown in the grid; the re-process comparison reads their option values.
        /// </summary>
        public System.Collections.Generic.List<Colecao> ResumoColecao { get; set; } = new System.Collections.Generic.List<Colecao>();
        /// <summary>
        /// The caller's collections, kept by reference; the re-process and cancel paths read them
        /// and write their options back.
        /// </summary>
        private System.Collections.Generic.List<Colecao> ColecoesOrigem { get; set; } = new System.Collections.Generic.List<Colecao>();
        public string TituloJanela { get { return Title; } set { Title = value; } }

        public string Topo { get; set; }
        public string IconeJanela { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Computed from CorJanela again on each read, not stored.
        /// </summary>
        public Brush _corJanelaEscura { get { return _solrezo.UTILS.ImagemHelper.EscurecerCor(CorJanela); } }
        /// <summary>
        /// Replaced by a new source on each re-process run, so the cancel button and the catch
        /// block always use the latest run's source.
        /// </summary>
        private CancellationTokenSource CancelToken { get; set; }

        private TreeViewItem tviDaColecaoSelecionada { get; set; }
        public ManipuladorDeProcessamento ManipuladorProcessamento { get; set; } = new ManipuladorDeProcessamento();
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }

        /// <summary>
        /// These three hold the OCR, faces and objects options of the last differing source
        /// evidence found by a re-process click; until then they keep the default false.
        /// </summary>
        private bool ocrParametroOriginal { get; set; }
        private bool FacesParametroOriginal{ get; set; }
        private bool ObjetosParametroOriginal { get; set; }
        /// <summary>
        /// Set to true when a differing source evidence has face recognition on, and never reset in
        /// this class.
        /// </summary>
        private bool FacesSeraoReprocessadas { get; set; }
        /// <summary>
        /// Keyed by source evidence; each array holds OCR, face recognition and object detection in
        /// that order, matching the indexes read in the cancel path.
        /// </summary>
        private Dictionary<Evidencia, bool[]> parametrosOriginaisEvidencias { get; set; } = new Dictionary<Evidencia, bool[]>();

        public ResumoProcessamento(ExploradorDeArquivos exploradorDeArquivos, List<Colecao> colecoes, CancellationTokenSource token)
        {
            InitializeComponent();
            TituloJanela = Lang.Label("Resumo_do_Processamento");
            IconeJanela = "ExploradorDeArquivos";
            Topo = "Topo_Cadastro_Rapido";
            // The as cast gives null if the resource is missing or isn't a SolidColorBrush, and
            // the window and status bar then get no background.
            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            this.Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            foreach (var colecao in colecoes)
            {
                Colecao colAux = new Colecao();
                colAux.Caminho = colecao.Caminho; 
                colAux.Cor = colecao.Cor;
                colAux.MetadadosDosArquivos = colecao.MetadadosDosArquivos;
                colAux.EntidadeColecao = colecao.EntidadeColecao;
                ParametrosProcessamento pp = new ParametrosProcessamento();
                pp.OCR = colecao.Parametros.OCR;
                pp.OCRProcessado = colecao.Parametros.OCRProcessado;
                pp.ReconhecimentoFacial = colecao.Parametros.ReconhecimentoFacial;
                pp.ReconhecimentoFacialProcessado = colecao.Parametros.ReconhecimentoFacialProcessado;
                pp.DeteccaoDeObjetos = colecao.Parametros.DeteccaoDeObjetos;
                pp.DeteccaoDeObjetosProcessado = colecao.Parametros.DeteccaoDeObjetosProcessado;
                pp.DetectarNudez = colecao.Parametros.DetectarNudez;
                pp.Pedofilia = colecao.Parametros.Pedofilia;
                pp.IndexarTextos = colecao.Parametros.IndexarTextos;
                pp.HashesArquivos = colecao.Parametros.HashesArquivos;
                pp.MetaDados = colecao.Parametros.MetaDados;
            }
            ColecoesOrigem = colecoes;
            this.ExploradorDeArquivos = exploradorDeArquivos;
            // Overwritten by the re-process handler before its run starts.
            CancelToken = token;

            //Obtener colecoes e evidencias que seraão re-processadas.
            foreach (var colecao in colecoes)
            {
                Colecao colAux = new Colecao();
                colAux.EntidadeColecao = colecao.EntidadeColecao;
                colAux.Parametros = colecao.Parametros;
                foreach (var evidencia in colecao.Evidencias)
                {
                    // Only the five editable options are copied; the processed flags start false
                    // and are set just below.
                    ParametrosProcessamento pp = new ParametrosProcessamento()
                    {
                        OCR = evidencia.Parametros.OCR,
                        ReconhecimentoFacial = evidencia.Parametros.ReconhecimentoFacial,
                        DeteccaoDeObjetos = evidencia.Parametros.DeteccaoDeObjetos,
                        DetectarNudez = evidencia.Parametros.DetectarNudez,
                        Pedofilia = evidencia.Parametros.Pedofilia,
                    };
                    // An option already on is marked processed in the copy, so the checkbox
                    // handlers disable it. Example: a source evidence with OCR on gives a copy
                    // with OCR and OCRProcessado both true, so its OCR checkbox is locked.
                    if (pp.OCR)
                    {
                        pp.OCRProcessado = true;
                    }
                    if (pp.ReconhecimentoFacial)
                    {
                        pp.ReconhecimentoFacialProcessado = true;
                    }
                    if (pp.DeteccaoDeObjetos)
                    {
                        pp.DeteccaoDeObjetosProcessado = true;
                    }
                    Evidencia evidenciaAux = new Evidencia()
                    {
                        EntidadeEvidencia = evidencia.EntidadeEvidencia,
                        Colecao = evidencia.Colecao,
                        Cor = evidencia.Cor,
                        Parametros = pp,
                    };                              
                    colAux.Evidencias.Add(evidenciaAux);
                }
                ResumoColecao.Add(colAux);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The ribbon gets the tab list, colour and images from the resource keys set in the
            // constructor, and is then hidden at the end of this handler.
            var ws = new UCRibbonAreaAbas(abas) { CorJanela = CorJanela, ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource, ImagemBackground = Application.Current.Resources[Topo] as ImageSource };
            borderTopo.Child = ws;

            // The grid is bound to the summary copies, never to the source collections.
            dtResumoProcessamento.ItemsSource = ResumoColecao;  
            gbResumo.UpdateLayout();
            ws.Visibility = Visibility.Hidden;
        }

        private void dtPrimeiroNivel_Loaded(object sender, RoutedEventArgs e)
        {
        }


        private void gbResumo_Loaded(object sender, RoutedEventArgs e)
        {
           // Expands the nested detail rows, so every collection's evidences are visible without a
           // click.
           dtResumoProcessamento.ExpandAllDetailsView();
        }

        private void MenuContextoSelecionar_Click(object sender, RoutedEventArgs e)
        {

        }

        private void dtResumoProcessamento_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on every change of the OCR checkbox of an evidence row.
        /// </summary>
        private void ckOCR_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = (CheckBox)sender;

                // Removing before adding leaves this handler attached once to both Checked and
                // Unchecked, with no extra copy added each time it runs.
                ck.Checked -= ckOCR_Checked;
                ck.Unchecked -= ckOCR_Checked;

                ck.Checked += ckOCR_Checked;
                ck.Unchecked += ckOCR_Checked;

                // If the row's DataContext isn't an Evidencia, the cast yields null, and the
                // resulting exception is shown in the message box below.
                if ((ck.DataContext as Evidencia).Parametros.OCRProcessado)
                {
                    ck.IsEnabled =false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same pattern as the OCR handler, for the face recognition checkbox.
        /// </summary>
        private void ckReconhecimentoFacial_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = (CheckBox)sender;
                Evidencia evidencia = ck.DataContext as Evidencia;
                ck.Checked -= ckReconhecimentoFacial_Checked;
                ck.Unchecked -= ckReconhecimentoFacial_Checked;

                ck.Checked += ckReconhecimentoFacial_Checked;
                ck.Unchecked += ckReconhecimentoFacial_Checked;

                // The copy's processed flag was set in the constructor when face recognition was
                // already on, so such a checkbox stays disabled.
                if (evidencia.Parametros.ReconhecimentoFacialProcessado)
                {
                    ck.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Same pattern as the OCR handler, for the object detection checkbox.
        /// </summary>
        private void ckDeteccaoDeObjeto_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = (CheckBox)sender;

                ck.Checked -= ckDeteccaoDeObjeto_Checked;
                ck.Unchecked -= ckDeteccaoDeObjeto_Checked;

                ck.Checked += ckDeteccaoDeObjeto_Checked;
                ck.Unchecked += ckDeteccaoDeObjeto_Checked;
                if ((ck.DataContext as Evidencia).Parametros.DeteccaoDeObjetosProcessado)
                {
                    ck.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-attaches itself like the other handlers, and disables the checkbox whenever the row's
        /// DetectarNudez option is on.
        /// </summary>
        private void ckDetectarNudez_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = (CheckBox)sender;

                ck.Checked -= ckDetectarNudez_Checked;
                ck.Unchecked -= ckDetectarNudez_Checked;

                ck.Checked += ckDetectarNudez_Checked;
                ck.Unchecked += ckDetectarNudez_Checked;

                if ((ck.DataContext as Evidencia).Parametros.DetectarNudez)
                {
                    ck.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Re-attaches itself like the other handlers, and disables the checkbox whenever the row's
        /// Pedofilia option is on.
        /// </summary>
        private void ckDetectarPedofilia_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox ck = (CheckBox)sender;

                ck.Checked -= ckDetectarPedofilia_Checked;
                ck.Unchecked -= ckDetectarPedofilia_Checked;

                ck.Checked += ckDetectarPedofilia_Checked;
                ck.Unchecked += ckDetectarPedofilia_Checked;

                if ((ck.DataContext as Evidencia).Parametros.Pedofilia)
                {
                    ck.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ckIndexarTexto_Checked(object sender, RoutedEventArgs e)
        {

        }

        private void ckHashesDeArquivos_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckMetaDados_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CancelarOperacao()
        {
        }

        private async void btnReProcessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool proceguir = false;
                // Cleared first so originals from an earlier, cancelled click are not written back
                // on a later cancel.
                parametrosOriginaisEvidencias.Clear();
                

                // Every source evidence is compared against its own summary copy, and any single
                // difference is enough to proceed.
                foreach (var colecao1 in ColecoesOrigem)
                {
                    foreach (var evidencia1 in colecao1.Evidencias)
                    {
                        foreach (var colecao2 in ResumoColecao)
                        { 
                            foreach (var evidencia2 in colecao2.Evidencias)
                            {
                                // Copies are matched to sources by the shared entity reference, so
                                // a source and a copy pair only when the constructor built that
                                // copy from that source.
                                if (!object.ReferenceEquals(evidencia1.EntidadeEvidencia, evidencia2.EntidadeEvidencia))
                                {
                                    continue;
                                }
                                // All five options are compared, but only three are saved below.
                                // Example: a source with OCR off and its copy with OCR on differ,
                                // so proceguir becomes true.
                                if(evidencia1.Parametros.OCR != evidencia2.Parametros.OCR || evidencia1.Parametros.ReconhecimentoFacial != evidencia2.Parametros.ReconhecimentoFacial || evidencia1.Parametros.DeteccaoDeObjetos != evidencia2.Parametros.DeteccaoDeObjetos || evidencia1.Parametros.DetectarNudez != evidencia2.Parametros.DetectarNudez || evidencia1.Parametros.Pedofilia != evidencia2.Parametros.Pedofilia)
                                {

                                    // The original values of each differing source evidence are
                                    // kept so a cancelled run can write them back per evidence.
                                    parametrosOriginaisEvidencias[evidencia1] = new bool[] { evidencia1.Parametros.OCR, evidencia1.Parametros.ReconhecimentoFacial, evidencia1.Parametros.DeteccaoDeObjetos };
                                    // Overwritten for each differing evidence, so after the loops
                                    // these fields hold the values of the last differing pair
                                    // found.
                                    ocrParametroOriginal = evidencia1.Parametros.OCR;
                                    FacesParametroOriginal = evidencia1.Parametros.ReconhecimentoFacial;
                                    ObjetosParametroOriginal = evidencia1.Parametros.DeteccaoDeObjetos;
                                    if(FacesParametroOriginal)
                                    {
                                        FacesSeraoReprocessadas = true;
                                    } 

                                    if (!proceguir)
                                    {
                                        proceguir = true;
                                    }

                                }
                            }
                        }
                        
                    }
                }
                if (proceguir)
                {
                    // A new source for each run, so a cancel from an earlier run doesn't carry
                    // into this one.
                    CancelToken = new CancellationTokenSource();
                    CancellationToken token = CancelToken.Token;

                    // The registered callback runs when cancellation is requested.
                    token.Register(CancelarOperacao);
                    btnReProcessar.IsEnabled = false;
                    ucProgressBarReprocessamento.InicializarProgressBar(Lang.Label("Carregando"), 0, true);
                    // The progress bar's cancel button is wired to the handler that passes
                    // CancelToken on.
                    ucProgressBarReprocessamento.MostrarBotaoCancelar(btnCancelarProcessamento_Click);
                    // Passing the token to Task.Run also makes the await throw if cancellation is
                    // requested before the task starts; any exception from the work surfaces in
                    // the catch below.
                    await Task.Run(() => ExploradorDeArquivos.ReprocessarArquivos(this, ucProgressBarReprocessamento, ManipuladorProcessamento, token), token);
                    ucProgressBarReprocessamento.FinalizarProgresso();
                    // WPF allows DialogResult only on a window opened with ShowDialog; otherwise
                    // it throws and the catch shows the message.
                    this.DialogResult = true;
                }
                else
                {
                    // With no differing option the window stays open and nothing is run.
                    CbMessageBox.Show(Lang.Message("Nao_houve_mudancas_nos_parametros_de_processamento_nenhum_arquivo_reprocessado"));
                    return;
                }
                this.Close();
            }
            catch (Exception ex)
            {
                // Any exception seen while cancellation has been requested takes this path instead
                // of the error message, whatever its cause.
                if (CancelToken.Token.IsCancellationRequested)
                {
                    // Atualizar a interface do usuário conforme necessário
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBarReprocessamento.AtualizarProgresso(Lang.Label("Liberando_recursos"));
                    });

                    // The button is enabled again so the user can retry after a cancel.
                    btnReProcessar.IsEnabled = true;

                    //Retornar os parametros ao estado original sem modificação
                    foreach (var colecao2 in ColecoesOrigem)
                    {
                        foreach (var evidencia2 in colecao2.Evidencias)
                        {
                            bool[] originais;
                            // Only evidences whose options differed in this click have saved
                            // originals; the rest are left as they are.
                            if (!parametrosOriginaisEvidencias.TryGetValue(evidencia2, out originais))
                            {
                                continue;
                            }
                            // Array order is OCR, faces, objects, as stored when the difference
                            // was found.
                            evidencia2.Parametros.OCR = originais[0];
                            evidencia2.Parametros.ReconhecimentoFacial = originais[1];
                            evidencia2.Parametros.DeteccaoDeObjetos = originais[2];
                        }
                    }

                    // Atualizar a interface do usuário conforme necessário
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ucProgressBarReprocessamento.FinalizarProgresso();
                    });

                    // Clears any cursor override, so the normal cursor comes back after the
                    // cancel.
                    Mouse.OverrideCursor = null;
                    GC.Collect();
                    return;
                }
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        private void btnCancelarProcessamento_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hands over the source created by the latest re-process run.
                ManipuladorProcessamento.ManipularProcessamento(CancelToken, ucProgressBarReprocessamento);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, _solrezo.Languages.Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Closes without re-processing, writing the three saved option fields into every summary
        /// copy first.
        /// </summary>
        private void btnCancelar_Click(object sender, RoutedEventArgs e)
        {
            //Retornar os parametros ao estado original sem modificação
            foreach (var colecao2 in ResumoColecao)
            {
                foreach (var evidencia2 in colecao2.Evidencias)
                {
                    // The same three values go to every copy. They come from the last re-process
                    // click, or are false if there was none.
                    evidencia2.Parametros.OCR = ocrParametroOriginal;
                    evidencia2.Parametros.ReconhecimentoFacial = FacesParametroOriginal;
                    evidencia2.Parametros.DeteccaoDeObjetos = ObjetosParametroOriginal;
                }
            }
            this.Close();
        }
    }
}
