/*
 * Groups faces gathered from several sources into clusters of similar faces and shows them in a
 * WPF control. ExecutarClusterizacaoDeFaces clears the earlier results, fills FotoFaces from the
 * given items and links every pair of faces whose 128-value descriptors lie closer than 0.5. It
 * then runs Chinese whispers over those links, buckets face indices by label in GruposEncontrados
 * and publishes groups of two or more faces to GruposCluster, largest first. Selecting a group
 * lists its faces in FacesDoGrupo, and selecting a face shows its source file. Groups hold
 * positions in FotoFaces, so that list must not change between clustering and selection.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using _solrezo.UTILS;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public partial class UCClusterDeFaces : UserControl
    {
        /// <summary>
        /// The default collection in the metadata would be one instance shared by every control, so
        /// the constructor gives each control its own collection.
        /// </summary>
        public static readonly DependencyProperty FacesDoGrupoProperty = DependencyProperty.Register("FacesDoGrupo", typeof(ObservableCollection<ItemCluster>), typeof(UCClusterDeFaces), new PropertyMetadata(new ObservableCollection<ItemCluster>()));
        public ObservableCollection<ItemCluster> FacesDoGrupo
        {
            get { return (ObservableCollection<ItemCluster>)GetValue(FacesDoGrupoProperty); }
            set { SetValue(FacesDoGrupoProperty, value); }
        }

        public static readonly DependencyProperty GruposClusterProperty = DependencyProperty.Register("GruposCluster", typeof(ObservableCollection<GrupoCluster>), typeof(UCClusterDeFaces), new PropertyMetadata(new ObservableCollection<GrupoCluster>()));
        public ObservableCollection<GrupoCluster> GruposCluster
        {
            get { return (ObservableCollection<GrupoCluster>)GetValue(GruposClusterProperty); }
            set { SetValue(GruposClusterProperty, value); }
        }

        private List<FotoFaceOrigem> FotoFaces { get; set; } = new List<FotoFaceOrigem>();
        /// <summary>
        /// Keys are cluster labels (uint) and values are List&lt;uint&gt; of indices into
        /// FotoFaces.
        /// </summary>
        private Hashtable GruposEncontrados { get; set; } = new Hashtable();

        /// <summary>
        /// One label per position in FotoFaces, kept from the latest clustering run.
        /// </summary>
        private uint[] ItensGrupo { get; set; }

        public UCClusterDeFaces()
        {
            FacesDoGrupo = new ObservableCollection<ItemCluster>();
            GruposCluster = new ObservableCollection<GrupoCluster>();
            InitializeComponent();
        }

        /// <summary>
        /// GruposCluster is an ObservableCollection that this class otherwise only changes through
        /// the dispatcher, so this method is called the same way.
        /// </summary>
        internal void LimparClusters()
        {
            FotoFaces.Clear();
            GruposEncontrados.Clear();
            GruposCluster.Clear();
        }

        /// <summary>
        /// UI collections are changed only through Application.Current.Dispatcher.Invoke, while
        /// descriptor comparison and clustering run on the calling thread.
        /// </summary>
        internal void ExecutarClusterizacaoDeFaces(List<ItemFotoFace> itensParaConsulta)
        {
            //limpar todos os dados anteriores
            Application.Current.Dispatcher.Invoke(new Action(() => { LimparClusters(); }));

            //popular a lista de fotofaces a partir de uma lista de ItensFotoFace
            ReconhecimentoFacialHelper.PreencherListaDeFotoFacesComOrigem(FotoFaces, itensParaConsulta);

            //lista de pares de fotofaces que tem distancia euclidiana < que 0.5
            var grafoDeSimilaridade = new List<DlibDotNet.SamplePair>();
            // Starting j at i + 1 compares each unordered pair once and never a face with itself,
            // so 4 faces give 6 comparisons: (0,1), (0,2), (0,3), (1,2), (1,3), (2,3).
            for (uint i = 0; i < FotoFaces.Count; ++i)
            {
                for (uint j = i + 1; j < FotoFaces.Count; ++j)
                {
                    // Features is read as a 1x128 row vector, so every descriptor must hold 128
                    // floats.
                    var descritorI = new DlibDotNet.Matrix<float>(FotoFaces[(int)i].FotoFace.Features, 1, 128);
                    var descritorJ = new DlibDotNet.Matrix<float>(FotoFaces[(int)j].FotoFace.Features, 1, 128);
                    // Dlib.Length of the difference is the Euclidean distance between the two
                    // descriptors, and only pairs under 0.5 become edges of the graph.
                    if (DlibDotNet.Dlib.Length(descritorI - descritorJ) < 0.5)
                    {
                        grafoDeSimilaridade.Add(new DlibDotNet.SamplePair(i, j));
                    }
                }
            }

            // num_clusters contém o número total de grupos no resultado.
            // labels contém o cluster a que cada item pertence 
            DlibDotNet.Dlib.ChineseWhispers(grafoDeSimilaridade, 100u, out _, out var labels);
            // labels[k] is the cluster assigned to FotoFaces[k]; the cluster count output is
            // discarded because the buckets below recover it.
            ItensGrupo = labels;

            //armazenar a distribuição dos itens nos grupos encontrados, passando o groupo e os quais itens estão dentro deste grupo
            for (uint i = 0; i < labels.Count(); i++)
            {
                // Builds label -> indices; labels [0,1,0,2] give {0:[0,2], 1:[1], 2:[3]}.
                if (GruposEncontrados.ContainsKey(labels[i]))
                {
                    ((List<uint>)GruposEncontrados[labels[i]]).Add(i);
                }
                else
                {
                    var grupo = new List<uint>() { i };
                    GruposEncontrados[labels[i]] = grupo;
                }
            }

            //Ordenar por número maior de semelhança, removendo os resultados com apenas uma face de resultado
            foreach (List<uint> grupo in GruposEncontrados.Values.OfType<List<uint>>().OrderByDescending(gru => gru.Count))
            {
                // Single-face groups are dropped, so in the example only [0,2] reaches the list.
                if (grupo.Count != 1)
                {
                    // Indices were added in ascending order, so the lowest index in the group
                    // supplies the face image shown for it.
                    var faceid = grupo.First();
                    FotoFace fotoFacePosicao = FotoFaces[(int)faceid].FotoFace;
                    //guarda a imagempara mosrar na lista de posições

                    //executa na thread de UI
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        GruposCluster.Add(new GrupoCluster(fotoFacePosicao.ImagemFace, grupo));
                    }));
                }
            }
        }


        private void btnAbrir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty path means no face has been selected yet, so the click does nothing.
                if (String.IsNullOrEmpty(txtNomeArquivo.Text))
                {
                    return;
                }
                ArquivoHelper.AbrirArquivosExternamente(txtNomeArquivo.Text, false);
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lbFaces_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectionChanged also fires when the selection is cleared, leaving SelectedItem
                // null.
                if (lbFaces.SelectedItem == null) return;

                //obter o grupo selecionado
                var grupoCluster = lbFaces.SelectedItem as GrupoCluster;

                //fportanto nele, listar em lbFacedoGrupo todas as faces desse grupo
                FacesDoGrupo.Clear();

                foreach (var itemGrupo in grupoCluster.Grupo)
                {
                    // Group entries are positions in FotoFaces, so they match only the faces from
                    // the same clustering run.
                    FacesDoGrupo.Add(new ItemCluster(FotoFaces[(int)itemGrupo]));
                }
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }

        private void lbFacesDoCluster_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lbFacesDoCluster.SelectedItem == null) return;

                // The full path of the file the face was cut from serves both the path text box
                // and the loading of the original image.
                var nomeArquivo = ((ItemCluster)lbFacesDoCluster.SelectedItem).FotoFaceOrigem.FotoFace.CaminhoCompletoArquivo;
                //mostrar o título do arquivo e o botão abrir
                txtArquivo.Visibility = Visibility.Visible;
                // The title and the open button become visible only once a face has been chosen.
                btnAbrir.Visibility = Visibility.Visible;

                //mostrar o path do arquivo
                txtNomeArquivo.Text = nomeArquivo;
                //mostrar a imagem de onde foi retirada a face
                var imagemOrigem = ImagemHelper.imagemBitmapDeUriString(nomeArquivo);
                imgFotoOriginal.Source = imagemOrigem;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, Lang.Label("Reconhecimento_Facial"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
            }
        }
    }

    public class GrupoCluster
    {
        //primeira imagem que aparece na lista
        public byte[] ByteImagemFace { get; set; }
        /// <summary>
        /// The bytes are decoded into a 100x100 image on every read of this property.
        /// </summary>
        public ImageSource ImagemFace => ImagemHelper.ByteArrayToBitmapImage(ByteImagemFace, 100, 100);
        //itens do grupo
        public List<uint> Grupo { get; set; }
        //Label que mostra quantos itens tem no grupo
        public string Label => Lang.Label("P0_itens", Grupo.Count);

        /// <summary>
        /// Stores the representative face bytes and the list of FotoFaces indices that make up the
        /// group.
        /// </summary>
        public GrupoCluster(byte[] imagemFace, List<uint> grupo)
        {
            this.ByteImagemFace = imagemFace;
            this.Grupo = grupo;
        }
    }

    public class ItemCluster
    {
        public FotoFaceOrigem FotoFaceOrigem { get; set; }

        public ItemCluster(FotoFaceOrigem fotoFaceOrigem)
        {
            this.FotoFaceOrigem = fotoFaceOrigem;
        }
        /// <summary>
        /// The color comes from the face's data source, so faces from different sources can be told
        /// apart within one group.
        /// </summary>
        public SolidColorBrush Cor =>  this.FotoFaceOrigem.Cor;
        //primeira imagem que aparece na lista
        public byte[] ByteImagemFace => this.FotoFaceOrigem.FotoFace.ImagemFace;
        public ImageSource ImagemFace => ImagemHelper.ByteArrayToBitmapImage(ByteImagemFace, 100, 100);
    }

    public class FotoFaceOrigem
    {
        public FotoFace FotoFace { get; set; }
        public Caseboard.Entities.FonteDeDadosFaces FonteFace { get; set; }

        public FotoFaceOrigem(FotoFace fotoFace, Caseboard.Entities.FonteDeDadosFaces fonte)
        {
            FotoFace = fotoFace;
            FonteFace = fonte;
        }
        /// <summary>
        /// Computed on every read from FonteFace, so changing FonteFace changes the color.
        /// </summary>
        public SolidColorBrush Cor => GetCorFonteDeDados();

        private SolidColorBrush GetCorFonteDeDados()
        {
            switch (this.FonteFace)
            {
                // BancoDeDados and Pasta take brushes from application resources; with the as
                // cast, a missing resource or one of another type gives null.
                case Caseboard.Entities.FonteDeDadosFaces.BancoDeDados:
                    //cor azul padrão caseboard
                    return (Application.Current.Resources["AzulEscuroCaseboard"]) as SolidColorBrush;
                case Caseboard.Entities.FonteDeDadosFaces.Pesquisa:
                    // Pesquisa uses a fixed color literal instead of a resource.
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE4B31E");
                case Caseboard.Entities.FonteDeDadosFaces.Pasta:
                    return (Application.Current.Resources["AzulClaroCaseboard"]) as SolidColorBrush;
                // Any other source is drawn in black.
                default:
                    return Brushes.Black;
            }
        }
    }
}
