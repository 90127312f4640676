/*
 * Lets the user collect face photos, compare each selected face against the intelligence face
 * bank, play a video to compare against selected faces, and send chosen matches to link analysis
 * as entities and links. Each face is shown twice: a row in lstFaces, plus a horizontal panel for
 * its similar faces in stkFacesSemelhantes. The two are paired by a random tag that names the
 * panel "stk" + tag, and later code finds the panel by that name. The bank search runs on a
 * BackgroundWorker that reads and updates these controls only through the dispatcher. Link
 * analysis reads whatever the user left selected in both lists.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Caseboard.BLL;
using _solrezo.Languages;
using _solrezo.Caseboard.UI.Analise;
using _solrezo.UTILS;
using MaterialDesignThemes.Wpf;
using PixelFormat = System.Drawing.Imaging.PixelFormat;
using System.Data.Common;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ReconhecimentoFacialMain : ChromelessWindow
    {
        [DllImport("gdi32", EntryPoint = "DeleteObject")]
        private static extern int DeleteObject(IntPtr o);

        /// <summary>
        /// Field initializers run before the constructor body, so App.Modelo must already be loaded
        /// when the window is created; this item supplies the face entity and link templates used
        /// by CriarEntidadeFotoFace and CriarLigacaoFotoFace.
        /// </summary>
        ItemPadrao itemPadraoFace = App.Modelo.ItensPadrao.FirstOrDefault(x => x.Provedor.Equals("Faces"));
        /// <summary>
        /// The default attribute lists, loaded once per window, from which the constructor picks
        /// the "Origem" attribute for entities and for links.
        /// </summary>
        List<AtributoModelo> atributosPadraoEntidade = AtributoHelper.GetAtributosPadraoEntidade(false, false);
        List<AtributoModelo> atributosPadraoLigacao = AtributoHelper.GetAtributosPadraoLigacao(false, false);
        /// <summary>
        /// The faces the window works on; the visual rows are rebuilt from this list, so it is the
        /// source of truth for what lstFaces shows.
        /// </summary>
        private List<FotoFace> FacesParaPesquisa { get; set; } = new List<FotoFace>();
        /// <summary>
        /// Global cut in percent, driven by the general slider and copied into every face row; 60
        /// is the starting value shown on load.
        /// </summary>
        public double PercentualCorte { get; set; } = 60;
        /// <summary>
        /// Maximum number of matches asked of the bank per face, moved in steps of 5 and kept
        /// within 0 to 500 by the plus and minus buttons.
        /// </summary>
        private int QuantidadeLimite { get; set; } = 50;
        private double ThresholdPesquisaEmVideo { get; set; }
        /// <summary>
        /// Prebuilt "set Origem" parameters, reused for every entity and link this window creates.
        /// </summary>
        AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao { get; set; }
        AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao { get; set; }
        /// <summary>
        /// Runs the bank comparison off the UI thread; handlers and flags are set in the
        /// constructor.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Ribbon tabs filled on load and handed to the ribbon control at the top of the window.
        /// </summary>
        List<Aba> abas = new List<Aba>();
        /// <summary>
        /// These commands are static, so every instance shares them; each window reaches its own
        /// handlers through the CommandBindings added in CarregarEventosRoteados.
        /// </summary>
        public static RoutedCommand btnCarregarImagem = new RoutedCommand();
        public static RoutedCommand btnCarregarVideo = new RoutedCommand();
        public static RoutedCommand btnPesquisarNoBancoDeInteligencia = new RoutedCommand();
        public static RoutedCommand btnPesquisarNoBancoTemporario = new RoutedCommand();
        public static RoutedCommand btnPesquisarEmVideo = new RoutedCommand();
        public static RoutedCommand btnPesquisarEmCluster = new RoutedCommand();
        public static RoutedCommand btnEnviarParaAnaliseDeVinculos = new RoutedCommand();
        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public System.Windows.Media.Brush CorJanela { get; set; }
        /// <summary>
        /// Computed on each read from the current CorJanela, so it follows any later colour change.
        /// </summary>
        public System.Windows.Media.Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        /// <summary>
        /// InitializeComponent runs first, because every later step touches named elements it
        /// creates. Faces passed in are only stored here; they get drawn in
        /// ChromelessWindow_Loaded.
        /// </summary>
        public ReconhecimentoFacialMain(List<FotoFace> facesParaPesquisa = null)
        {
            InitializeComponent();

            CarregarEventosRoteados();

            // With no argument the empty list from the property initializer is kept, so
            // FacesParaPesquisa is never null.
            if (facesParaPesquisa != null)
            {
                FacesParaPesquisa = facesParaPesquisa;
            }

            TituloJanela = Lang.Label("Reconhecimento_Facial");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            // The "as" cast gives null when the resource is missing or is not a SolidColorBrush,
            // and that null then flows into the backgrounds below.
            CorJanela = System.Windows.Application.Current.Resources["CorReconhecimentoFacial"] as System.Windows.Media.SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            // Both parameter sets write the localized tool name into the "Origem" attribute, so
            // every object sent to link analysis records this window as its source.
            parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Lang.Label("Reconhecimento_Facial"),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoEntidade.FirstOrDefault(ent => ent.Nome == "Origem"),
            };

            parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
            {
                ValorAtributo = Lang.Label("Reconhecimento_Facial"),
                GerarHash = false,
                MascaraCustomizada = "",
                AtributoModelo = atributosPadraoLigacao.FirstOrDefault(ent => ent.Nome == "Origem"),
            };

            // ProgressChanged and RunWorkerCompleted are raised on the thread that started the
            // worker, here the UI thread, so those handlers may touch controls directly.
            worker.DoWork += Worker_DoWork;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.WorkerReportsProgress = true;
            // Without this, CancelAsync on closing throws InvalidOperationException.
            worker.WorkerSupportsCancellation = true;

        }

        /// <summary>
        /// Only the message matters; the percentage passed to ReportProgress is ignored because the
        /// bar is set to indeterminate on load.
        /// </summary>
        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState != null)
            {
                ucProgressBar.SetLabel(e.UserState.ToString());
            }
        }

        /// <summary>
        /// Runs after success, cancellation and failure alike, so the bar is hidden in every case;
        /// only a failure shows a message.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ucProgressBar.Visibility = Visibility.Collapsed;

            if (e.Error != null)
            {
                CbMessageBox.Show(e.Error.Message);
            }
        }

        /// <summary>
        /// For each selected face, in order: check for cancellation, read its cut and its results
        /// panel, clear old results, query the bank, show matches sorted by similarity, then write
        /// a success audit entry. After the loop a single message is shown if no face got any
        /// match.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool faceFoundInDataBase = false;

                List<UCFotofaceIdentificado> listaFacesIdentificadas = new List<UCFotofaceIdentificado>();
                // The selection is copied to a list on the UI thread once, so faces checked or
                // unchecked during the run do not change which faces are searched.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    listaFacesIdentificadas = lstFaces.Children.OfType<UCFotofaceIdentificado>().Where(x => x.Selecionado == true).ToList();
                });


                foreach (UCFotofaceIdentificado foto in listaFacesIdentificadas)
                {
                    // Closing the window asks the search to stop before the next face.
                    if (worker.CancellationPending)
                    {
                        e.Cancel = true;
                        return;
                    }
                    // Filled inside the dispatcher call below, since the row's text box, its face
                    // and the results panel belong to the UI thread.
                    double percentualCorte = 0;
                    FotoFace face = null;
                    StackPanel stk = null;

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Percentual de corte
                        string percentualCorteStr = foto.tbValor.Text.Replace("%", "");
                        // The row shows its cut with a percent sign; for example "75%" becomes
                        // "75" and then 75.0, which is passed as the cut to the bank query.
                        percentualCorte = Convert.ToDouble(percentualCorteStr);

                        face = foto.Face;

                        //técnica para buscar o Painel baseado no TAG
                        string nomeStcPanel = "stk" + foto.Tag.ToString();
                        // The panel is found by the name built from the row's tag in
                        // AtualizarListaDePesquisa; clearing it first means a repeated search
                        // replaces the old results and does not append to them.
                        stk = ObjetoVisualHelper.FindChild(stkFacesSemelhantes, nomeStcPanel, typeof(StackPanel)) as StackPanel;
                        stk.Children.Clear();
                    });

                    // The query itself runs on the worker thread, so the UI stays responsive while
                    // the bank is compared.
                    worker.ReportProgress(1, Lang.Message("Comparando_com_as_faces_do_Banco_de_Inteligencia"));
                    // The row's cut (percent) and the window's limit, with the tolerance the face search uses (UCPesquisaFaces).
                    List<FotoFaceSemelhanca> dados = FotoFaceBO.GetComparacaoComBancoDeFotos(face, 0.06, percentualCorte, QuantidadeLimite, App.Modelo, App.UsuarioLogado, Ferramenta.ReconhecimentoFacial, App.IPMaquina, App.ConfiguracaoCaseboard.Conexao);
                    worker.ReportProgress(1, Lang.Message("Montando_resultados"));

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Highest similarity first, so the most likely match sits at the left of
                        // the face's row.
                        foreach (FotoFaceSemelhanca item in dados.OrderByDescending(x => x.Semelhanca))
                        {
                            stk.Children.Add(new UCFotoFaceSemelhante(item));
                        }
                    });


                    // One face with at least one match is enough to suppress the "no results"
                    // message after the loop.
                    if (!dados.Count.Equals(0))
                    {
                        faceFoundInDataBase = true;
                    }

                    // One success audit entry is written per face searched, even when that face
                    // returned no matches.
                    LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, EnumsTransform.RetornaStringTipoDeArquivo(Ferramenta.ReconhecimentoFacial), Lang.Label("Pesquisar"), Lang.Label("Realizando_comparacao_de_faces_na_base_de_analise"), Convert.ToInt32(Ferramenta.ReconhecimentoFacial), Lang.Label("Sucesso"), App.IPMaquina, "", App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                }
                // Reached only when every selected face returned an empty list.
                if (!faceFoundInDataBase)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        CbMessageBox.Show(Lang.Message("Nenhum_resultado_para_as_faces_selecionadas"), Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Sorry);
                        return;
                    });
                }
            }
            catch (Exception ex)
            {
                LogBO.AdicionarLogAuditoria(App.UsuarioLogado.UsuarioID, App.UsuarioLogado.Login, null, EnumsTransform.RetornaStringTipoDeArquivo(Ferramenta.ReconhecimentoFacial), Lang.Label("Pesquisar"), Lang.Label("Realizando_comparacao_de_faces_na_base_de_analise"), Convert.ToInt32(Ferramenta.ReconhecimentoFacial), Lang.Label("Erro"), App.IPMaquina, ex.Message, App.ConfiguracaoCaseboard.ConexaoServidorAnalise);
                // The error audit entry is written first, then the exception is rethrown.
                // BackgroundWorker hands it to RunWorkerCompleted through e.Error, and that
                // handler hides the progress bar either way and shows the error.
                throw;
            }
        }

        #region Eventos Janela

        /// <summary>
        /// The ribbon is built here and not in the constructor, and faces passed to the constructor
        /// are drawn now that the window is loaded.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            PreencherAbasERibbons();
            UCRibbonAreaAbas rodapeJanela = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = System.Windows.Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = System.Windows.Application.Current.Resources[Topo] as ImageSource,
            };
            borderTopo.Child = rodapeJanela;
            // Syncs the general text box with the starting cut, because the slider handler only
            // updates it when the value changes.
            tbPercenturalGeral.Text = PercentualCorte.ToString();

            // configurações de progressbar
            ucProgressBar.progressBar.IsIndeterminate = true;
            // Indeterminate mode animates without a real percentage; the label is later replaced
            // by the messages the worker reports.
            ucProgressBar.progressBar.Progress = 70;
            ucProgressBar.SetLabel(Lang.Label("Processando_TP"));

            // Caso a lista de faces já tenha sido preenchida, ela é atualizada
            if (FacesParaPesquisa.Any())
            {
                // Skipped when nothing was passed in, so an empty window starts with empty lists.
                AtualizarListaDePesquisa();
            }
        }

        /// <summary>
        /// Releases the video player and asks a running search to stop. Errors are shown and do not
        /// block closing, since e.Cancel is never set.
        /// </summary>
        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Fechar o media player
                UCMediaPlayerMini mplayer = ObjetoVisualHelper.FindChild(grdMaster, "uCMediaPlayerMini", typeof(UCMediaPlayerMini)) as UCMediaPlayerMini;
                // The player exists only after a video file was chosen in the video search panel,
                // where it gets this name.
                if (mplayer != null)
                {
                    mplayer.MPlayer.Stop();
                    mplayer.MPlayer.Close();
                    mplayer.MPlayer = null;
                    mplayer = null;
                }
                // CancelAsync only raises a flag; the worker stops at its next per-face check, so
                // a bank query already under way still finishes.
                if (worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region EventosRibbonBar

        /// <summary>
        /// Opens the image picker as a modal child; only on OK are its faces appended and the lists
        /// rebuilt.
        /// </summary>
        private void btnCarregarImagem_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReconhecimentoFacial_CarregarImagem reconhecimentoFacialCarregarImagem = new ReconhecimentoFacial_CarregarImagem();
                reconhecimentoFacialCarregarImagem.Owner = this;

                if (reconhecimentoFacialCarregarImagem.ShowDialog() == true)
                {
                    // The new faces are appended to those already there; the rebuild then gives
                    // every row a new tag and discards all shown search results.
                    FacesParaPesquisa.AddRange(reconhecimentoFacialCarregarImagem.FacesSelecionadas);
                    AtualizarListaDePesquisa();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Bound through the context menu built in AtualizarListaDePesquisa, which captures the
        /// face row, its results panel and its scroll viewer, so the right pair is removed.
        /// </summary>
        private void ItemExcluir_Click(object sender, RoutedEventArgs e, StackPanel stkFacesSimilaresFoto, ScrollViewer scrollViewer, UCFotofaceIdentificado foto)
        {
            try
            {
                stkFacesSimilaresFoto.Children.Clear();
                scrollViewer.Content = null;

                var Face = foto.Face;
                // List.Remove drops only the first equal item; the row and its scroll viewer are
                // then removed from both columns, keeping the two lists paired.
                FacesParaPesquisa.Remove(Face);

                this.lstFaces.Children.Remove(foto);

                this.stkFacesSemelhantes.Children.Remove(scrollViewer);
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// Like the image loader, it appends the faces chosen in the video picker, then rebuilds
        /// both columns inline.
        /// </summary>
        private void btnCarregarVideo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ReconhecimentoFacial_CarregarVideo reconhecimentoFacialCarregarVideo = new ReconhecimentoFacial_CarregarVideo();
                reconhecimentoFacialCarregarVideo.Owner = this;

                if (reconhecimentoFacialCarregarVideo.ShowDialog() == true)
                {
                    FacesParaPesquisa.AddRange(reconhecimentoFacialCarregarVideo.FacesSelecionadas);

                    // Rows rebuilt here get fresh tags and their results panels, but no context
                    // menu, so faces shown this way have no Excluir item until another rebuild
                    // through AtualizarListaDePesquisa.
                    lstFaces.Children.Clear();
                    stkFacesSemelhantes.Children.Clear();

                    foreach (var face in FacesParaPesquisa)
                    {
                        // Tratamento TAG e painel auxiliar
                        string TAGAntiColisao = ShortID.Generate(10, false, false);
                        // Same pairing as AtualizarListaDePesquisa: the row's tag names its
                        // results panel "stk" + tag.
                        UCFotofaceIdentificado foto = new UCFotofaceIdentificado(face);
                        foto.Tag = TAGAntiColisao;
                        this.lstFaces.Children.Add(foto);

                        StackPanel stkFacesSimilaresFoto = new StackPanel();
                        stkFacesSimilaresFoto.Name = "stk" + TAGAntiColisao;
                        stkFacesSimilaresFoto.Orientation = Orientation.Horizontal;
                        stkFacesSimilaresFoto.Height = 120;
                        stkFacesSimilaresFoto.Tag = TAGAntiColisao;
                        stkFacesSimilaresFoto.VerticalAlignment = VerticalAlignment.Top;

                        ScrollViewer scrollViewer = new ScrollViewer();
                        scrollViewer.Height = 140;
                        scrollViewer.CanContentScroll = true;
                        scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        scrollViewer.Content = stkFacesSimilaresFoto;
                        scrollViewer.Margin = new Thickness(0, 0, 0, 5);

                        this.stkFacesSemelhantes.Children.Add(scrollViewer);
                    }
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks the selection on the UI thread, shows the progress bar, then starts the worker;
        /// the search itself runs in Worker_DoWork.
        /// </summary>
        private void btnPesquisarNoBancoDeInteligencia_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Checked here so the worker never starts with nothing to do.
                if (!lstFaces.Children.OfType<UCFotofaceIdentificado>().Any(x => x.Selecionado == true))
                {
                    CbMessageBox.Show(Lang.Label("Nenhuma_face_selecionada"), Lang.Label("Reconhecimento_Facial"));
                    return;
                }

                this.ucProgressBar.Visibility = Visibility.Visible;
                Thread.Sleep(1000);
                // If a search is still running, RunWorkerAsync throws InvalidOperationException,
                // which the catch below shows as a message.
                worker.RunWorkerAsync();
                return;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return;
            }
            finally
            {
                // Runs on every exit, including the early return when nothing is selected.
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void btnPesquisarNoBancoTemporario_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the video search panel in the operations area: capture settings, a file name box
        /// and an open button. Later handlers find these controls by the names given here.
        /// </summary>
        private void btnPesquisarEmVideo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (!FacesParaPesquisa.Any())
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_face_na_lista_de_faces_para_a_pesquisa_em_video"));
                    return;
                }
                // Clearing first means clicking again replaces the panel and does not stack a
                // second one.
                grdOperacoes.Children.Clear();
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Opens the side column so the panel, sized for about 220 pixels of content, has
                // room.
                colPesquisaVideo.Width = new GridLength(250);

                // Stack Panel inicial com todos os seus filhos
                StackPanel stkPesquisaemVideo = new StackPanel();
                // BtnArquivoVideo_Click looks this panel up by name to swap in the player and its
                // buttons.
                stkPesquisaemVideo.Name = "stkPesquisaemVideo";
                stkPesquisaemVideo.Orientation = Orientation.Vertical;

                // Sub Janela com as configurações de Video
                UCCapturaVideo_Configuracoes ucCamConfiguracoes = new UCCapturaVideo_Configuracoes();
                // Found by name both when the player is created and when capture starts, to read
                // threshold, frame interval and angle.
                ucCamConfiguracoes.Name = "ucConfiguracoes";

                stkPesquisaemVideo.Children.Add(ucCamConfiguracoes);

                StackPanel stkTextBoxCarregarArquivo = new StackPanel();
                stkTextBoxCarregarArquivo.Orientation = Orientation.Horizontal;
                stkTextBoxCarregarArquivo.HorizontalAlignment = HorizontalAlignment.Center;

                TextBox TxtbNomeArquivoVideo = new TextBox();
                // BtnArquivoVideo_Click finds this box by name to show the chosen file path.
                TxtbNomeArquivoVideo.Name = "tbArquivoVideo";
                TxtbNomeArquivoVideo.Style = System.Windows.Application.Current.Resources["MDTextBox"] as System.Windows.Style;
                TxtbNomeArquivoVideo.Width = 180;
                TxtbNomeArquivoVideo.Margin = new Thickness(8, 0, 5, 0);
                TxtbNomeArquivoVideo.VerticalAlignment = VerticalAlignment.Center;
                TxtbNomeArquivoVideo.HorizontalAlignment = HorizontalAlignment.Left;

                HintAssist.SetHint(TxtbNomeArquivoVideo, Lang.Label("Arquivo"));

                stkTextBoxCarregarArquivo.Children.Add(TxtbNomeArquivoVideo);

                // Botão Abrir

                Button btnAbrir = new Button();
                btnAbrir.Style = System.Windows.Application.Current.Resources["MDButton"] as System.Windows.Style;
                btnAbrir.Content = new Image
                {
                    Source = System.Windows.Application.Current.Resources["RecFacAbrirArquivoVideo"] as ImageSource,
                    Width = 18,
                    Height = 18,
                };
                btnAbrir.Padding = new Thickness(0);
                btnAbrir.Width = 30;
                btnAbrir.Height = 30;
                btnAbrir.Margin = new Thickness(5, 0, 0, 0);
                btnAbrir.VerticalAlignment = VerticalAlignment.Bottom;
                btnAbrir.HorizontalAlignment = HorizontalAlignment.Right;
                // The file dialog and player setup happen in BtnArquivoVideo_Click.
                btnAbrir.Click += BtnArquivoVideo_Click;

                stkTextBoxCarregarArquivo.Children.Add(btnAbrir);

                stkPesquisaemVideo.Children.Add(stkTextBoxCarregarArquivo);

                grdOperacoes.Children.Add(stkPesquisaemVideo);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void btnPesquisarEmCluster_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        /// <summary>
        /// Turns every selected face and each selected match under it into entities, linked by
        /// similarity, and opens link analysis with them. Entities and links are deduplicated along
        /// the way, so a match shared by several faces appears once.
        /// </summary>
        private void btnEnviarParaAnaliseDeVinculos_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {

                List<Entidade> entidades = new List<Entidade>();
                List<Ligacao> ligacoes = new List<Ligacao>();

                // Only selected faces are sent; their unselected matches are skipped too, since
                // the inner loop sits inside this one.
                foreach (UCFotofaceIdentificado fotoIdentificada in lstFaces.Children.OfType<UCFotofaceIdentificado>().Where(x => x.Selecionado == true))
                {
                    var tagDaFace = fotoIdentificada.Tag.ToString();
                    var nomeStcPanel = "stk" + tagDaFace;
                    // Uses the same "stk" + tag naming that paired the row with its results panel.
                    StackPanel panelFotosSimilaresPeloId = ObjetoVisualHelper.FindChild(stkFacesSemelhantes, nomeStcPanel, typeof(StackPanel)) as StackPanel;
                    Entidade entidadeA = CriarEntidadeFotoFace(fotoIdentificada.Face);

                    // From here on entidadeA is the instance held in the list, so when an equal
                    // entity already exists, links attach to that one.
                    entidadeA = AdicionarEntidadeNaListadeEntidades(entidades, entidadeA);

                    Arquivo arquivo = new Arquivo();
                    arquivo.TipoObjeto = TipoObjeto.Entidade;
                    arquivo.Binario = fotoIdentificada.Face.ImagemFace;

                    // The image is set on whichever instance the list holds, so a duplicate face
                    // overwrites the image of the entity already there.
                    entidadeA.ImagemExibicao = arquivo;

                    var correspondenciasEncontradas = 0;
                    foreach (UCFotoFaceSemelhante fotoSemelhante in panelFotosSimilaresPeloId.Children.OfType<UCFotoFaceSemelhante>().Where(x => x.Selecionado == true))
                    {
                        // Entidade A é a que ta em cima 
                        //                  B é a que ta embaixo

                        Entidade entidadeB = EntidadeBO.RecuperarEntidadePeloID(fotoSemelhante.Face.ObjetoID, App.Modelo, App.UsuarioLogado, App.ConfiguracaoCaseboard.Conexao);
                        // A match whose ObjetoID resolves to no stored entity is rebuilt locally
                        // from its face, so the link can still be drawn.
                        if (entidadeB == null)
                        {
                            entidadeB = CriarEntidadeFotoFace(fotoSemelhante.Face);
                        }

                        Arquivo arquivotmp = new Arquivo();
                        arquivotmp.TipoObjeto = TipoObjeto.Entidade;
                        arquivotmp.Binario = fotoSemelhante.Face.ImagemFace;

                        // Counts a correspondence only when both ends exist, before the link is
                        // built.
                        if (entidadeA != null && entidadeB != null)
                        {
                            entidadeB.ImagemExibicao = arquivotmp;
                            correspondenciasEncontradas++;

                            // Reassigned for the same reason as entidadeA: the link must point at
                            // the instance the list keeps, e.g. when two search faces both match
                            // the same stored person.
                            entidadeB = AdicionarEntidadeNaListadeEntidades(entidades, entidadeB);
                            // The similarity text as shown on the match card; CriarAtributoLigacao
                            // skips writing it when empty.
                            var semelhanca = fotoSemelhante.tbSimilaridade.Text;
                            Ligacao ligacao = CriarLigacaoFotoFace(semelhanca, entidadeA, entidadeB);
                            if (ligacao != null)
                            {
                                // The returned instance is not used; the call only keeps duplicate
                                // links out of the list.
                                AdicionarLigacaoNaListaDeLigacoes(ligacoes, ligacao);
                            }
                        }

                    }

                    // caso tenha, pelo menos, 1 correspondencia ele adiciona no anterior para garantir que só a face que corresponde fique no mapa
                    if (correspondenciasEncontradas > 0)
                    {
                        AdicionarEntidadeNaListadeEntidades(entidades, entidadeA);
                    }

                }

                // abrindo analise de vinculos

                if (entidades.Any() || ligacoes.Any())
                {
                    // Opened modeless, owned by the main window and not by this one, so it can
                    // stay open alongside both.
                    Window janelaAnaliseDeVinculos = new AnaliseDeVinculos(entidades, ligacoes);
                    janelaAnaliseDeVinculos.Owner = Application.Current.MainWindow;
                    janelaAnaliseDeVinculos.Show();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return;
            }
        }
        #endregion

        #region EventosReconhecimentoFacial

        /// <summary>
        /// Steps down by 5 and stops at 0; starting from 50, nine clicks show 5 and the tenth shows
        /// 0.
        /// </summary>
        private void btnQtdCorteMenos_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((QuantidadeLimite - 5) < 0) { QuantidadeLimite = 0; } else { QuantidadeLimite = QuantidadeLimite - 5; }
                tbqtdCorte.Text = QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Steps up by 5 and stops at 500, the same bound the worker then passes to the bank query.
        /// </summary>
        private void btnQtdCorteMais_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if ((QuantidadeLimite + 5) > 500) { QuantidadeLimite = 500; } else { QuantidadeLimite = QuantidadeLimite + 5; }
                tbqtdCorte.Text = QuantidadeLimite.ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors scrolling between the face column and the results column, which keeps each face
        /// level with its row of matches, as both columns hold one entry per face in the same
        /// order.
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

        /// <summary>
        /// Checked selects every face row; the else branch clears every row's checkbox.
        /// </summary>
        private void ckSelectionarTodos_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                //ao selecionar a checkbox todos
                if (((CheckBox)sender).IsChecked == true)
                {
                    //se existirem fotos na lista da "Pesquisa"
                    if (lstFaces.Children.OfType<UCFotofaceIdentificado>().Any())
                    {
                        //seleciona todas as faces dessa lista de pesquisa
                        foreach (UCFotofaceIdentificado foto in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                        {
                            // Goes through each row's own checkbox, so whatever the row does on
                            // check runs as if the user clicked it.
                            foto.ckSelecionado.IsChecked = true;
                        }
                    }
                    else//se nao existirem fotos na lista da "Pesquisa"
                    {
                        // With nothing to select, the box is put back to unchecked, so it never
                        // shows as checked over an empty list.
                        CbMessageBox.Show(Lang.Message("Nenhuma_face_encontrada_para_a_selecao"));
                        ((CheckBox)sender).IsChecked = false;

                    }
                }
                else//ao desSelecionar a checkbox todos
                {
                    //desseleciona todas as faces dessa lista de pesquisa
                    foreach (UCFotofaceIdentificado foto in lstFaces.Children.OfType<UCFotofaceIdentificado>())
                    {
                        foto.ckSelecionado.IsChecked = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Rounds the general slider to a whole percent and pushes it into every face row,
        /// overwriting any cut set on a single row.
        /// </summary>
        private void sliderPercetualGeral_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Math.Round rounds halves to even: 72.4 gives 72, 60.5 gives 60 and 61.5 gives 62.
            PercentualCorte = Math.Round(((Slider)sender).Value);
            // These checks cover calls that arrive before the named elements exist, which can
            // happen while InitializeComponent is still setting up the slider.
            if (tbPercenturalGeral != null)
            {
                tbPercenturalGeral.Text = this.PercentualCorte.ToString();
            }

            if (lstFaces != null)
            {
                // The loop casts each child of lstFaces to UCFotofaceIdentificado, so this relies
                // on lstFaces holding only face rows.
                foreach (UCFotofaceIdentificado foto in lstFaces.Children)
                {
                    foto.sliderPercetual.Value = PercentualCorte;
                    foto.tbValor.Text = PercentualCorte.ToString() + "%";
                }
            }
        }

        #endregion

        #region Eventos Operações

        /// <summary>
        /// After a file is chosen, fills the file box, replaces any earlier player and capture
        /// button, and adds a new player with its capture and cancel buttons.
        /// </summary>
        private void BtnArquivoVideo_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var listaDeFacesParaMarcacao = lstFaces.Children.OfType<UCFotofaceIdentificado>().Select(x => x.Face).ToList();

                var openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "Video Files |*.acc; *.avi; *.m4v; *.mp4; *.wmv; *.mpg; *.mpeg; *.mpeg; *.mpeg2; *.mpeg4; *.mov;";
                if (openFileDialog.ShowDialog() == true)
                {
                    // Nome do Arquivo
                    TextBox txtNomeVideo = ObjetoVisualHelper.FindChild(grdOperacoes, "tbArquivoVideo", typeof(TextBox)) as TextBox;
                    // Found through the name given in btnPesquisarEmVideo_Executed.
                    txtNomeVideo.Text = openFileDialog.FileName;

                    // Panel onde estão os items visuais
                    StackPanel stkPesquisaemVideo = ObjetoVisualHelper.FindChild(grdOperacoes, "stkPesquisaemVideo", typeof(StackPanel)) as StackPanel;

                    UCCapturaVideo_Configuracoes ucConfiguracoesVideo = ObjetoVisualHelper.FindChild(stkPesquisaemVideo, "ucConfiguracoes", typeof(UCCapturaVideo_Configuracoes)) as UCCapturaVideo_Configuracoes;

                    FileInfo arquivo = new FileInfo(openFileDialog.FileName);

                    // Removing the old player first keeps the name "uCMediaPlayerMini" on a single
                    // control, the one the closing handler looks for.
                    if (stkPesquisaemVideo.Children.OfType<UCMediaPlayerMini>().Any())
                    {
                        UCMediaPlayerMini ucMediaPlayerMini = stkPesquisaemVideo.Children.OfType<UCMediaPlayerMini>().First();
                        stkPesquisaemVideo.Children.Remove(ucMediaPlayerMini);
                    }

                    // Same for the capture button, so choosing another file does not stack a
                    // second one.
                    if (stkPesquisaemVideo.Children.OfType<Button>().Any(x => x.Name == "btnCapturar"))
                    {
                        Button btnCapturarExistente = stkPesquisaemVideo.Children.OfType<Button>().First(x => x.Name == "btnCapturar");
                        stkPesquisaemVideo.Children.Remove(btnCapturarExistente);
                    }

                    // Threshold and frame interval are read once, when the file is chosen; the
                    // angle is read again at capture time in BtnCapturar_Click.
                    UCMediaPlayerMini mpMini = new UCMediaPlayerMini(arquivo, ucConfiguracoesVideo.Threshold, true, ucConfiguracoesVideo.TempoEntreFrames);
                    mpMini.Name = "uCMediaPlayerMini";
                    mpMini.Margin = new Thickness(0, 5, 0, 5);
                    mpMini.Height = 170;
                    mpMini.Width = 220;
                    mpMini.AnguloImagem = ucConfiguracoesVideo.AnguloVideo;

                    stkPesquisaemVideo.Children.Add(mpMini);

                    Button btnCapturar = new Button();
                    btnCapturar.Name = "btnCapturar";
                    btnCapturar.HorizontalAlignment = HorizontalAlignment.Stretch;
                    btnCapturar.Background = Brushes.LightGray;
                    btnCapturar.Margin = new Thickness(10, 3, 10, 3);
                    btnCapturar.Style = System.Windows.Application.Current.Resources["MDButton"] as System.Windows.Style;
                    btnCapturar.Content = Lang.Label("Capturar");

                    Button btnCancelar = new Button();
                    btnCancelar.Name = "btnCancelar";
                    btnCancelar.HorizontalAlignment = HorizontalAlignment.Stretch;
                    btnCancelar.Background = Brushes.LightGray;
                    btnCancelar.Margin = new Thickness(10, 3, 10, 3);
                    btnCancelar.Style = System.Windows.Application.Current.Resources["MDButton"] as System.Windows.Style;
                    btnCancelar.Content = Lang.Label("Cancelar");
                    // Starts disabled because there is nothing to cancel until a capture starts.
                    btnCancelar.IsEnabled = false;

                    // Adiciona as Funções e Também adiciona o EventHandler dos Botões aqui
                    btnCapturar.Click += (s, a) => { BtnCapturar_Click(s, a, arquivo, mpMini, btnCancelar); };
                    // The lambdas capture this file, this player and the other button, so each
                    // pair of buttons acts only on the player built with it.
                    btnCancelar.Click += (s, k) => { btnCancelarCapturaClick(s, k, mpMini, btnCapturar); };

                    stkPesquisaemVideo.Children.Add(btnCapturar);
                    stkPesquisaemVideo.Children.Add(btnCancelar);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Gives the player the selected faces, the current angle and this window, then opens the
        /// file; opening the file starts the comparison inside the player.
        /// </summary>
        private void BtnCapturar_Click(object sender, RoutedEventArgs e, FileInfo arquivo, UCMediaPlayerMini ucMediaPlayer, Button btnCancelar)
        {
            // Confere se existe alguma face selecionada
            try
            {
                if (!lstFaces.Children.OfType<UCFotofaceIdentificado>().Any(x => x.Selecionado == true))
                {
                    CbMessageBox.Show(Lang.Message("Nenhuma_face_selecionada_para_comparar_com_o_video_selecionado"));
                    return;
                }

                // Muda a lista de faces para comparar para o media player mini
                ucMediaPlayer.AnguloImagem = (ObjetoVisualHelper.FindChild(grdOperacoes, "ucConfiguracoes", typeof(UCCapturaVideo_Configuracoes)) as UCCapturaVideo_Configuracoes).AnguloVideo;
                // The list is copied now, so faces selected after capture starts are not compared.
                ucMediaPlayer.FacesComparar = lstFaces.Children.OfType<UCFotofaceIdentificado>().Where(x => x.Selecionado == true).ToList();
                ucMediaPlayer.JanelaChamadora = this;

                // Opened with an absolute URI built from the file's full path.
                ucMediaPlayer.MPlayer.Open(new Uri(arquivo.FullName, UriKind.Absolute));

                (sender as Button).IsEnabled = false;
                // Capture and cancel are toggled so only one of them can be clicked at a time.
                btnCancelar.IsEnabled = true;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Closes the player's media and restores the buttons to the state before capture; the
        /// player stays in the panel for another try.
        /// </summary>
        private void btnCancelarCapturaClick(object s, RoutedEventArgs e, UCMediaPlayerMini uCMediaPlayerMini, Button btnCapturar)
        {
            try
            {
                uCMediaPlayerMini.MPlayer.Close();
                btnCapturar.IsEnabled = true;
                (s as Button).IsEnabled = false;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Métodos

        /// <summary>
        /// Rebuilds both columns from FacesParaPesquisa: each face gets a row, an empty results
        /// panel inside a scroll viewer, and a context menu to remove it. Each call assigns new
        /// tags, so results shown before are lost.
        /// </summary>
        private void AtualizarListaDePesquisa()
        {
            // Both columns are cleared together, so they stay aligned entry for entry.
            lstFaces.Children.Clear();
            stkFacesSemelhantes.Children.Clear();
            foreach (var face in FacesParaPesquisa)
            {
                // Tratamento TAG e painel auxiliar
                string TAGAntiColisao = ShortID.Generate(10, false, false);
                UCFotofaceIdentificado foto = new UCFotofaceIdentificado(face);
                foto.Tag = TAGAntiColisao;
                this.lstFaces.Children.Add(foto);

                StackPanel stkFacesSimilaresFoto = new StackPanel();
                // The "stk" prefix makes the name start with letters; Worker_DoWork and
                // btnEnviarParaAnaliseDeVinculos_Executed find the panel by this exact string.
                stkFacesSimilaresFoto.Name = "stk" + TAGAntiColisao;
                stkFacesSimilaresFoto.Orientation = Orientation.Horizontal;
                stkFacesSimilaresFoto.Height = 120;
                stkFacesSimilaresFoto.Tag = TAGAntiColisao;
                stkFacesSimilaresFoto.VerticalAlignment = VerticalAlignment.Top;

                ScrollViewer scrollViewer = new ScrollViewer();
                scrollViewer.Height = 140;
                scrollViewer.CanContentScroll = true;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.Content = stkFacesSimilaresFoto;
                scrollViewer.Margin = new Thickness(0, 0, 0, 5);

                this.stkFacesSemelhantes.Children.Add(scrollViewer);

                // Inclui no context Menu do ItemFoto a opção excluir 

                var contextMenu = ContextMenuHelper.CriarMenuDeContexto();

                // The delegate captures this iteration's row, panel and viewer, which are fresh
                // locals per loop pass, so each menu deletes its own face.
                ContextMenuHelper.CriarItem(Lang.Label("Excluir"), contextMenu, "Excluir", new RoutedEventHandler(delegate (object s, RoutedEventArgs e)
                {
                    ItemExcluir_Click(s, e, stkFacesSimilaresFoto, scrollViewer, foto);
                }));
                foto.ContextMenu = contextMenu;

            }
        }

        /// <summary>
        /// Writes the face, serialized to JSON, into the entity attribute mapped from the given
        /// interface name, unless that attribute already has a value. Returns 1 when the value was
        /// already there or was written, and 0 only when writing throws.
        /// </summary>
        public static int CriarAtributoEntidade(JObject jAtributos, FotoFace face, EntidadePadrao entidadePadrao, EntidadeModelo entidadeModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = entidadePadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = entidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            // Looks in the "AtributosEspecificos" object of the attribute JSON; an existing value
            // is left as it is.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null)
            {
                AtributoHelperSetParametros parametrosSetAtributosEntidadesPadrao = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = face.ToJObject(true).ToString(),
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
                }
                catch
                {
                    return 0;
                }
            }
            // Reached both after a successful write and when the value was already present.
            return 1;
        }

        /// <summary>
        /// Like CriarAtributoEntidade but for a link, storing the similarity text. It returns 1
        /// only when it actually wrote; an existing value, an empty text or a failed write all give
        /// 0.
        /// </summary>
        public static int CriarAtributoLigacao(JObject jAtributos, string semelhanca, LigacaoPadrao ligacaoPadrao, LigacaoModelo ligacaoModelo, string nomeInterface)
        {
            AtributoPadrao atributoPadrao = ligacaoPadrao.Atributos.FirstOrDefault(atr => atr.NomeNaInterface == nomeInterface);
            AtributoModelo atributoModelo = ligacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == atributoPadrao.NomeNoCaseboard);
            // Both conditions must hold, so an empty similarity never creates the attribute.
            if (jAtributos["AtributosEspecificos"][atributoModelo.Nome] == null && !string.IsNullOrEmpty(semelhanca))
            {
                AtributoHelperSetParametros parametrosSetAtributosLigacaoPadrao = new AtributoHelperSetParametros
                {
                    AtributoModelo = atributoModelo,
                    ValorAtributo = semelhanca,
                    MascaraCustomizada = "",
                    GerarHash = false
                };
                try
                {
                    AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);
                }
                catch
                {
                    return 0;
                }
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Deduplicates by HashDiscriminadores: returns the entity already in the list with the
        /// same hash, or adds and returns the given one. Callers must keep the returned instance so
        /// links point at list members.
        /// </summary>
        public static Entidade AdicionarEntidadeNaListadeEntidades(List<Entidade> listaEntidades, Entidade entidade)
        {
            // Two entities built from the same discriminator values share a hash, so the second is
            // dropped and the first returned.
            Entidade entidadeJaExiste = listaEntidades.FirstOrDefault(x => x.HashDiscriminadores == entidade.HashDiscriminadores);
            if (entidadeJaExiste == null)
            {
                listaEntidades.Add(entidade);
                return entidade;
            }
            else
            {
                return entidadeJaExiste;
            }
        }

        /// <summary>
        /// Adds the link unless an equivalent one is already listed, and returns the one that ends
        /// up in the list.
        /// </summary>
        public static Ligacao AdicionarLigacaoNaListaDeLigacoes(List<Ligacao> listaLigacoes, Ligacao ligacaoNova)
        {
            // Verifica se existe alguma ligação em que seja A -> B e B -> A ou B -> A e A -> B
            var ligacaoJaExiste = listaLigacoes.FirstOrDefault(lig =>
                (lig.EntidadeA.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeB.Guid == ligacaoNova.EntidadeB.Guid)
                    || (lig.EntidadeB.Guid == ligacaoNova.EntidadeA.Guid && lig.EntidadeA.Guid == ligacaoNova.EntidadeB.Guid

                ) && lig.HashDiscriminadores == ligacaoNova.HashDiscriminadores);

            // Because && binds tighter than ||, the filter above matches a listed link with the
            // same A and B in the same order whatever its hash, and one with A and B swapped only
            // when its hash is equal too.
            if (ligacaoJaExiste == null)
            {
                listaLigacoes.Add(ligacaoNova);
                return ligacaoNova;
            }
            else
            {
                return ligacaoJaExiste;
            }
        }

        #endregion

        #region Criar Entidades

        /// <summary>
        /// Builds a new entity of the face bank's identification photo type: sets Origem, stores
        /// the face, then computes the discriminator hash. The hash must come after the attributes
        /// because it is computed from them, and deduplication compares it.
        /// </summary>
        private Entidade CriarEntidadeFotoFace(FotoFace face)
        {

            // The type is chosen by its interface name within the face item loaded into
            // itemPadraoFace.
            EntidadePadrao entidadePadrao = itemPadraoFace.Entidades.FirstOrDefault(ent => ent.NomeNaInterface == "Foto de Identificação");
            EntidadeModelo entidadeModelo = ModeloHelper.GetEntidade(App.Modelo, entidadePadrao.NomeNoCaseboard);
            Entidade entidade = new Entidade(entidadeModelo, App.UsuarioLogado.UsuarioID, entidadeModelo.Icones.First());
            JObject jAtributos = entidade.GetJAtributos();
            // Shared parameters from the constructor, so each entity records the same origin.
            AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosEntidadesPadrao);
            CriarAtributoEntidade(jAtributos, face, entidadePadrao, entidadeModelo, "Imagem com Rosto(s)");

            AtributoHelperGetParametros parametrosGetAtributosPadraoEntidade = new AtributoHelperGetParametros
            {
                RetornarComoString = true,
                NomeObjeto = entidadeModelo.Nome,
                AtributosDiscriminadores = EntidadeHelper.GetAtributosDiscriminadores(entidade)
            };

            // The hash depends on the discriminator attributes of this entity, read through
            // EntidadeHelper.
            AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributosPadraoEntidade);

            entidade.SetJAtributos(jAtributos, true);
            return entidade;
        }

        /// <summary>
        /// Builds a similarity link from A to B in the same order as CriarEntidadeFotoFace: Origem,
        /// the similarity value, then the discriminator hash, before the attributes are written
        /// back.
        /// </summary>
        private Ligacao CriarLigacaoFotoFace(string semelhanca, Entidade entidadeA, Entidade entidadeB)
        {
            try
            {
                LigacaoPadrao ligacaoPadrao = itemPadraoFace.Ligacoes.FirstOrDefault(ent => ent.NomeNaInterface == "Similaridade Faces");
                LigacaoModelo ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, ligacaoPadrao.NomeNoCaseboard);

                Ligacao ligacao = new Ligacao(ligacaoModelo, entidadeA, entidadeB, App.UsuarioLogado.UsuarioID);
                JObject jAtributos = ligacao.GetJAtributos();
                // Uses the link Origem parameters prepared in the constructor.
                AtributoHelper.SetValorAtributo(jAtributos, parametrosSetAtributosLigacaoPadrao);
                CriarAtributoLigacao(jAtributos, semelhanca, ligacaoPadrao, ligacaoModelo, "Similaridade");

                // Here the discriminators are the model's attributes marked Discriminador, while
                // entities read theirs through EntidadeHelper.
                AtributoHelperGetParametros parametrosGetAtributosSPadraoLigacao = new AtributoHelperGetParametros
                {
                    RetornarComoString = true,
                    NomeObjeto = ligacaoModelo.Nome,
                    AtributosDiscriminadores = ligacaoModelo.Atributos.Where(atr => atr.Discriminador).ToList()
                };

                AtributoHelper.SetHashDiscriminadores(jAtributos, parametrosGetAtributosSPadraoLigacao);

                ligacao.SetJAtributos(jAtributos, true);

                // Set again after SetJAtributos, so the ends are exactly the instances the caller
                // holds, which are those kept in the entity list.
                ligacao.EntidadeA = entidadeA;
                ligacao.EntidadeB = entidadeB;

                return ligacao;
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Métodos Ribbons

        /// <summary>
        /// Builds the only ribbon tab: file loading, bank search, video search and sending to link
        /// analysis. Each button is wired to one of the static commands bound in
        /// CarregarEventosRoteados.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            Aba Aba = new Aba("Página Inicial", true, true, "");
            BotaoRibbonHelper.CriarBotao(Aba, "RecFacCarregarImagem", Lang.Label("Arquivos"), Lang.Label("Carregar_Imagem_ML"), btnCarregarImagem);
            BotaoRibbonHelper.CriarBotao(Aba, "RecFacCarregarVideo", Lang.Label("Arquivos"), Lang.Label("Carregar_Video_ML"), btnCarregarVideo);
            BotaoRibbonHelper.CriarSeparador(Aba);
            BotaoRibbonHelper.CriarBotao(Aba, "RecFacPesquisaBancoInteligencia", Lang.Label("Pesquisar"), Lang.Label("Pesquisar_no_Banco_de_Inteligencia_ML"), btnPesquisarNoBancoDeInteligencia);
            BotaoRibbonHelper.CriarBotao(Aba, "RecFacPesquisarEmVideo", Lang.Label("Pesquisar"), Lang.Label("Pesquisa_em_Video_ML"), btnPesquisarEmVideo);
            BotaoRibbonHelper.CriarSeparador(Aba);
            BotaoRibbonHelper.CriarBotao(Aba, "AnaliseDeVinculos_Cor", Lang.Label("Enviar_para"), Lang.Label("Analise_de_Vinculos_ML"), btnEnviarParaAnaliseDeVinculos);
            abas.Add(Aba);
        }

        /// <summary>
        /// Runs in the constructor, before the ribbon exists, so the bindings are in place by the
        /// time a ribbon button fires its command.
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnCarregarImagem, btnCarregarImagem_Executed));
            CommandBindings.Add(new CommandBinding(btnCarregarVideo, btnCarregarVideo_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarNoBancoDeInteligencia, btnPesquisarNoBancoDeInteligencia_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarNoBancoTemporario, btnPesquisarNoBancoTemporario_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarEmVideo, btnPesquisarEmVideo_Executed));
            CommandBindings.Add(new CommandBinding(btnPesquisarEmCluster, btnPesquisarEmCluster_Executed));
            CommandBindings.Add(new CommandBinding(btnEnviarParaAnaliseDeVinculos, btnEnviarParaAnaliseDeVinculos_Executed));
        }
        #endregion
    }
}
