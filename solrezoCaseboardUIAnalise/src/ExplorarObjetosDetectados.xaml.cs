/*
 * Lets the user browse detected objects by label and see which files contain them, starting from a
 * list of files that each carry their detected objects. The constructor flattens that input into
 * ObjetosPorTipo, with one entry per detection, and fills the label list from it. Picking a label
 * lists the matching file paths. Picking a path shows the image with its detections drawn on it.
 * txtNomeArquivo holds the current path, and the open button, like a double-click on a path, hands
 * it to the shell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExplorarObjetosDetectados.xaml
    /// </summary>
    public partial class ExplorarObjetosDetectados : Syncfusion.Windows.Shared.ChromelessWindow
    {
        public string TituloJanela { get => Title; set => Title = value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows any later change to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(CorJanela);
        public List<Dispositivo> Dispositivos { get; set; }

        /// <summary>
        /// Handed to the ribbon header built in ChromelessWindow_Loaded.
        /// </summary>
        private List<Aba> abas = new();
        public List<ArquivoYoloItem> ObjetosDosArquivos { get; set; } = new List<ArquivoYoloItem>();
        /// <summary>
        /// Holds one entry per detection, so a file with three detections adds three entries that
        /// share the same Arquivo.
        /// </summary>
        public List<ArquivoObjetoDetectado> ObjetosPorTipo { get; set; } = new List<ArquivoObjetoDetectado>();
        public ExplorarObjetosDetectados(List<Dispositivo> dispositivos, List<ArquivoYoloItem> objetosDosArquivos)
        {
            InitializeComponent();

            TituloJanela = Lang.Label("Explorar_Objetos_Detectados");
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";
            CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;

            Background = CorJanela;
            sbStatusBar.Background = CorJanela;

            ObjetosDosArquivos = objetosDosArquivos;
            Dispositivos = dispositivos;

            // Must run after ObjetosDosArquivos is assigned, because it reads only that list.
            PrepararListaDeObjetos();
        }

        private void PrepararListaDeObjetos()
        {
            foreach (var arq in ObjetosDosArquivos)
            {
                foreach (var obj in arq.Objetos)
                {
                    // A file appears once for every object detected in it. Label lookups in
                    // lvObjetos_SelectionChanged depend on this pairing.
                    ObjetosPorTipo.Add(new ArquivoObjetoDetectado
                    {
                        Arquivo = arq.Arquivo,
                        Label = obj.Type
                    });
                }
            }

            // Clearing the source first makes the list rebind even if the same data was set
            // before.
            lvObjetos.ItemsSource = null;
            // Gives the distinct labels in descending order, e.g. detections car, person, car
            // become person, car.
            lvObjetos.ItemsSource = ObjetosPorTipo
                                        .GroupBy(obj => obj.Label)
                                        .Select(obj => obj.Key)
                                        .OrderByDescending(obj => obj)
                                        .ToList();
        }

        /// <summary>
        /// Builds a 100×100 thumbnail tile inside a coloured border. The image Tag carries the path
        /// that SpImagem_MouseLeftButtonUp reads, and the panel Tag keeps grupo.
        /// </summary>
        private Border CriarVisualizacaoImagem(BitmapImage imagem, List<uint> grupo, string pathImagem, Brush corBorda)
        {
            var bordaContainer = new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = corBorda,
                Margin = new Thickness(5)
            };

            var spImagem = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Tag = grupo,
                Margin = new Thickness(5)
            };
            spImagem.MouseLeftButtonUp += SpImagem_MouseLeftButtonUp;

            var imgCluster = new Image
            {
                Source = imagem,
                Height = 100,
                Width = 100,
                Tag = pathImagem
            };

            spImagem.Children.Add(imgCluster);

            // With a null grupo the tile has no count caption; otherwise it reads e.g. "1 item" or
            // "4 items" from the localized labels.
            if (grupo != null)
            {
                var tbQtd = new TextBlock
                {
                    Text = grupo.Count.ToString() + " " + (grupo.Count == 1 ? Lang.Label("item_min") : Lang.Label("itens_min")),
                    HorizontalAlignment = HorizontalAlignment.Center,
                };
                spImagem.Children.Add(tbQtd);
            }

            bordaContainer.Child = spImagem;


            return bordaContainer;
        }

        private Brush GetCorDispositivo(string pathArquivo)
        {
            // Takes the first device whose CaminhoBase is a prefix of the path, so the order of
            // Dispositivos decides which one wins when base paths overlap.
            var dispositivo = Dispositivos.FirstOrDefault(dis => pathArquivo.StartsWith(dis.CaminhoBase));
            if (dispositivo == null)
            {
                // Files outside every device get no visible border colour.
                return Brushes.Transparent;
            }
            return dispositivo.Cor;
        }

        private void lvObjetos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (lvObjetos == null) { return; }
                if (lvObjetos.SelectedItem == null) { return; }

                // Compares each entry's Label with the selected label text and sorts full paths
                // alphabetically. There is no de-duplication, so a file appears once per matching
                // detection.
                var listaArquivos = ObjetosPorTipo.Where(arq => arq.Label == lvObjetos.SelectedItem.ToString()).Select(arq => arq.Arquivo.FullName).OrderBy(arq => arq).ToList();
                lvArquivos.ItemsSource = null;
                lvArquivos.ItemsSource = listaArquivos;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void SpImagem_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The path comes from the Tag that CriarVisualizacaoImagem set on the tile's
                // Image. A missing or empty Tag leaves the preview unchanged.
                var img = ((StackPanel)sender).Children.OfType<Image>().FirstOrDefault();
                if (img == null) { return; }
                if (img.Tag == null) { return; }
                var pathImagem = img.Tag.ToString();
                if (string.IsNullOrEmpty(pathImagem)) { return; }

                // Shows the path and the open button. btnAbrir_Click later reads the path back
                // from txtNomeArquivo.
                txtArquivo.Visibility = Visibility.Visible;
                btnAbrir.Visibility = Visibility.Visible;
                txtNomeArquivo.Text = pathImagem;

                var imagemCluster = ImagemHelper.imagemBitmapDeUriString(pathImagem);
                imgFotoOriginal.Source = imagemCluster;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or nonexistent path is ignored without any message.
                if (string.IsNullOrEmpty(txtNomeArquivo.Text)) { return; }
                if (!System.IO.File.Exists(txtNomeArquivo.Text))
                {
                    return;
                }

                // UseShellExecute lets the operating system open the file with its associated
                // program instead of running it as an executable.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(txtNomeArquivo.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }


        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Uses the shared ribbon header only as a title strip: the ribbon and tab grids are
            // hidden, and the icon row and background are resized.
            UCRibbonAreaAbas menu = new UCRibbonAreaAbas(abas);
            menu.CorJanela = CorJanela;
            menu.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
            menu.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;
            borderTopo.Child = menu;
            menu.gridRibbon.Visibility = Visibility.Collapsed;
            menu.gridAbas.Visibility = Visibility.Collapsed;
            menu.gridIcone.Height = 40;
            menu.ImgBackground.Width = 400;
        }

        private void lvArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                if (lvArquivos == null) { return; }
                if (lvArquivos.SelectedItem == null) { return; }

                var arquivo = lvArquivos.SelectedItem.ToString();
                // Finds the source entry by exact full-path match, which works because the list
                // items are the same FullName strings.
                var objetos = ObjetosDosArquivos.FirstOrDefault(obj => obj.Arquivo.FullName == arquivo);

                txtArquivo.Visibility = Visibility.Visible;
                btnAbrir.Visibility = Visibility.Visible;
                txtNomeArquivo.Text = arquivo;

                // Draws the detections on the file's image. The result is wrapped in a new Bitmap
                // and converted so the WPF Image control can show it.
                System.Drawing.Image imagem = DeteccaoDeObjetosHelper.DrawBoundingBoxes(objetos.Objetos, arquivo);
                imgFotoOriginal.Source = ImagemHelper.ConvertBitmapParaImageSource(new System.Drawing.Bitmap(imagem));

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }

        }

        private void lvArquivos_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Does the same as btnAbrir_Click, but takes the path from the selected list item
                // instead of the text box.
                if (lvArquivos == null) { return; }
                if (lvArquivos.SelectedItem == null) { return; }

                var file = lvArquivos.SelectedItem.ToString();
                if (string.IsNullOrEmpty(file)) { return; }
                if (!System.IO.File.Exists(file))
                {
                    return;
                }

                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
