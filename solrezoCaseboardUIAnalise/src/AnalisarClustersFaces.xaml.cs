/*
 * Groups the valid faces found in a set of files into clusters of the same person and lets the
 * user browse them. The constructor copies the inputs and calls BuscarClusters. BuscarClusters
 * flattens each file's faces into ArquivosFaces, links each pair whose descriptors are close,
 * clusters the links with dlib's Chinese whispers and fills lvFaces with one thumbnail per cluster
 * of two or more faces. Each list item carries its cluster's indices into ArquivosFaces in its
 * StackPanel Tag, and the selection handler reads them back to show the cluster's faces. Clicking
 * a face shows its source file, which the open button then launches.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using DlibDotNet;
using Syncfusion.Windows.Shared;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class AnalisarClustersFaces : ChromelessWindow, IDisposable
    {
        #region Propriedades

        public string TituloJanela
        {
            get { return this.Title; }
            set { this.Title = value; }
        }
        public string IconeJanela { get; set; }
        public string Topo { get; set; }
        public List<Dispositivo> Dispositivos { get; set; } = new List<Dispositivo>();
        public List<ArquivoFaces> FacesDosArquivos { get; set; } = new List<ArquivoFaces>();
        public Brush CorJanela { get; set; }
        /// <summary>
        /// Recomputed from CorJanela on every read, so it follows later changes to CorJanela.
        /// </summary>
        public Brush _corJanelaEscura => ImagemHelper.EscurecerCor(this.CorJanela);
        /// <summary>
        /// Flat list of the valid faces with their source files; positions in this list are the
        /// node numbers used in the pairs, in ItensGrupo and in every cluster list.
        /// </summary>
        private List<ArquivoFace> ArquivosFaces { get; set; }
        /// <summary>
        /// Maps a cluster label to the ascending list of face indices that received it.
        /// </summary>
        private Hashtable GruposEncontrados { get; set; }
        private uint[] ItensGrupo { get; set; }
        /// <summary>
        /// Handed to the ribbon header built on load.
        /// </summary>
        private List<Aba> abas = new List<Aba>();

        #endregion

        #region Construtor

        public AnalisarClustersFaces(List<Dispositivo> dispositivos, List<ArquivoFaces> facesDosArquivos)
        {
            InitializeComponent();

            this.TituloJanela = Lang.Label("Analisar_Clusters_de_Faces");
            this.IconeJanela = "ExploradorCelulares";
            this.Topo = "Topo_Explorador_Celulares";

            // The as cast yields null if the resource is missing or is not a SolidColorBrush, and
            // that null then becomes the window and status bar background.
            this.CorJanela = Application.Current.Resources["CorExploradorCelular"] as SolidColorBrush;

            this.Background = this.CorJanela;
            this.sbStatusBar.Background = this.CorJanela;

            // The inputs are copied into the window's own lists, so Dispose clearing these lists
            // does not empty the caller's lists.
            this.FacesDosArquivos.AddRange(facesDosArquivos);
            this.Dispositivos.AddRange(dispositivos);

            // Clustering runs synchronously in the constructor, so the window is not returned
            // until every pair of faces has been compared.
            BuscarClusters();
        }

        #endregion

        #region Métodos

        private void BuscarClusters()
        {
            this.ArquivosFaces = new List<ArquivoFace>();
            foreach (ArquivoFaces arquivo in this.FacesDosArquivos)
            {
                foreach (FotoFace face in arquivo.Faces)
                {
                    // Faces that fail Validar are dropped here and never get an index.
                    if (face.Validar())
                        this.ArquivosFaces.Add(new ArquivoFace 
                        { 
                            Arquivo = arquivo.Arquivo,   
                            Face = face
                        });
                }
            }

            //formando pares de rostos com menos de 0.5 de diferença 
            List<SamplePair> pares = new List<SamplePair>();
            // Compares every unordered pair once, with j always after i, so n faces cost n(n-1)/2
            // comparisons, for example 4950 for 100 faces.
            for (uint i = 0; i < this.ArquivosFaces.Count; i++)
            {
                if (this.ArquivosFaces[(int)i].Face != null)
                {
                    for (uint j = i + 1; j < this.ArquivosFaces.Count; j++)
                    {
                        if (this.ArquivosFaces[(int)j].Face != null)
                        {
                            // Each face's Features are read as a 1x128 row vector, and the
                            // Euclidean length of the difference is the distance between two
                            // faces.
                            Matrix<float> descritorI = new Matrix<float>(this.ArquivosFaces[(int)i].Face.Features, 1, 128);
                            Matrix<float> descritorJ = new Matrix<float>(this.ArquivosFaces[(int)j].Face.Features, 1, 128);

                            float diff = Dlib.Length(descritorI - descritorJ);
                            // Only distances strictly under 0.5 become graph edges. Clustering
                            // follows edges across faces, so A-B at 0.3 and B-C at 0.4 can put A
                            // and C in one cluster even when A-C is 0.6.
                            if (diff < 0.5)
                            {
                                pares.Add(new SamplePair(i, j));
                            }
                        }
                    }
                }
            }

            //vetor que calcula os agrupamentos
            Dlib.ChineseWhispers(pares, 100, out uint numeroDeGrupos, out uint[] itensGrupo);
            // The clustering ran 100 iterations over the edges and returned one label per node
            // index, so itensGrupo[i] is the cluster of ArquivosFaces[i].
            this.ItensGrupo = itensGrupo;

            //faz o agrupamento colocando em uma hashtable
            this.GruposEncontrados = new Hashtable();
            // Inverts the labels into lists; because i rises, each list is in ascending index
            // order.
            for (uint i = 0; i < itensGrupo.Count(); i++)
            {
                if (this.GruposEncontrados.ContainsKey(itensGrupo[i]))
                {
                    ((List<uint>)this.GruposEncontrados[itensGrupo[i]]).Add(i);
                }
                else
                {
                    this.GruposEncontrados[itensGrupo[i]] = new List<uint>() { i };
                }
            }

            // The header count includes single-face clusters, which the list below does not show.
            this.txtHeaderClusters.Text = Lang.Label("Clusters") + " (" + this.GruposEncontrados.Count + ")";

            //Popula a lista com as imagens de cada grupo   
            this.lvFaces.Items.Clear();
            // Largest clusters come first.
            foreach (List<uint> grupo in this.GruposEncontrados.Values.OfType<List<uint>>().OrderByDescending(gru => gru.Count))
            {
                // Single-face clusters are skipped, so faces without a close match are not listed.
                if (grupo.Count != 1)
                {
                    // The lowest index in the cluster supplies the thumbnail, decoded at 100 by
                    // 100.
                    uint h = grupo.First();
                    this.lvFaces.Items.Add(this.CriarVisualizacaoImagem(ImagemHelper.ByteArrayToBitmapImage(this.ArquivosFaces[(int)h].Face.ImagemFace, 100, 100),
                                                                        grupo,
                                                                        this.ArquivosFaces[(int)h].Arquivo.FullName,
                                                                        Brushes.Transparent));
                }
            }
        }

        /// <summary>
        /// Builds one thumbnail tile: a bordered vertical panel holding the image, plus a count
        /// label only when a group is given. The panel's Tag holds the group, which
        /// lvFaces_SelectionChanged casts back. The image's Tag holds the file path read by the
        /// click handler. Both cluster tiles and member tiles get the click handler.
        /// </summary>
        private Border CriarVisualizacaoImagem(BitmapImage imagem, List<uint> grupo, string pathImagem, Brush corBorda)
        {
            Border b = new Border()
            {
                BorderThickness = new Thickness(2),
                BorderBrush = corBorda,
                Margin = new Thickness(5)
            };

            StackPanel spImagem = new StackPanel();
            spImagem.Orientation = Orientation.Vertical;
            spImagem.Tag = grupo;
            spImagem.Margin = new Thickness(5);
            spImagem.MouseLeftButtonUp += new MouseButtonEventHandler(this.SpImagem_MouseLeftButtonUp);

            Image img = new Image();
            img.Source = imagem;
            img.Height = 100;
            img.Width = 100;
            img.Tag = pathImagem;
            spImagem.Children.Add(img);

            // Member tiles pass null and so show no count; cluster tiles show the size, using the
            // singular label only for a count of one.
            if (grupo != null)
            {
                TextBlock txtQtd = new TextBlock
                {
                    Text = grupo.Count + " " + (grupo.Count == 1 ? Lang.Label("item_min") : Lang.Label("itens_min")),
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                spImagem.Children.Add(txtQtd);
            }

            b.Child = spImagem;

            return b;
        }

        private Brush GetCorDispositivo(string pathArquivo)
        {
            // The first device whose CaminhoBase prefixes the path wins, so when base paths nest
            // the list order decides the colour; no match gives a transparent border.
            Dispositivo dispositivo = Dispositivos.FirstOrDefault(dis => pathArquivo.StartsWith(dis.CaminhoBase));
            if (dispositivo == null)
                return Brushes.Transparent;
            else
                return dispositivo.Cor;
        }

        #endregion

        #region Eventos

        private void lvFaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (this.lvFaces == null)
                    return;

                if (this.lvFaces.SelectedItem == null)
                    return;

                this.wpFacesDoCluster.Children.Clear();
                // Assumes the selected item is a Border built by CriarVisualizacaoImagem with a
                // cluster list in its panel's Tag; any other item throws, and the error is shown
                // by the catch below.
                List<uint> identificadores = (List<uint>)((StackPanel)((Border)((ListView)sender).SelectedItem).Child).Tag;
                foreach (uint identificador in identificadores)
                {
                    // Member tiles get the border colour of the device whose base path holds their
                    // file.
                    this.wpFacesDoCluster.Children.Add(
                        this.CriarVisualizacaoImagem(ImagemHelper.ByteArrayToBitmapImage(this.ArquivosFaces[(int)identificador].Face.ImagemFace, 100, 100),
                                                    null,
                                                    this.ArquivosFaces[(int)identificador].Arquivo.FullName,
                                                    this.GetCorDispositivo(this.ArquivosFaces[(int)identificador].Arquivo.FullName)));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Reads the clicked tile's file path from the Image Tag and stops on a missing image or
        /// empty path. Otherwise it reveals the file controls and loads the full image.
        /// </summary>
        private void SpImagem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Image imagem = ((StackPanel)sender).Children.OfType<Image>().FirstOrDefault();
                if (imagem == null)
                    return;

                if (imagem.Tag == null)
                    return;
                string pathImagem = imagem.Tag.ToString();

                if (string.IsNullOrEmpty(pathImagem))
                    return;

                //tefinir controles de navegação
                this.txtArquivo.Visibility = Visibility.Visible;
                this.btnAbrir.Visibility = Visibility.Visible;
                // txtNomeArquivo.Text is the state btnAbrir_Click reads back to open the file.
                this.txtNomeArquivo.Text = pathImagem;

                //exibe imagem
                BitmapImage bitmap = ImagemHelper.imagemBitmapDeUriString(pathImagem);
                this.imgFotoOriginal.Source = bitmap;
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
                if (string.IsNullOrEmpty(this.txtNomeArquivo.Text))
                    return;
                // Opens whatever path the last clicked tile wrote into txtNomeArquivo.
                ArquivoHelper.AbrirArquivosExternamente(this.txtNomeArquivo.Text, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Explorador_de_Celulares"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        #endregion

        private void ChromelessWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // The header is built from the window's colour and the resource keys set in the
            // constructor. Its ribbon and tabs are then hidden, leaving the icon and background
            // strip.
            UCRibbonAreaAbas ribbon = new UCRibbonAreaAbas(this.abas)
            {
                CorJanela = this.CorJanela,
                ImagemIcone = Application.Current.Resources[this.IconeJanela] as ImageSource,
                ImagemBackground = Application.Current.Resources[this.Topo] as ImageSource
            };
            this.borderTopo.Child = ribbon;
            ribbon.gridRibbon.Visibility = Visibility.Collapsed;

            ribbon.gridAbas.Visibility = Visibility.Collapsed;
            ribbon.gridIcone.Height = 40;
            ribbon.ImgBackground.Width = 400;
        }

        private void ChromelessWindow_Closing(object sender, CancelEventArgs e)
        {
            // Dispose runs from Closing, dropping the face lists and groups, and a full garbage
            // collection is then forced.
            this.Dispose();
            GC.Collect();
        }

        /// <summary>
        /// Clears and nulls the lists and hashtable filled by the constructor and BuscarClusters;
        /// the window's handlers read them, so nothing should use the window afterwards.
        /// </summary>
        public void Dispose()
        {
            this.ArquivosFaces.Clear();
            this.ArquivosFaces = null;
            this.FacesDosArquivos.Clear();
            this.FacesDosArquivos = null;
            this.Dispositivos.Clear();
            this.Dispositivos = null;
            this.GruposEncontrados.Clear();
            this.GruposEncontrados = null;
        }
    }
}
