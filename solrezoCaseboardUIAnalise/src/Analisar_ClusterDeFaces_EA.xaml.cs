/*
 * Groups face detections from the given collections into clusters of faces that are probably the
 * same person, and lets the user browse them. The constructor gathers face records from evidence
 * files with an accepted extension and at least one face. BuscarClusters then flattens them into
 * ArquivosFaces, links every pair whose 128-value feature vectors lie closer than 0.5, and labels
 * the links with Dlib's Chinese Whispers. Clusters of two or more faces fill lvFaces, and
 * selecting one fills wpFacesDoCluster. Clicking any face puts its path in txtNomeArquivo, which
 * the open and context-menu handlers read. Every face is addressed by its index in ArquivosFaces,
 * so that list must not change after clustering.
 */
using _solrezo.Languages;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using Syncfusion.Windows.Shared;
using System.Runtime.CompilerServices;
using _solrezo.UTILS;
using _solrezo.Caseboard.Entities;
using _solrezo;
using DlibDotNet;
using _solrezo.Caseboard.UI;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para Analisar_ClusterDeFaces_EA.xaml
    /// </summary>
    public partial class Analisar_ClusterDeFaces_EA : ChromelessWindow
    {
        /// <summary>
        /// Face records of every collection, filled once in the constructor; BuscarClusters reads
        /// it to build ArquivosFaces.
        /// </summary>
        public List<ArquivoFacesEA> FacesDosArquivos { get; set; } = new List<ArquivoFacesEA>();
        /// <summary>
        /// Forwards to the window's own Title, so setting it changes the caption directly.
        /// </summary>
        public string TituloJanela { get=>base.Title; set=>base.Title=value; }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public Brush CorJanela { get; set; }       
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura { get => ImagemHelper.EscurecerCor(CorJanela); }

        public List<Colecao> Colecoes { get; set; }
        /// <summary>
        /// One entry per face, not per file; a face's position here is the index used in the Dlib
        /// pairs, the labels and every group list.
        /// </summary>
        private List<ArquivoFace> ArquivosFaces { get; set; }
        /// <summary>
        /// Maps each clustering label to the list of ArquivosFaces indices that received it.
        /// </summary>
        private Hashtable GruposEncontrados { get; set; }
        private ExploradorDeArquivos ExploradorDeArquivos { get; set; }
        /// <summary>
        /// Handed to the ribbon in the Loaded handler; nothing in this class adds to it, so the
        /// ribbon receives it empty.
        /// </summary>
        private List<Aba> abas = new List<Aba>();   
        private uint[] ItensGrupo { get; set; }

        public Analisar_ClusterDeFaces_EA(ExploradorDeArquivos exploradorDeArquivos, List<Colecao> colecoes)
        {
            // Must run before the status bar and the other named controls are touched below.
            InitializeComponent();            

            TituloJanela = Lang.Label("Analisar_Clusters_de_Faces");                            
            IconeJanela = "ExploradorCelulares";
            Topo = "Topo_Explorador_Celulares";

            CorJanela = Application.Current.Resources["CorExploradorArquivos"] as SolidColorBrush;
            base.Background = CorJanela;          
            sbStatusBar.Background = CorJanela;

            ExploradorDeArquivos = exploradorDeArquivos;
            Colecoes = colecoes;
            
            // The first SelectMany keeps evidence files whose extension is in ForenseHelper's face
            // format list; the second takes each file's face records, and only records with faces
            // are kept. For example, three accepted images, one without faces, add two records.
            foreach (var collecao in Colecoes)
            {
                FacesDosArquivos.AddRange(
                    collecao.Evidencias.SelectMany(x => x.ArquivosDaEvidencia.Where(arq => ForenseHelper._formatosValidosYoloFaces.Contains(arq.Extensao)))
                    .SelectMany(x => x.ArquivosFaceEA)
                    .Where(x=> x.Faces.Count>0)                    
                    );                    
            }

            // Clustering runs inside the constructor, so any exception from it, including the
            // no-cluster one, reaches whoever creates the window.
            BuscarClusters();
        }

        private void BuscarClusters()
        {
            ArquivosFaces = new List<ArquivoFace>();
            foreach(var fotoFace in FacesDosArquivos)
            {                
                // Records with null Faces or flagged FoiAdulterado get no index and take no part
                // in clustering.
                if(fotoFace.Faces != null && !fotoFace.FoiAdulterado)
                {                    
                    foreach(var face in fotoFace.Faces)
                    {
                        // Each face carries its file and collection guid, so a member tile can
                        // later show the path and the collection color.
                        ArquivosFaces.Add(new ArquivoFace { GuidDispositivo = fotoFace.GuidColecao, Arquivo = fotoFace.Arquivo, Face = face });
                    }
                }
            }            

            List<SamplePair> sp = new List<SamplePair>();

            // Each unordered pair is compared once because j starts at i+1: n faces give n(n-1)/2
            // comparisons, so 1,000 faces give 499,500.
            for (uint i = 0; i < ArquivosFaces.Count; ++i)
            {
                for (uint j = i + 1; j < ArquivosFaces.Count; ++j)
                {
                    // Each feature array is wrapped as a 1 by 128 matrix, so Features must hold
                    // 128 values.
                    Matrix<float> preFaceEncodings = new Matrix<float>(ArquivosFaces[(int)i].Face.Features, 1, 128);
                    Matrix<float> posFaceEncodings = new Matrix<float>(ArquivosFaces[(int)j].Face.Features, 1, 128);
                    /* FaceRecognition
                     * < 0.5 is probably the same person                           
                     */
                    if (Dlib.Length(preFaceEncodings - posFaceEncodings) < 0.5)
                    {                           
                        // Dlib.Length of the difference is the Euclidean distance: faces 0 and 2
                        // at distance 0.42 add the edge (0, 2), while 0.55 adds nothing.
                        sp.Add(new SamplePair(i, j));                                                    
                    }                                       
                }
            }

            // Runs 100 iterations over the edges; labels[k] is the cluster id of face k, and
            // ItensGrupo keeps that raw array.
            Dlib.ChineseWhispers(sp, 100, out var numberOfClusters, out var labels);
            ItensGrupo = labels;

            GruposEncontrados = new Hashtable();
            // Inverts labels into groups: labels {0, 0, 1} give 0 -> [0, 1] and 1 -> [2].
            for (uint i = 0; i < labels.Count(); i++)
            {
                if (GruposEncontrados.ContainsKey(labels[i]))
                {                    
                    ((List<uint>)GruposEncontrados[labels[i]]).Add(i);
                }
                else
                {
                    GruposEncontrados[labels[i]] = new List<uint>() { i };
                }
            }

            // An empty result stops the window with a localized message instead of showing an
            // empty list.
            if (GruposEncontrados.Count == 0)
                throw new Exception(Lang.Message("Nenhum_cluster_encontrado"));

            // The header count includes single-face groups, which the loop below leaves out of the
            // list.
            txtHeaderClusters.Text = Lang.Label("Clusters") + " (" + GruposEncontrados.Count.ToString() + ")";
            lvFaces.Items.Clear();
            // Largest clusters come first and groups of one face are skipped, so group sizes 5, 3
            // and 1 give two tiles.
            foreach (var grupo in GruposEncontrados.Values.OfType<List<uint>>().OrderByDescending(gru=>gru.Count))
            {                                                
                if (grupo.Count != 1)
                {
                    // The first member's face crop, scaled to 100 by 100, stands for the whole
                    // cluster, and the group list goes into the tile's Tag.
                    var item = grupo.First();                    
                    lvFaces.Items.Add(CriarVisualizacaoImagem(
                        ImagemHelper.ByteArrayToBitmapImage(ArquivosFaces[(int)item].Face.ImagemFace, 100, 100), grupo,
                        ArquivosFaces[(int)item].Arquivo.FullName, Brushes.Transparent));
                }
            }
        }    

        /// <summary>
        /// Builds one tile: a border around a horizontal panel that holds the image and, for
        /// cluster tiles, a count. The panel's Tag carries the group list (null for member tiles)
        /// and the image's Tag carries the file path; the selection handler and
        /// SelecionarImagemClicada read these back.
        /// </summary>
        private Border CriarVisualizacaoImagem(BitmapImage imagem, List<uint> grupo, string pathImagem, Brush corBorda)
        {
            Border border = new Border() { BorderThickness = new Thickness(2), BorderBrush = corBorda, Margin=new Thickness(5) };

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;
            sp.Tag = grupo;
            sp.Margin = new Thickness(5);
            sp.MouseLeftButtonUp += SpImagem_MouseLeftButtonUp;            
            sp.MouseRightButtonUp += SpImagem_MouseRightButtonUp;

            Image image = new Image();
            image.Source = imagem;
            image.Height = 100;
            image.Width = 100;
            image.Tag = pathImagem;

            sp.Children.Add(image);
            
            if (grupo != null)
            {
                TextBlock txt = new TextBlock();
                // The singular label is used only when the count is exactly 1.
                txt.Text = grupo.Count.ToString() + " " +  (grupo.Count == 1 ? Lang.Label("item_min") : Lang.Label("itens_min"));                
                txt.HorizontalAlignment = HorizontalAlignment.Right;
                sp.Children.Add(txt);
            }

            border.Child = sp;            
            return border;
        }        

        /// <summary>
        /// Falls back to transparent when no collection has the given guid, so that member tile
        /// gets no colored border.
        /// </summary>
        private Brush GetCorColecao(string guid)
        {
            var col = Colecoes.FirstOrDefault(C => C.EntidadeColecao.Guid == guid);
            if (col == null) { return Brushes.Transparent; }
            return col.Cor;
        }
        
        /// <summary>
        /// Expects sender to be a tile's StackPanel and returns quietly when it has no image or
        /// path. Otherwise it reveals the file controls, shows the original picture, and leaves the
        /// path in txtNomeArquivo as the selection that the open and context-menu handlers use.
        /// </summary>
        private void SelecionarImagemClicada(object sender)
        {
            var file = ((StackPanel)sender).Children.OfType<Image>().FirstOrDefault();
            if (file == null) { return; }
            if (file.Tag == null) { return; }
            string path = file.Tag.ToString();
            if (string.IsNullOrEmpty(path)) { return; }
            txtArquivo.Visibility = Visibility.Visible;
            btnAbrir.Visibility = Visibility.Visible;
            
            txtNomeArquivo.Text = path;                        
            BitmapImage img = ImagemHelper.imagemBitmapDeUriString(path);
            imgFotoOriginal.Source = img;            
        }
        
        private void lvFaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lvFaces == null) { return; }
                if (lvFaces.SelectedItem == null) { return; }

                wpFacesDoCluster.Children.Clear();                
                // Relies on the Border, StackPanel and Tag shape built by CriarVisualizacaoImagem;
                // each member is rebuilt from its index with a border in its collection's color
                // and no count text.
                foreach (var item in (List<uint>)((StackPanel)((Border)lvFaces.SelectedItem).Child).Tag)
                {
                    wpFacesDoCluster.Children.Add(CriarVisualizacaoImagem(
                        ImagemHelper.ByteArrayToBitmapImage(ArquivosFaces[(int)item].Face.ImagemFace, 100, 100), null, 
                        ArquivosFaces[(int)item].Arquivo.FullName, GetCorColecao(ArquivosFaces[(int)item].GuidDispositivo)));                    
                };
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box rather than propagated, as in the other
                // handlers.
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void SpImagem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SelecionarImagemClicada(sender);
            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void SpImagem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The clicked face is selected first, so the menu refers to it and not to an
                // earlier selection.
                SelecionarImagemClicada(sender);
                if(string.IsNullOrEmpty(txtNomeArquivo.Text)) { return; }
                var fileInfo = new FileInfo(txtNomeArquivo.Text);

                // First throws when no environment file has exactly this path, and the catch turns
                // that into an error message.
                var arq = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == txtNomeArquivo.Text);
                ExploradorDeArquivos.MontarMenuDeContexto(arq);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void StackPanel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Unlike the tile handler, this acts on whatever path is already selected and
                // ignores the sender.
                if (string.IsNullOrEmpty(txtNomeArquivo.Text)) { return; }
                var fileInfo = new FileInfo(txtNomeArquivo.Text);

                var arq = ExploradorDeArquivos.ArquivosDoAmbiente.First(x => x.Caminho == txtNomeArquivo.Text);
                ExploradorDeArquivos.MontarMenuDeContexto(arq);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtNomeArquivo.Text)) { return; }
                ArquivoHelper.AbrirArquivosExternamente(txtNomeArquivo.Text, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"),
                        MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
        
        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {            
            // Icon and background are looked up by the resource keys set in the constructor; a
            // missing key yields null through the as cast.
            var ribbon = new UCRibbonAreaAbas(abas)
            {
                CorJanela = CorJanela,
                ImagemIcone = Application.Current.Resources[IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[Topo] as ImageSource,                
            };
            borderTopo.Child = ribbon;
            // With both grids collapsed, only the ribbon's icon and background band stays visible.
            ribbon.gridRibbon.Visibility = Visibility.Collapsed;
            ribbon.gridAbas.Visibility = Visibility.Collapsed;
            ribbon.gridIcone.Height = 40;
            ribbon.ImgBackground.Width = 400;
        }        
    }
}
