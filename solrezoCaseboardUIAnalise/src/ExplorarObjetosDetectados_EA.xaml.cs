/*
 * Shows which object types a detector found across a set of evidence files and lets the user
 * browse the files behind each type. The constructor stores the file explorer, collections and
 * evidence files, then flattens every detection into ObjetosPorTipo and binds the distinct labels
 * to lvObjetos. Picking a label fills lvArquivos with matching file paths, and picking a path
 * redraws that image with its bounding boxes. Double-click or the open button hands the file to
 * the shell, and right-click asks the shared ExploradorDeArquivos to build its context menu for
 * the matching environment file.
 */
using _solrezo.Caseboard.UI.Analise;
using _solrezo.Languages;
using _solrezo.UTILS;
using Alturos.Yolo.Model;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interaction logic for ExplorarObjetosDetectados_EA.xaml
    /// </summary>
    public partial class ExplorarObjetosDetectados_EA : ChromelessWindow
    {
        public string TituloJanela { get => base.Title; set => base.Title = value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed on every read from the current CorJanela, so it follows any later change to
        /// that brush.
        /// </summary>
        public Brush _corJanelaEscura { get => ImagemHelper.EscurecerCor(CorJanela); }
        public ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        public List<Colecao> Colecoes { get; set; }
        public IEnumerable<ArquivoEvidencia> ObjetosDosArquivos { get; set; }
        /// <summary>
        /// Passed to the ribbon header when the window loads.
        /// </summary>
        private List<Aba> abas = new List<Aba>();
        /// <summary>
        /// Holds one entry per detection rather than per file, so a file with two detections of the
        /// same type contributes two entries.
        /// </summary>
        public List<ArquivoObjetoDetectado> ObjetosPorTipo { get; set; } = new List<ArquivoObjetoDetectado>();

        /// <summary>
        /// InitializeComponent must run first because sbStatusBar and lvObjetos are used below, and
        /// PrepararListaDeObjetos must run after ObjetosDosArquivos is assigned.
        /// </summary>
        public ExplorarObjetosDetectados_EA(ExploradorDeArquivos explradorDeArquivos, List<Colecao> colecoes, IEnumerable<ArquivoEvidencia> objetosDosArquivos)
        {
            InitializeComponent();

            TituloJanela = Lang.Label("Identificacao_de_Objetos");
            IconeJanela = "ExploradorArquivos";
            Topo = "Topo_Explorador_Arquivos";
            // The "as" cast leaves CorJanela null if the resource is missing or is not a
            // SolidColorBrush.
            this.CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            this.Background = CorJanela;
            this.sbStatusBar.Background = CorJanela;
            this.ExploradorDeArquivos = explradorDeArquivos;

            this.ObjetosDosArquivos = objetosDosArquivos;
            this.Colecoes = colecoes;

            PrepararListaDeObjetos();
        }

        private void PrepararListaDeObjetos()
        {
            foreach (var arq in ObjetosDosArquivos)
            {
                // Files with no detection list are skipped and never appear under any label.
                if (arq.IdentificaçãoDeObjetos != null)
                {
                    foreach (var item in arq.IdentificaçãoDeObjetos)
                    {
                        ObjetosPorTipo.Add(new ArquivoObjetoDetectado() { Arquivo = arq.Arquivo, Label = item.Type });
                    }
                }
            }
            // Clearing the source before reassigning makes the list rebind even if the same list
            // instance were reused.
            this.lvObjetos.ItemsSource = null;
            // Yields each distinct label once, sorted descending; for detections "car", "person",
            // "car" the list shows "person" then "car".
            this.lvObjetos.ItemsSource = (ObjetosPorTipo.GroupBy(obj => obj.Label).Select(obj => obj.Key)).OrderByDescending(obj => obj).Select(obj => obj).ToList();
        }

        /// <summary>
        /// Builds a bordered 100x100 thumbnail whose panel Tag keeps the group and whose image Tag
        /// keeps the path that SpImagem_MouseLeftButtonUp reads back.
        /// </summary>
        private Border CriarVisualizacaoImagem(BitmapImage imagem, List<uint> grupo, string pathImagem, Brush corBorda)
        {
            Border br = new Border
            {
                BorderThickness = new Thickness(2),
                BorderBrush = corBorda,
                Margin = new Thickness(5)
            };

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Vertical;

            sp.Tag = grupo;
            sp.Margin = new Thickness(5);
            sp.MouseLeftButtonUp += SpImagem_MouseLeftButtonUp;

            Image img = new Image();
            img.Source = imagem;
            img.Height = 100;
            img.Width = 100;
            img.Tag = pathImagem;

            sp.Children.Add(img);

            if (grupo != null)
            {
                TextBlock txt = new TextBlock();
                // A group of 1 gives "1 " plus the singular label, and a group of 3 gives "3 "
                // plus the plural label.
                txt.Text = grupo.Count().ToString() + " " + (grupo.Count() == 1 ? Lang.Label("item_min") : Lang.Label("itens_min"));
                txt.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Children.Add(txt);
            }

            br.Child = sp;

            return br;
        }

        private Brush GetCorDispositivo(string pathArquivo)
        {
            // The first collection whose Caminho prefixes the path wins, so with nested paths
            // "C:\a" and "C:\a\b" the order of Colecoes decides the colour; no match gives a
            // transparent brush.
            var fake = Colecoes.FirstOrDefault(dis => pathArquivo.StartsWith(dis.Caminho));

            if (fake == null) { return Brushes.Transparent; }

            return fake.Cor;
        }

        private void lvObjetos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.lvObjetos == null) return;
                if (this.lvObjetos.SelectedItem == null) return;

                // Matches each detection's label against the selected label's text and returns
                // sorted full paths; a file with the same label detected twice is listed twice.
                var arquivosAgrupar = (from arq in ObjetosPorTipo
                                       where arq.Label == (this.lvObjetos.SelectedItem).ToString()
                                       select arq.Arquivo.FullName).OrderBy(arq => arq).ToList();

                this.lvArquivos.ItemsSource = null;
                this.lvArquivos.ItemsSource = arquivosAgrupar;

            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Shows the raw image from the clicked thumbnail's image Tag, without drawing any bounding
        /// boxes.
        /// </summary>
        private void SpImagem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var sp = sender as StackPanel;

                var img = sp.Children.OfType<Image>().FirstOrDefault();

                if (img == null) { return; }
                if (img.Tag == null) { return; }

                var tag = img.Tag.ToString();

                // An empty path is ignored so the preview and open button stay unchanged.
                if (string.IsNullOrEmpty(tag)) { return; }

                this.txtArquivo.Visibility = Visibility.Visible;
                this.btnAbrir.Visibility = Visibility.Visible;

                txtNomeArquivo.Text = tag;

                var _imgBitmap = ImagemHelper.imagemBitmapDeUriString(tag);
                imgFotoOriginal.Source = _imgBitmap;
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
                // Nothing happens if no file is shown or the file no longer exists on disk.
                if (string.IsNullOrEmpty(txtNomeArquivo.Text)) { return; }
                if (!File.Exists(txtNomeArquivo.Text)) { return; }

                // UseShellExecute makes the operating system open the file with its associated
                // application.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(txtNomeArquivo.Text) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// The header is built on Loaded using the resource keys set in the constructor; ribbon and
        /// tab grids are collapsed so only the icon strip and background remain.
        /// </summary>
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            UCRibbonAreaAbas ribbonAreaAbas = new UCRibbonAreaAbas(abas);
            ribbonAreaAbas.CorJanela = CorJanela;
            ribbonAreaAbas.ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource;
            ribbonAreaAbas.ImagemBackground = Application.Current.Resources[Topo] as ImageSource;

            borderTopo.Child = ribbonAreaAbas;
            ribbonAreaAbas.gridRibbon.Visibility = Visibility.Collapsed;
            ribbonAreaAbas.gridAbas.Visibility = Visibility.Collapsed;
            ribbonAreaAbas.gridIcone.Height = 40;
            ribbonAreaAbas.ImgBackground.Width = 400;
        }

        private void lvArquivos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.lvArquivos == null) return;
                if (this.lvArquivos.SelectedItem == null) return;

                var arquivo = (this.lvArquivos.SelectedItem).ToString();

                // Looks up the evidence entry by exact full path; if none matches, evidenciaArq is
                // null and the call below throws, which the catch turns into a message box.
                var evidenciaArq = ObjetosDosArquivos.FirstOrDefault(obj => obj.Arquivo.FullName == arquivo);               

                this.txtArquivo.Visibility = Visibility.Visible;
                this.btnAbrir.Visibility = Visibility.Visible;

                txtNomeArquivo.Text = arquivo;

                // Draws the detection boxes onto the image at that path, and the result is wrapped
                // in a Bitmap and converted for the WPF Image control.
                var img = DeteccaoDeObjetosHelper.DrawBoundingBoxes(evidenciaArq.IdentificaçãoDeObjetos, arquivo);

                imgFotoOriginal.Source = ImagemHelper.ConvertBitmapParaImageSource(new System.Drawing.Bitmap(img));               
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lvArquivos_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.lvArquivos == null) return;
                if (this.lvArquivos.SelectedItem == null) return;

                var arquivoAbrir = this.lvArquivos.SelectedItem.ToString();

                if (string.IsNullOrEmpty(arquivoAbrir)) { return; }
                if (!File.Exists(arquivoAbrir)) { return; }

                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(arquivoAbrir) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lvArquivos_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // With nothing selected SelectedItem is null and this throws, ending in the error
                // message box.
                var _caminhoArquivo = this.lvArquivos.SelectedItem.ToString();
                FileInfo arquivoInfo = new FileInfo(_caminhoArquivo);
                // First throws when no environment file has this full path, so paths outside
                // ArquivosDoAmbiente produce an error dialog instead of a menu.
                var file = this.ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == arquivoInfo.FullName);
                this.ExploradorDeArquivos.MontarMenuDeContexto(file, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void svPropriedades_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Right-clicking the properties pane acts on the file selected in lvArquivos, not
                // on anything inside the pane itself.
                var _caminhoArquivo = this.lvArquivos.SelectedItem.ToString();
                FileInfo arquivoInfo = new FileInfo(_caminhoArquivo);
                var file = this.ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == arquivoInfo.FullName);
                this.ExploradorDeArquivos.MontarMenuDeContexto(file, null);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }
}
