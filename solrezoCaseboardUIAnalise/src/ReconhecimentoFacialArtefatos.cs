/*
 * View-model artefacts for a WPF facial recognition workflow. They cover face wrappers, face
 * sources (intelligence bases, folders, videos), per-file face lists with selection counts, and
 * option rows that map an enum to a localized label and an application resource icon. Most classes
 * derive from ObjetoSelecao and call NotifyPropertyChanged for derived properties such as
 * ValorFormatado, SelecaoFormatada and ContagemFormatada, because those getters have no setter to
 * raise changes themselves. Faces of an intelligence base are rebuilt on every read by scanning
 * the FotoIdentificacao attributes of its entities and links. Folder items list supported image
 * files when built and keep one processing entry per distinct path.
 */
using _solrezo.Languages;
using _solrezo.UTILS;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;

//Artefatos de Caseboard para processamento de faces.
namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Pairs one file with the faces processed from it. TotalFaces and FullName are read live from
    /// the list and FileInfo and raise no change notification.
    /// </summary>
    public class ArquivoProcessamentoDeFace
    {
        public List<Caseboard.Entities.FotoFace> FacesProcessadas { get; set; } = new();

        /// <summary>
        /// PastaFaces compares FullName against the path to decide whether a file already has an
        /// entry.
        /// </summary>
        public ArquivoProcessamentoDeFace(string arquivo) => FileInfo = new(arquivo); 
        public FileInfo FileInfo { get; set; }
        public int TotalFaces => FacesProcessadas.Count;
        public string FullName => FileInfo.FullName;
    }

    //Artefato para pesquisa visual 
    public class FotoFacePesquisa : ObjetoSelecao
    {
        private double _sliderValue;

        /// <summary>
        /// percutalCorte becomes the initial SliderValue, so the default makes ValorFormatado read
        /// "60%". ImagemFace is decoded once here at 100x100, so assigning a new Face later does
        /// not refresh the picture.
        /// </summary>
        public FotoFacePesquisa(Caseboard.Entities.FotoFace fotoFace, double percentualCorte = 60, bool selecionar = true)
        {
            Face = fotoFace;
            SliderValue = percentualCorte;
            Selecionado = selecionar;
            this.ImagemFace = ImagemHelper.ByteArrayToBitmapImage(Face.ImagemFace, 100, 100);
        }

        public Caseboard.Entities.FotoFace Face { get; set; }
        /// <summary>
        /// Math.Round with zero digits uses the default to-even midpoint rule: 62.5 shows as "62%"
        /// and 63.5 as "64%".
        /// </summary>
        public string ValorFormatado => $"{System.Math.Round(SliderValue, 0)}%";
        public double SliderValue
        {
            get => _sliderValue;
            // Both names are raised because ValorFormatado is derived from this value and has no
            // notification of its own.
            set
            {
                _sliderValue = value;
                NotifyPropertyChanged("SliderValue");
                NotifyPropertyChanged("ValorFormatado");
            }
        }
        public System.Windows.Media.ImageSource ImagemFace { get; set; }
    }

    //Itens= Base de inteligencia, pasta ou video, com faces selecionadas (para os casos de video apenas)
    public class ItemFotoFace : ObjetoSelecao
    {
        /// <summary>
        /// Virtual so ItemBaseDeInteligenca can replace the stored list with one computed from its
        /// entities and links.
        /// </summary>
        public virtual List<Caseboard.Entities.FotoFace> ListaFaces { get; set; } = new();

        /// <summary>
        /// Used by the intelligence-base subclasses, which fill Nome and their data themselves.
        /// </summary>
        public ItemFotoFace()
        {
        }

        public ItemFotoFace(string caminhoArquivo)
        {
            Nome = caminhoArquivo;
        }

        public ItemFotoFace(string caminhoPasta, Caseboard.Entities.FonteDeDadosFaces tipo)
        {
            Nome = caminhoPasta;
            Tipo = tipo;
        }

        public string Nome { get; set; }
        /// <summary>
        /// Virtual so subclasses can pin the source type to a fixed value.
        /// </summary>
        public virtual Caseboard.Entities.FonteDeDadosFaces Tipo { get; set; }
        /// <summary>
        /// Reads ListaFaces, so for ItemBaseDeInteligenca every read of this count runs a full
        /// attribute scan.
        /// </summary>
        public int FacesEncontradas => ListaFaces.Count;
    }

    /// <summary>
    /// A video source. Its ListaFaces holds only the faces the user has ticked, not every face
    /// found in the video.
    /// </summary>
    public class ItemFotoFaceVideo : ItemFotoFace
    {
        public List<FotoFaceVideo> FacesVideoEncontradas { get; set; } = new List<FotoFaceVideo>();

        public ItemFotoFaceVideo(string caminhoArquivo) : base(caminhoArquivo)
        {
            
        }

        /// <summary>
        /// The getter always returns Video, whichever constructor was used.
        /// </summary>
        public override Caseboard.Entities.FonteDeDadosFaces Tipo => Caseboard.Entities.FonteDeDadosFaces.Video;
        /// <summary>
        /// A new FileInfo is built from Nome on every read.
        /// </summary>
        public System.IO.FileInfo FileInfo => new(Nome);


        /// <summary>
        /// Each read calls ImagemHelper again with a fresh FileInfo. The image is not cached in
        /// this class.
        /// </summary>
        public System.Windows.Media.ImageSource ThumbVideo 
                => ImagemHelper.imagemBitmapDeUriString(ImagemHelper.CriarThumbTemporariaVideo(FileInfo));

        /// <summary>
        /// Passes the count as text into the localized template, for example "3" when three faces
        /// are selected.
        /// </summary>
        public string ContagemFormatada => Lang.Label("P0_faces", FacesEncontradas.ToString());

        /// <summary>
        /// A true flag appends the face and a false flag removes the first equal entry, doing
        /// nothing if it is absent. Adding the same face twice keeps two entries. Both derived
        /// counts are raised because each one depends on ListaFaces.
        /// </summary>
        public void Add(Caseboard.Entities.FotoFace fotoFace, bool selecionado)
        {
            if (selecionado)
                ListaFaces.Add(fotoFace);
            else
                ListaFaces.Remove(fotoFace);

            NotifyPropertyChanged("FacesEncontradas");
            NotifyPropertyChanged("ContagemFormatada");
        }
    }

    /// <summary>
    /// An intelligence-base source. Its faces are derived from the Entidades and Ligacoes lists,
    /// not stored separately.
    /// </summary>
    public class ItemBaseDeInteligenca : ItemFotoFace
    {
        public override Caseboard.Entities.FonteDeDadosFaces Tipo => Caseboard.Entities.FonteDeDadosFaces.BancoDeDados;

        public string DataCriacao { get; set; }
        public string DataAlteracao { get; set; }
        public string Publico { get; set; }
        public string Editavel { get; set; }

        public List<Caseboard.Entities.Entidade> Entidades { get; set; } = new();            
        public List<Caseboard.Entities.Ligacao> Ligacoes { get; set; } = new();

        /// <summary>
        /// Every read returns a newly built list, so items added to the returned list are not kept.
        /// Entidades and Ligacoes must already be filled before this is read.
        /// </summary>
        public override List<Caseboard.Entities.FotoFace> ListaFaces => GetListaDeFacesDoItem();
        /// <summary>
        /// Scans entities first and links second. For each object it takes the JSON attributes,
        /// picks the model attributes of type FotoIdentificacao, and skips those with no key under
        /// AtributosEspecificos. It then asks AtributoHelper for the value and keeps only results
        /// that are FotoFace. The order of the returned list follows the entity and link order.
        /// </summary>
        internal List<Caseboard.Entities.FotoFace> GetListaDeFacesDoItem()
        {
            List<Caseboard.Entities.FotoFace> faces = new ();                
            // One parameter object is reused for the whole scan. Only AtributoModelo changes, and
            // it is reassigned before each lookup.
            Caseboard.Entities.AtributoHelperGetParametros parametro = new Caseboard.Entities.AtributoHelperGetParametros() 
                { AplicarMascara = false , RetornarComoString = false};

            //Percorre os atributos de face das entidades
            foreach (var entidade in Entidades)
            {
                JObject atributosEntidade = entidade.GetJAtributos();
                JObject especificosEntidade = atributosEntidade["AtributosEspecificos"] as JObject;

                var modelosDeFace = entidade.EntidadeModelo.Atributos
                    .Where(atr => atr.Tipo == Caseboard.Entities.TipoDeDado.FotoIdentificacao);

                foreach (var modelo in modelosDeFace)
                {
                    parametro.AtributoModelo = modelo;
                    // The JObject string indexer returns null for a missing key, so face
                    // attributes with no stored value are skipped rather than looked up.
                    if (especificosEntidade[modelo.Nome] == null)
                        continue;

                    if (Caseboard.Entities.AtributoHelper.GetValorAtributo(atributosEntidade, parametro) is Caseboard.Entities.FotoFace face)
                    {
                        // Stamps the owning entity's database id on the face so a match can be
                        // traced back to the object it came from.
                        face.ObjetoID = entidade.IdBanco;
                        faces.Add(face);
                    }
                }
            }

            //Percorre os atributos de face das ligações
            foreach (var ligacao in Ligacoes)
            {
                JObject atributosLigacao = ligacao.GetJAtributos();
                JObject especificosLigacao = atributosLigacao["AtributosEspecificos"] as JObject;

                var modelosDeFace = ligacao.LigacaoModelo.Atributos
                    .Where(atr => atr.Tipo == Caseboard.Entities.TipoDeDado.FotoIdentificacao);

                foreach (var modelo in modelosDeFace)
                {
                    parametro.AtributoModelo = modelo;
                    if (especificosLigacao[modelo.Nome] == null)
                        continue;

                    if (Caseboard.Entities.AtributoHelper.GetValorAtributo(atributosLigacao, parametro) is Caseboard.Entities.FotoFace face)
                    {
                        // Same stamping as for entities, but with the link's database id.
                        face.ObjetoID = ligacao.IdBanco;
                        faces.Add(face);
                    }
                }
            }

            return faces;
        }
    }

    /// <summary>
    /// An intelligence-base item built from a Conjunto. It copies the set's metadata, entities and
    /// links into this item.
    /// </summary>
    public class ItemConjunto : ItemBaseDeInteligenca
    {
        public ItemConjunto(Caseboard.Entities.Conjunto conjunto)
        {
            Conjunto = conjunto;
            // Conjunto must be assigned before this call, because the copy reads from it.
            GetDadosDoConjunto();
        }

        private void GetDadosDoConjunto()
        {
            Nome = Conjunto.Nome;
            Publico = Conjunto._publico;
            Editavel = Conjunto._editavel;
            DataCriacao = Conjunto._dataCriacao;
            DataAlteracao = Conjunto._dataAlteracao;

            // AddRange copies the element references at this moment. Entities or links added to
            // the Conjunto afterwards do not appear in this item.
            Entidades.AddRange(Conjunto.Entidades);
            Ligacoes.AddRange(Conjunto.Ligacoes);
            // The returned list is not stored. ListaFaces recomputes it from the lists just filled
            // whenever it is read.
            GetListaDeFacesDoItem();
        }

        public Caseboard.Entities.Conjunto Conjunto { get; set; }
    }

    /// <summary>
    /// Copies only metadata from the ArquivoCaseboard. Entidades and Ligacoes start empty, so
    /// ListaFaces yields no faces until something adds to them.
    /// </summary>
    public class ItemPesquisa : ItemBaseDeInteligenca
    {
        public ItemPesquisa(Caseboard.Entities.ArquivoCaseboard pesquisa)
        {
            Pesquisa = pesquisa;
            GetDadosDoConjunto();
        }

        private void GetDadosDoConjunto()
        {
            Nome = Pesquisa.NomeArquivo;
            Publico = Pesquisa._publico;
            Editavel = Pesquisa._editavel;
            DataCriacao = Pesquisa._dataCriacao;
            // DataAlteracao takes the file's last-modification field.
            DataAlteracao = Pesquisa._dataUltimaAlteracao;
        }

        public Caseboard.Entities.ArquivoCaseboard Pesquisa { get; set; }
    }

    //Artefatos de Etapas de Reconhecimento Facial
    public class EtapaReconhecimentoFacial : ObjetoSelecao
    {
        /// <summary>
        /// Item and Icone are computed from Tipo on each read. Changing Tipo raises no notification
        /// from this class.
        /// </summary>
        public string Item => GetStringEtapa();
        public TipoEtapa Tipo { get; set; }
        /// <summary>
        /// The key comes from GetStrintIcone. The `as` cast yields null when the resource is not an
        /// ImageSource, and unmatched Tipo values look up the empty key.
        /// </summary>
        public System.Windows.Media.ImageSource Icone => 
            System.Windows.Application.Current.Resources[GetStrintIcone()] as System.Windows.Media.ImageSource;
        
        private string GetStrintIcone()
        {
            switch (Tipo)
            {
                case TipoEtapa.Acoes:
                    return "ReconhecimentoFacial_Cor";
                case TipoEtapa.Origem:
                    return "Fotos_Line";
                case TipoEtapa.FonteDeDados:
                    return "RecFacPesquisaBancoTemporario";
                case TipoEtapa.Resultado:
                    return "ListaAzul";
                default:
                    return "";
            }
        }
        /// <summary>
        /// Unmatched step types fall back to the generic "Etapas" label instead of an empty string.
        /// </summary>
        private string GetStringEtapa()
        {
            switch (Tipo)
            {
                case TipoEtapa.Acoes:
                    return Lang.Label("Selecionar_Acao");
                case TipoEtapa.Origem:
                    return Lang.Label("Carregar_Faces");
                case TipoEtapa.FonteDeDados:
                    return Lang.Label("Indicar_Fonte_de_Dados");
                case TipoEtapa.Resultado:
                    return Lang.Label("Executar_Acao");
                default:
                    return Lang.Label("Etapas");
            }
        }
    }

    public class FuncaoReconhecimentoFacial : ObjetoSelecao
    {
        /// <summary>
        /// Same enum-to-label and enum-to-icon pattern as the step rows, here for the chosen
        /// action. Nenhum has its own label and icon, and only values outside the four cases map to
        /// "".
        /// </summary>
        public string Item => GetStringItem();
        public FuncaoFaces Tipo { get; set; }            
        public System.Windows.Media.ImageSource Icone => 
            System.Windows.Application.Current.Resources[GetStringIcone()] as System.Windows.Media.ImageSource;
        
        private string GetStringItem()
        {
            switch (Tipo)
            {
                case FuncaoFaces.Nenhum:
                    return Lang.Label("Nenhuma_acao_selecionada");
                case FuncaoFaces.Pesquisar:
                    return Lang.Label("Pesquisar");
                case FuncaoFaces.Cluster:
                    return Lang.Label("Agrupar_Semelhantes_Cluster");
                case FuncaoFaces.AnaliseDeVinculos:
                    return Lang.Label("Criar_Diagrama_de_Vinculos");
                default:
                    return "";
            }
        }
        private string GetStringIcone()
        {
            switch (Tipo)
            {
                case FuncaoFaces.Nenhum:
                    return "ReconhecimentoFacial_Hover";
                case FuncaoFaces.Pesquisar:
                    return "EXC_Pesquisar_Face";
                case FuncaoFaces.Cluster:
                    return "RecFacPesquisarEmCluster";
                case FuncaoFaces.AnaliseDeVinculos:
                    return "AnaliseDeVinculos_Cor";
                default:
                    return "";
            }
        }
    }

    public class FuncaoArquivosFaces : ObjetoSelecao
    {
        /// <summary>
        /// Row for picking which kind of file to load faces from, either images or videos.
        /// </summary>
        public string Item => GetStringItem();
        public TipoArquivoFaces Tipo { get; set; }
        public System.Windows.Media.ImageSource Icone => 
            System.Windows.Application.Current.Resources[GetStringIcone()] as System.Windows.Media.ImageSource;

        private string GetStringItem()
        {
            switch (Tipo)
            {
                case TipoArquivoFaces.Imagem:
                    return Lang.Label("Imagens");
                case TipoArquivoFaces.Video:
                    return Lang.Label("Videos");
                default:
                    return "";
            }
        }
        private string GetStringIcone()
        {
            switch (Tipo)
            {
                case TipoArquivoFaces.Imagem:
                    return "RecFacCarregarImagem";
                case TipoArquivoFaces.Video:
                    return "RecFacCarregarVideo";
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// Tracks one input file with two lists: FacesProcessadas holds every face found and Selecao
    /// holds those chosen. FacesSelecionadas is a stored count that callers keep equal to
    /// Selecao.Count. With 2 chosen out of 5, SelecaoFormatada reads "2/5".
    /// </summary>
    public class ArquivoReconhecimentoFacial : ObjetoSelecao
    {
        public List<Caseboard.Entities.FotoFace> Selecao { get; set; } = new List<Caseboard.Entities.FotoFace>();
        public List<Caseboard.Entities.FotoFace> FacesProcessadas { get; set; } = new();

        public ArquivoReconhecimentoFacial() { }
        public ArquivoReconhecimentoFacial(string arquivo) => FileInfo = new(arquivo);

        public FileInfo FileInfo { get; set; }
        private int _FacesSelecionadas;
        public int FacesSelecionadas
        {
            get => _FacesSelecionadas;
            // SelecaoFormatada is also raised because it embeds this count.
            set
            {
                _FacesSelecionadas = value;
                NotifyPropertyChanged("FacesSelecionadas");
                NotifyPropertyChanged("SelecaoFormatada");
            }
        }
        public int TotalFaces => FacesProcessadas.Count;
        public string SelecaoFormatada => $"{FacesSelecionadas.ToString()}/{TotalFaces.ToString()}";
        public string FullName
        {
            get => FileInfo.FullName;
        }
        /// <summary>
        /// Appends only to FacesProcessadas, so a new face raises the total but not the selected
        /// count.
        /// </summary>
        public void Add(Caseboard.Entities.FotoFace face)
        {
            FacesProcessadas.Add(face);
            NotifyPropertyChanged("SelecaoFormatada");
            NotifyPropertyChanged("TotalFaces");
        }

        /// <summary>
        /// Selecao and FacesSelecionadas are left as they were, so with three selected the text can
        /// read "3/0" after clearing.
        /// </summary>
        public void LimparFacesProcessadas()
        {
            FacesProcessadas.Clear();
            NotifyPropertyChanged("SelecaoFormatada");
            NotifyPropertyChanged("TotalFaces");
        }

        /// <summary>
        /// Every imported face counts as selected. Importing 4 faces into an empty file gives
        /// "4/4". Setting FacesSelecionadas already raises SelecaoFormatada, so only TotalFaces
        /// needs raising here.
        /// </summary>
        internal void ImportarFacesDoArquivo(List<Caseboard.Entities.FotoFace> fotoFaces)
        {
            FacesProcessadas.AddRange(fotoFaces);
            Selecao.AddRange(fotoFaces);
            FacesSelecionadas = Selecao.Count;
            NotifyPropertyChanged("TotalFaces");
        }
    }

    public class VideoReconhecimentoFacial : ArquivoReconhecimentoFacial
    {
        /// <summary>
        /// FotoFaceVideo entries found in the video, kept apart from the inherited face and
        /// selection lists.
        /// </summary>
        public List<FotoFaceVideo> FacesEncontradas { get; set; } = new List<FotoFaceVideo>();

        /// <summary>
        /// Runs the parameterless base constructor first, then sets FileInfo.
        /// </summary>
        public VideoReconhecimentoFacial(string arquivo) => FileInfo = new(arquivo);            

        public System.Windows.Media.ImageSource ThumbVideo =>
                ImagemHelper.imagemBitmapDeUriString(ImagemHelper.CriarThumbTemporariaVideo(FileInfo));

        /// <summary>
        /// Same add and remove rules as ItemFotoFaceVideo.Add, but applied to Selecao. The count is
        /// recomputed from Selecao.Count, and the two extra notifications repeat what the setter
        /// already raises.
        /// </summary>
        internal void AtualizarSelecaoDeFacesDoVideo(Caseboard.Entities.FotoFace fotoface, bool selecionado)
        {
            if (selecionado)
                Selecao.Add(fotoface);
            else
                Selecao.Remove(fotoface);

            FacesSelecionadas = Selecao.Count;
            NotifyPropertyChanged("FacesSelecionadas");
            NotifyPropertyChanged("SelecaoFormatada");
        }

        /// <summary>
        /// Clears the found video faces and the processed faces but leaves Selecao untouched.
        /// </summary>
        internal void LimparFacesDeVideo()
        {
            FacesEncontradas.Clear();
            this.LimparFacesProcessadas();
        }
    }

    //Artefatos de Fontes de consulta
    //Fonte de consulta de faces interna
    public class OpcaoFonteDeFacesCaseboard : ObjetoSelecao
    {
        /// <summary>
        /// Kept apart from the inherited Selecionado flag, so a row can carry two independent
        /// selection states.
        /// </summary>
        private bool _opcaoSelecionada;

        public string Item => GetStringItem();
        public FonteFacesCaseboard Tipo { get; set; }
        public System.Windows.Media.ImageSource Icone => 
            System.Windows.Application.Current.Resources[GetStringIcone()] as System.Windows.Media.ImageSource;            

        private string GetStringItem()
        {
            switch (Tipo)
            {
                case FonteFacesCaseboard.BaseCompleta:
                    return Lang.Label("Todas_as_Faces");
                case FonteFacesCaseboard.Conjuntos:
                    return Lang.Label("Conjuntos");
                case FonteFacesCaseboard.PesquisaVisual:
                    return Lang.Label("Pesquisa_Visual");
                default:
                    return "";
            }
        }
        private string GetStringIcone()
        {
            switch (Tipo)
            {
                case FonteFacesCaseboard.BaseCompleta:
                    return "Logomarca_Caseboard";
                case FonteFacesCaseboard.Conjuntos:
                    return "Conjuntos_Cor";
                case FonteFacesCaseboard.PesquisaVisual:
                    return "PesquisaVisual_Cor";
                default:
                    return "";
            }
        }
        public bool OpcaoSelecionada
        {
            get => _opcaoSelecionada;
            set
            {
                _opcaoSelecionada = value;
                NotifyPropertyChanged("OpcaoSelecionada");
            }
        }

        /// <summary>
        /// Resets both the inherited flag and this class's own flag, raising a change notification
        /// for OpcaoSelecionada.
        /// </summary>
        internal void RetirarSelecoes()
        {
            this.Selecionado = false;
            this.OpcaoSelecionada = false;
        }
    }
    /// <summary>
    /// This UI row shares its name with the Caseboard.Entities enum, which is why the enum is
    /// always written fully qualified here.
    /// </summary>
    public class FonteDeDadosFaces : ObjetoSelecao
    {
        public string Item => GetStringItem();
        public Caseboard.Entities.FonteDeDadosFaces Tipo { get; set; }
        public System.Windows.Media.ImageSource Icone =>
            System.Windows.Application.Current.Resources[GetStringIcone()] as System.Windows.Media.ImageSource;

        private string GetStringItem()
        {
            switch (Tipo)
            {
                case Caseboard.Entities.FonteDeDadosFaces.BancoDeDados:
                    return Lang.Label("Base_de_Inteligencia");
                case Caseboard.Entities.FonteDeDadosFaces.Pasta:
                    return Lang.Label("Pastas");
                case Caseboard.Entities.FonteDeDadosFaces.Video:
                    return Lang.Label("Video");
                default:
                    return "";
            }
        }
        private string GetStringIcone()
        {
            switch (Tipo)
            {
                case Caseboard.Entities.FonteDeDadosFaces.BancoDeDados:
                    return "BasesIntegradas_Cor";
                case Caseboard.Entities.FonteDeDadosFaces.Pasta:
                    return "Abrir";
                case Caseboard.Entities.FonteDeDadosFaces.Video:
                    return "RecFacCarregarVideo";
                default:
                    return "";
            }
        }
    }

    /// <summary>
    /// A folder source. At construction it lists the supported image files and prepares one
    /// processing entry per file.
    /// </summary>
    public class PastaFaces : ObjetoSelecao
    {
        public List<ArquivoProcessamentoDeFace> ArquivosFaces { get; set; } = new();

        public PastaFaces() { }
        /// <summary>
        /// The search option decides whether only the top folder or every subfolder is searched.
        /// </summary>
        public PastaFaces(string nomeCompletoPasta, SearchOption opcaoDeBusca)
        {
            DirectoryInfo = new DirectoryInfo(nomeCompletoPasta);
            // EnumerateFiles and Where are deferred, so each enumeration of ArquivosDeImagem,
            // ContagemImagens included, reads the disk again. Path.GetExtension keeps the leading
            // dot, for example ".jpg", and that text is matched as-is against the helper's list.
            ArquivosDeImagem = Directory.EnumerateFiles(FullPath, "*.*", opcaoDeBusca)
                                                 .Where(x => ReconhecimentoFacialHelper.GetExtensoesSuportadas().Contains(Path.GetExtension(x)));

            PrepararListaDeArquivosParaProcessamentoDeFaces();
        }

        public DirectoryInfo DirectoryInfo { get; set; }
        public string FullPath => DirectoryInfo.FullName;
        public string NomePasta => DirectoryInfo.Name;
        public IEnumerable<string> ArquivosDeImagem { get; set; }
        public int ContagemImagens => ArquivosDeImagem.Count();

        /// <summary>
        /// Builds one ArquivoProcessamentoDeFace per path and skips any path whose FullName is
        /// already present. DirectoryInfo must be set first, because ArquivosDeImagem is built from
        /// FullPath.
        /// </summary>
        private void PrepararListaDeArquivosParaProcessamentoDeFaces()
        {
            foreach (var arquivo in ArquivosDeImagem)
                if (!ArquivosFaces.Any(arq => arq.FullName == arquivo))
                    ArquivosFaces.Add(new ArquivoProcessamentoDeFace(arquivo));
        }
    }
}
