/*
 * Shows a window in which the user picks faces on a set of media items before a facial-recognition
 * search. The constructor wires the commands and a BackgroundWorker. Loaded builds the ribbon tab
 * and progress label, and ContentRendered starts the worker. DoWork detects faces in each item
 * and, on the UI thread, adds a ListViewItem to Source: its Content is the item, with its
 * selection reset, and its Tag is the list of detected faces. On completion Source is bound to
 * lvImagens. Clicking outlined rectangles toggles faces in the item's Selecao. Select-all adds
 * every face, reprocess re-detects with the slider threshold, and send gathers every Selecao into
 * a ReconhecimentoFacialMain window.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using Syncfusion.Windows.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class ReconhecimentoFacial_SelecionarFaces : ChromelessWindow
    {
        #region Propriedades
        /// <summary>
        /// Tabs filled by PreencherAbasERibbons and handed to UCRibbonAreaAbas in the Loaded
        /// handler, where a local variable of the same name shadows this field.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Routed commands bound to handlers in CarregarEventosRoteados and attached to ribbon
        /// buttons in PreencherAbasERibbons.
        /// </summary>
        private RoutedCommand btnEnviarReconhecimentoFacial = new RoutedCommand();
        private RoutedCommand btnVisualizarFacesSelecionadas = new RoutedCommand();
        private RoutedCommand btnSelecionarTodas = new RoutedCommand();

        public string TituloJanela { get { return Title; } set { Title = value; } }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on each read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get { return ImagemHelper.EscurecerCor(CorJanela); } }
        /// <summary>
        /// The caller's sequence is kept as given and enumerated several times (Count, foreach,
        /// ToList); its items are changed in place by detection and selection.
        /// </summary>
        private IEnumerable<ItemMidia>  ListaItens { get; set; }
        /// <summary>
        /// Filled by the worker through the dispatcher, but only assigned to lvImagens.ItemsSource
        /// when the worker completes, so the list stays empty while detection runs.
        /// </summary>
        private ObservableCollection<ListViewItem> Source { get; set; } = new ObservableCollection<ListViewItem>();
        /// <summary>
        /// Cleared and rebuilt on each send, so a second send does not repeat the first one's
        /// faces.
        /// </summary>
        private List<_solrezo.Caseboard.Entities.FotoFace> FacesParaPesquisa { get; set; } = new List<_solrezo.Caseboard.Entities.FotoFace>();
        private readonly BackgroundWorker Worker = new BackgroundWorker();
        /// <summary>
        /// Holds the slider value negated: a slider at 50 stores -50, and reprocessing passes
        /// -50/100 = -0.5 to detection.
        /// </summary>
        public double Threshold { get; set; }
        #endregion

        #region Constructor
        public ReconhecimentoFacial_SelecionarFaces(IEnumerable<ItemMidia> itemsSelecionados)
        {
            InitializeComponent();

            // Bindings must exist before the ribbon buttons built in Loaded can execute these
            // commands.
            CarregarEventosRoteados();

            TituloJanela = Lang.Label("Selecionar_Faces");
            IconeJanela = "ReconhecimentoFacial";
            Topo = "Topo_Reconhecimento_Facial";
            // The `as` cast yields null if the resource is not a SolidColorBrush.
            CorJanela = Application.Current.Resources["CorReconhecimentoFacial"] as SolidColorBrush;
            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            Worker.ProgressChanged += Worker_ProgressChanged;
            // BackgroundWorker throws InvalidOperationException from ReportProgress unless this is
            // true, and from CancelAsync unless WorkerSupportsCancellation is true.
            Worker.WorkerReportsProgress = true;
            Worker.WorkerSupportsCancellation = true;

            ListaItens = itemsSelecionados;
        }
        #endregion

        #region Métodos Privados
        /// <summary>
        /// Adiciona os métodos aos eventos roteados das commandbindings
        /// </summary>
        private void CarregarEventosRoteados()
        {
            CommandBindings.Add(new CommandBinding(btnEnviarReconhecimentoFacial, btnEnviarReconhecimentoFacial_Executed));
            CommandBindings.Add(new CommandBinding(btnVisualizarFacesSelecionadas, btnVisualizarFacesSelecionadas_Executed));
            CommandBindings.Add(new CommandBinding(btnSelecionarTodas, btnSelecionarTodas_Executed));
        }

        /// <summary>
        /// Preenche as abas ou as ribbons determinadas pelo caseboard6.
        /// </summary>
        private void PreencherAbasERibbons()
        {
            // Inicia a construção das abas
            Aba abaVisualizacoes = new Aba("", false, true, "");

            //----------------------------------// Aba de visualizações
            BotaoRibbonHelper.CriarBotao(abaVisualizacoes, "ReconhecimentoFacial_Cor", Lang.Label("Faces"), Lang.Label("Visualizar_Selecao_ML"), btnVisualizarFacesSelecionadas);
            BotaoRibbonHelper.CriarBotao(abaVisualizacoes, "Selecionar_Todos", Lang.Label("Faces"), Lang.Label("Selecionar_Todas_ML"), btnSelecionarTodas);
            BotaoRibbonHelper.CriarSeparador(abaVisualizacoes);
            BotaoRibbonHelper.CriarBotao(abaVisualizacoes, "ReconhecimentoFacial_Cor", Lang.Label("Pesquisar"), Lang.Label("Reconhecimento_Facial_ML"), btnEnviarReconhecimentoFacial);

            // Only one tab is built; Loaded wraps the list in the ribbon area.
            abas.Add(abaVisualizacoes);
        }

        private void EnviarFacesSelecionadasParaPesquisa()
        {
            FacesParaPesquisa.Clear();

            // Faces are appended item by item in list order, so the search receives them grouped
            // per image.
            var itens = ListaItens.ToList();

            for (int i = 0; i < itens.Count; i++)
            {
                FacesParaPesquisa.AddRange(itens[i].Selecao);
            }
            
            // Opened modelessly; this window stays open and its selections remain editable.
            new ReconhecimentoFacialMain(FacesParaPesquisa).Show();
        }
        #endregion

        #region Eventos
        private void ChromelessWindow_ContentRendered(object sender, EventArgs e)
        {
            try
            {
                ucProgressBar.Visibility = Visibility.Visible;
                // The bar's range is the item count; ProgressChanged updates only the label text,
                // not this bar.
                ucProgressBar.progressBar.Maximum = ListaItens.Count();
                ucProgressBar.progressBar.Progress = 0;
                // Started here rather than in the constructor, so the window is visible before
                // detection begins.
                Worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PreencherAbasERibbons();

                // Monta a área de abas e a insere no cabeçalho da janela
                UCRibbonAreaAbas abas = new UCRibbonAreaAbas(this.abas);
                abas.CorJanela = CorJanela;
                abas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
                abas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

                borderTopo.Child = abas;
                ucProgressBar.progressBar.IsIndeterminate = false;
                ucProgressBar.progressBar.Progress = 0;
                // Initial label reads "1 of N" until the worker's first report replaces it.
                ucProgressBar.SetLabel(Lang.Label("Processando_faces_P0_de_P1", 1, ListaItens.Count()));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void ChromelessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Cancellation is only a request; DoWork checks it before each item, so the
                // detection already running finishes first.
                if (Worker.IsBusy)
                {
                    Worker.CancelAsync();
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnEnviarReconhecimentoFacial_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                EnviarFacesSelecionadasParaPesquisa();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Bound to the view-selection button; it does nothing when executed.
        /// </summary>
        private void btnVisualizarFacesSelecionadas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }        

        private void btnSelecionarTodas_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Only items already in lvImagens are affected, and these exist only after the
                // worker has completed.
                foreach (var item in lvImagens.Items.OfType<ListViewItem>())
                {
                    var itemMidia = item.Content as ItemMidia;
                    var Faces = item.Tag as List<_solrezo.Caseboard.Entities.FotoFace>;
                    // Except skips faces already selected, so none is added twice. ToList takes a
                    // snapshot before Selecao is modified.
                    foreach (var face in Faces.Except(itemMidia.Selecao).ToList())
                    {
                        itemMidia.Selecao.Add(face);
                    }
                    // The counter is set from Selecao.Count, keeping it consistent after the
                    // additions.
                    itemMidia.FacesSelecionadas = itemMidia.Selecao.Count;
                }
                
                var listViewItem = lvImagens.SelectedItem as ListViewItem;
                // Redraws the current image so its rectangles turn green; with nothing selected
                // this just clears the canvas.
                MontarImagemComFacesProcessadas(listViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                // UserState carries the localized "Processando faces" text built in DoWork.
                if (e.UserState != null)
                {
                    ucProgressBar.SetLabel(e.UserState.ToString());
                }
            }
            catch (Exception)
            {
            }
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Also runs after cancellation or an error, binding whatever items had been added
                // by then.
                lvImagens.ItemsSource = Source;
                ucProgressBar.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                int contador = 1;

                foreach (var item in ListaItens)
                {
                    // Checked once per item, before each detection.
                    if (Worker.CancellationPending)
                    {
                        Worker.CancelAsync();
                        return;
                    }

                    // Detection runs on the worker thread with a fixed 0.008 threshold; only
                    // reprocessing uses the slider value.
                    var facesEncontradas = ReconhecimentoFacialHelper.GetFacesDaImagem(item.FileInfo, 0.008, false);

                    // Invoke is synchronous, so Source and the item are changed on the UI thread
                    // before progress is reported, and contador is already incremented when the
                    // label is built.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ListViewItem _lvItem = new ListViewItem();
                        // Any earlier selection is discarded, so each image starts with no faces
                        // selected.
                        item.FacesSelecionadas = 0;
                        item.Selecao.Clear();
                        item.TotalFaces = facesEncontradas.Count();

                        _lvItem.Content = item;
                        // MontarImagemComFacesProcessadas and select-all read this Tag with an
                        // `as` cast to List<FotoFace>.
                        _lvItem.Tag = facesEncontradas;

                        Source.Add(_lvItem);
                        contador++;
                    }));

                    Worker.ReportProgress(contador, Lang.Label("Processando_faces_P0_de_P1", contador, ListaItens.Count()));
                }
            }
            catch (Exception ex)
            {
                // DoWork runs off the UI thread, so the message box is shown through the
                // dispatcher.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                }));
            }

        }

        private void ckMostrarPontosDaFace_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void ckSelecionarTodas_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void sliderAcuracia_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                Threshold = ((Slider)sender).Value*(-1);
                // The text box shows the slider value again, e.g. 50 while Threshold is -50.
                tbThreshould.Text = (Threshold * (-1)).ToString();
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void btnReprocessar_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lvImagens.SelectedItem == null) return;

                ListViewItem _listViewItem = (ListViewItem)lvImagens.SelectedItem;
                ItemMidia item = _listViewItem.Content as ItemMidia;
                // Re-detection runs synchronously on the UI thread for the selected image only.
                var Faces = ReconhecimentoFacialHelper.GetFacesDaImagem(item.FileInfo, Threshold/100, false);

                // Resetting the selection discards faces chosen under the previous detection,
                // whose face objects are replaced.
                item.FacesSelecionadas = 0;
                item.Selecao.Clear();
                item.TotalFaces = Faces.Count();

                _listViewItem.Content = item;
                _listViewItem.Tag = Faces;

                // Redraws the image so the rectangles match the new faces, all red.
                MontarImagemComFacesProcessadas((ListViewItem)lvImagens.SelectedItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lvImagens_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lvImagens.SelectedItem == null) return;

                var listViewItem = lvImagens.SelectedItem as ListViewItem;
                MontarImagemComFacesProcessadas(listViewItem);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the image of the list item at its pixel size and outlines each face found for it (the
        /// item's Tag): green when the face is in the item's selection, red otherwise; each rectangle
        /// carries its face in Tag. No item clears the canvas.
        /// </summary>
        private void MontarImagemComFacesProcessadas(ListViewItem listViewItem)
        {
            // Only Rectangle children are removed, leaving other canvas content; ToList avoids
            // changing Children while enumerating it.
            foreach (var anterior in cnvFaces.Children.OfType<System.Windows.Shapes.Rectangle>().ToList())
            {
                cnvFaces.Children.Remove(anterior);
            }
            imgFoto.Source = null;
            if (listViewItem == null) return;

            var itemMidia = listViewItem.Content as ItemMidia;
            var imagem = ImagemHelper.imagemBitmapDeUriString(itemMidia.FileInfo.FullName);
            imgFoto.Source = imagem;
            // Sizing the image to its pixel dimensions lines up the face bounding boxes, given in
            // pixels, with canvas coordinates.
            imgFoto.Width = imagem.PixelWidth;
            imgFoto.Height = imagem.PixelHeight;

            foreach (var face in listViewItem.Tag as List<_solrezo.Caseboard.Entities.FotoFace>)
            {
                var retangulo = new System.Windows.Shapes.Rectangle
                {
                    Width = face.BoundingBox.Width,
                    Height = face.BoundingBox.Height,
                    Stroke = itemMidia.Selecao.Contains(face) ? Brushes.LimeGreen : Brushes.Red,
                    StrokeThickness = 2,
                    Fill = Brushes.Transparent,
                    Tag = face
                };
                Canvas.SetLeft(retangulo, face.BoundingBox.Left);
                Canvas.SetTop(retangulo, face.BoundingBox.Top);
                // A fresh handler is attached to each new rectangle; the old rectangles were
                // removed from the canvas above.
                retangulo.MouseLeftButtonUp += Retangulo_MouseLeftButtonUp;
                cnvFaces.Children.Add(retangulo);
            }
        }

        private void Retangulo_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Rectangles exist only for the selected list item, so that item owns the clicked
                // face.
                var itemMidia = ((lvImagens.SelectedItem as ListViewItem).Content as ItemMidia);
                System.Windows.Shapes.Rectangle retangulo = sender as System.Windows.Shapes.Rectangle;
                // The toggle compares against the shared Brushes.Red instance, which is the stroke
                // assigned when the rectangle is drawn.
                retangulo.Stroke = (retangulo.Stroke == Brushes.Red) ? Brushes.LimeGreen : Brushes.Red;

                if (retangulo.Stroke != Brushes.Red)
                {
                    // FacesSelecionadas is incremented or decremented in step with Selecao, so the
                    // two stay equal as long as each click changes Selecao.
                    itemMidia.FacesSelecionadas = itemMidia.FacesSelecionadas + 1;
                    itemMidia.Selecao.Add(retangulo.Tag as _solrezo.Caseboard.Entities.FotoFace);
                }
                else
                {
                    itemMidia.FacesSelecionadas = itemMidia.FacesSelecionadas - 1;
                    itemMidia.Selecao.Remove(retangulo.Tag as _solrezo.Caseboard.Entities.FotoFace);
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        #endregion

    }
}
