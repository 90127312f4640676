/*
 * Models for a file-explorer window: workspaces, collections, evidences, annotations and per-file
 * records, plus the per-file processing step. An ArquivoEvidencia is built from a path, then
 * ProcessarArquivo reads the collection's and the evidence's processing flags to fill its hash,
 * metadata, dimensions, GPS coordinates, faces, detected objects and OCR text. Results that
 * several files share are written into objects passed in by the caller: hash groups go to the
 * workspace, metadata to the collection, and error text to the window's LogDeErro. Those shared
 * dictionaries are locked while being written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using MetadataExtractor.Formats.FileSystem;
using System.Threading;
using Syncfusion.Windows.Shared;
using System.Data.SQLite;
using System.Collections;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Net.Mail;
using _solrezo.Languages;
using Syncfusion.Windows.Tools.Controls;
using SharpCompress.Archives;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Interação lógica para ExploradorDeArquivos.xam
    /// </summary>
    public partial class ExploradorDeArquivos : ChromelessWindow
    {
        

    }

    /// <summary>
    /// Modelo para ser utilizado no ComboBox de Marcadores da EA
    /// </summary>
    public class AmbienteExploradorDeArquivos
    {
        /// <summary>
        /// Filled only by the list constructor below; the parameterless constructor leaves it
        /// empty.
        /// </summary>
        public List<Colecao> Colecoes { get; set; } = new List<Colecao>();

        public AmbienteExploradorDeArquivos() { }

        /// <summary>
        /// Copies the given items into Colecoes and derives one path per collection, in the same
        /// order. A null list makes AddRange throw ArgumentNullException.
        /// </summary>
        public AmbienteExploradorDeArquivos(List<Colecao> listaColecao)
        {
            Colecoes.AddRange(listaColecao);
            // Computed once here, so later changes to Colecoes do not update this list.
            CaminhosDasColecoes = Colecoes.Select(x => x.Caminho).ToList();
        }

        public string Caminho { get; set; }
        public string NomeDoAmbiente { get; set; }
        /// <summary>
        /// Starts empty unless the list constructor runs or a caller assigns it.
        /// </summary>
        public List<string> CaminhosDasColecoes { get; set; } = new List<string>();
        public List<PesquisaRegex> Regex { get; set; } = new List<PesquisaRegex>();
        /// <summary>
        /// Marcadores padrões que varrem todos os arquivos de interesse do usuário
        /// </summary>
        public List<MarcadorTag> Marcadores { get; set; } = new List<MarcadorTag>();
        public List<Dicionario_EA> Dicionarios { get; set; } = new List<Dicionario_EA>();
        public List<ArquivoEvidencia> DisponivelParaLigacoes { get; set; } = new List<ArquivoEvidencia>();
        /// <summary>
        /// Maps a file hash to the paths that produced it. ProcessarArquivo appends each hashed
        /// file under a lock, so a key with two or more paths marks duplicate content.
        /// </summary>
        public Dictionary<string, List<String>> ArquivosComMesmoHash { get; set; } = new Dictionary<string, List<string>>();
        /// <summary>
        /// Name of the collection and the files of a workspace saved beside an evidence (Ambiente.json).
        /// </summary>
        public string Colecao { get; set; }
        public List<ArquivoEvidencia> ArquivosInternos { get; set; } = new List<ArquivoEvidencia>();
    }

    /// <summary>
    /// Modelo de objeto que é usado no painel de exploração de arquivos
    /// </summary>
    public class ArquivoEvidencia : ObjetoDeTela
    {

        /// <summary>
        /// Leaves every property at its default, and Arquivo stays null, so the date properties
        /// below would throw until Arquivo is set.
        /// </summary>
        public ArquivoEvidencia() { }

        /// <summary>
        /// Fills the record from the file on disk; guidEvidencia, letra and cor tag the file with
        /// its evidence. Passing arquivoPai marks it as a file taken from inside that parent file.
        /// </summary>
        public ArquivoEvidencia(string caminho, string guidEvidencia, char letra, Brush cor, FileInfo arquivoPai = null)
        {
            Caminho = caminho;
            // Creating the FileInfo does not touch the disk, but reading Length below throws
            // FileNotFoundException when the path does not exist.
            Arquivo = new FileInfo(Caminho);

            // For a path like C:\a\foto.jpg, Nome becomes "foto" and Diretorio "C:\a".
            if (arquivoPai == null)
            {
                Nome = Path.GetFileNameWithoutExtension(Caminho);
                Diretorio = Path.GetDirectoryName(Caminho);
            }
            else
            {
                Nome = Arquivo.Name;
                // For an inner file, Nome keeps its extension and Diretorio is the parent's full
                // path followed by a localized label, not a real folder.
                Diretorio = arquivoPai.FullName + "\\" + Lang.Label("Arquivo_interno");
            }

            if (UltimoAcesso == null)
            {
                // A new object always has UltimoAcesso null, so this sets it on every
                // construction. "G" is the culture's short date plus long time pattern.
                UltimoAcesso = Arquivo.LastAccessTime.ToString("G", CultureInfo.CurrentCulture);
            }
            
            Extensao = Arquivo.Extension;
            Tamanho = Arquivo.Length;
            MimeType = ArquivoHelper.GetMimeFromFile(Caminho);

            Categoria = ForenseHelper.GetCategoriaDoArquivo(Arquivo);

            // The extension is lowercased before the lookup, so ".JPG" and ".jpg" are treated
            // alike.
            if (ForenseHelper.FormatosLegiveis.Contains(Arquivo.Extension.ToLower()))
            {
                Legivel = true;
            }
            
            Evidencia = guidEvidencia;
            Letra = letra;
            Cor = cor;
        }

        public string Nome { get; set; }

        public string Diretorio { get; set; }

        /// <summary>
        /// Shows the marker count in parentheses, e.g. "(3)" when GuidMarcadores holds three items.
        /// </summary>
        public string MarcadorQuantidade
        {
            get { return $"({GuidMarcadores.Count})"; }
        }

        public string Dimensoes { get; set; }

        public string DataCriacao
        {
            get { return Arquivo.CreationTime.ToString("G", CultureInfo.CurrentCulture); }
        }

        public string DataModificacao
        {
            get { return Arquivo.LastWriteTime.ToString("G", CultureInfo.CurrentCulture); }
        }

        public string UltimoAcesso { get; set; }

        public string Caminho { get; set; }

        public string Extensao { get; set; }

        public string Evidencia { get; set; }

        public string MimeType { get; set; }

        public List<string> GuidMarcadores { get; set; } = new List<string>();

        public string Hash { get; set; }

        public string OCR { get; set; }

        public bool FormatoInvalidoOCR { get; set; }

        public bool Legivel { get; set; }

        public string Longitude { get; set; }

        public string Latitude { get; set; }

        public char Letra { get; set; }

        public long Tamanho { get; set; }

        /// <summary>
        /// Recomputed from Tamanho on each read.
        /// </summary>
        public string TamanhoFormatado
        {
            get
            {
                return StringHelper.FormatarTamanhoDoArquivo(Tamanho);
            }
        }

        /// <summary>
        /// Kept in step with GuidMarcadores by AdicionarMarcador and RemoverMarcador, one icon per
        /// marker.
        /// </summary>
        public List<ImageSource> ImagensMarcadores { get; set; } = new List<ImageSource>();

        public Categoria Categoria { get; set; }

        public FileInfo Arquivo { get; set; }

        public Brush Cor { get; set; }

        /// <summary>
        /// Looked up again on every read, by extension.
        /// </summary>
        public ImageSource Icone => ImagemHelper.FindIconForFilename(Extensao, true);

        public Anotacoes Anotacoes { get; set; }

        public string Conteudo { get; set; } = "";

        public JObject MetaDados { get; set; } = new JObject();

        public List<ArquivoFacesEA> ArquivosFaceEA { get; set; } = new List<ArquivoFacesEA>();

        public List<FotoFace> Faces { get; set; } = new List<FotoFace>();

        public List<Alturos.Yolo.Model.YoloItem> IdentificaçãoDeObjetos { get; set; } = new List<Alturos.Yolo.Model.YoloItem>();

        public List<ArquivoEvidencia> ArquivosLigados { get; set; } = new List<ArquivoEvidencia>();

        /// <summary>
        /// Keyed by string, while the workspace's ArquivosInternos is a plain list.
        /// </summary>
        public Dictionary<string, ArquivoEvidencia> ArquivosInternos { get; set; } = new Dictionary<string, ArquivoEvidencia>();

        /// <summary>
        /// Adds both the marker's guid and its icon, then raises change notifications so bound
        /// views refresh the icons and the count.
        /// </summary>
        internal void AdicionarMarcador(MarcadorTag marcador)
        {
            GuidMarcadores.Add(marcador.Guid);
            ImagensMarcadores.Add(marcador.Icone);
            NotifyPropertyChanged("GuidMarcador");
            NotifyPropertyChanged("ImagensMarcadores");
            NotifyPropertyChanged("MarcadorQuantidade");
        }

        /// <summary>
        /// Rebuilds only the icon list from the given tags. GuidMarcadores is not touched and no
        /// change notification is raised.
        /// </summary>
        internal void AtualizarMarcadores(List<MarcadorTag> listaDeTags)
        {
            ImagensMarcadores.Clear();
            foreach (var tag in listaDeTags)
            {
                ImagensMarcadores.Add(tag.Icone);
            }
        }

        /// <summary>
        /// Removes the first matching guid and the first matching icon reference. If the marker is
        /// absent, both Remove calls do nothing.
        /// </summary>
        internal void RemoverMarcador(MarcadorTag marcador)
        {
            GuidMarcadores.Remove(marcador.Guid);
            ImagensMarcadores.Remove(marcador.Icone);
            NotifyPropertyChanged("GuidMarcador");
            NotifyPropertyChanged("MarcadorQuantidade");
        }

        /// <summary>
        /// Runs the enabled steps in a fixed order: hash, metadata, faces, objects, OCR. The
        /// metadata step must come first because later steps read Dimensoes and MetaDados. Each
        /// step catches its own errors and appends the message to LogDeErro, so one failure does
        /// not stop the steps after it. The outer catch covers the rest, for example a null
        /// Parametros.
        /// </summary>
        internal void ProcessarArquivo(Colecao colecao, Evidencia evidencia, AmbienteExploradorDeArquivos ambiente, ExploradorDeArquivos exploradorDeArquivos, CancellationToken? token = null)
        {
            try
            {
                // Hashing and metadata follow the collection's flags. Faces, objects and OCR
                // follow the evidence's flags.
                if (colecao.Parametros.HashesArquivos == true)
                {
                    try
                    {
                        // On failure Hash keeps its previous value, null on a new record, and the
                        // grouping below is skipped.
                        Hash = ForenseHelper.GetHashArquivo(Arquivo.ToString());
                    }
                    catch (Exception ex)
                    {
                        exploradorDeArquivos.LogDeErro += ex.Message + "\n";
                    }

                    // The outer lock makes the ContainsKey check and the following Add one step.
                    // Two files with the same hash can then never both try to create the key. The
                    // inner locks re-enter the same monitor on the same thread and do not block.
                    if (Hash != null)
                    lock (ambiente.ArquivosComMesmoHash)
                    {
                    // The first file with a given hash creates a one-path list. Each later file
                    // with that hash is appended to it.
                    if (ambiente.ArquivosComMesmoHash.ContainsKey(Hash))
                    {
                        lock (ambiente.ArquivosComMesmoHash)
                        {
                            ambiente.ArquivosComMesmoHash[Hash].Add(Caminho);
                        }
                    }
                    else
                    {
                        var caminho = new List<string>() { Caminho };

                        lock (ambiente.ArquivosComMesmoHash)
                        {
                            ambiente.ArquivosComMesmoHash.Add(Hash, caminho);
                        }
                    }
                    }
                }

                // Fills MetaDados, Dimensoes, Latitude and Longitude, and records the metadata in
                // the collection under the file's path.
                if (colecao.Parametros.MetaDados == true)
                {
                    MetaDados = ForenseHelper.GetMetadados(Arquivo);
                    // The JObject indexer returns null for a missing key, so Dimensoes stays unset
                    // unless both keys exist.
                    if (MetaDados["Image Height"] != null && MetaDados["Image Width"] != null)
                    {
                        // Built as height x width with "pixels" removed. For example, "480 pixels"
                        // and "640 pixels" give "480  x 640 ", which NaoThumbBmp parses back into
                        // 480 and 640.
                        Dimensoes = MetaDados["Image Height"].ToString().Replace("pixels", "") + " x " + MetaDados["Image Width"].ToString().Replace("pixels", "");
                    }
                    GetLatitudeLongitude(MetaDados);
                    // The key check runs outside the lock. A duplicate Add still throws, and the
                    // outer catch logs it.
                    if (!colecao.MetadadosDosArquivos.ContainsKey(Caminho))
                    {
                        lock (colecao.MetadadosDosArquivos)
                        {
                            colecao.MetadadosDosArquivos.Add(Caminho, MetaDados);
                        }
                    }
                }

                // Only for files whose category is Imagem. In every other case ArquivosFaceEA is
                // set to null, so readers must handle null as well as an empty list.
                if (evidencia.Parametros.ReconhecimentoFacial == true && Categoria == Categoria.Imagem)
                {
                    try
                    {
                        // A new list replaces the old one, so running this again keeps at most one
                        // entry per file.
                        ArquivosFaceEA = new List<ArquivoFacesEA>();

                        // Any exception here, such as when Dimensoes is null or holds fewer than
                        // two numbers, goes to the catch below and is logged. No faces are then
                        // processed.
                        if (NaoThumbBmp(Dimensoes) == true)
                        {
                            Faces = ForenseHelper.ProcessarFace(Arquivo, exploradorDeArquivos);
                            ArquivoFacesEA arquivoFacesEA = new ArquivoFacesEA();
                            arquivoFacesEA.GuidColecao = colecao.EntidadeColecao.Guid;
                            arquivoFacesEA.Arquivo = Arquivo;
                            arquivoFacesEA.Faces = Faces;
                            // One face flagged InvalidoEAdulterado is enough to mark the whole
                            // file as altered.
                            if ((arquivoFacesEA.Faces != null) && (arquivoFacesEA.Faces.Any(x => x.InvalidoEAdulterado == true)))
                            {
                                arquivoFacesEA.FoiAdulterado = true;
                            }
                            lock (ArquivosFaceEA)
                            {
                                ArquivosFaceEA.Add(arquivoFacesEA);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        exploradorDeArquivos.LogDeErro += ex.Message + "\n";
                    }
                }
                else ArquivosFaceEA = null;

                // Object detection is skipped for images of 80 pixels or less in total, judged by
                // NaoThumbBmp. When skipped, IdentificaçãoDeObjetos is set to null.
                if (evidencia.Parametros.DeteccaoDeObjetos == true && Categoria == Categoria.Imagem)
                {
                    try
                    {
                        if (NaoThumbBmp(Dimensoes) == true)
                        {
                            IdentificaçãoDeObjetos = ForenseHelper.DetectarObjetoNoArquivo(Arquivo, exploradorDeArquivos);
                        }
                        else
                        {
                            IdentificaçãoDeObjetos = null;
                        }
                    }
                    catch (Exception ex)
                    {
                        exploradorDeArquivos.LogDeErro += ex.Message + "\n";
                    }
                }
                else IdentificaçãoDeObjetos = null;

                // The switch compares Extensao exactly, so ".BMP" falls to the default case and is
                // sent to OCR without the checks below.
                if (evidencia.Parametros.OCR == true && Categoria == Categoria.Imagem)
                {
                    try
                    {
                        switch (Extensao)
                        {
                            case ".webp":
                                // A .webp file goes to OCR unless its MimeType, lowercased, equals
                                // ".jfif".
                                if (MimeType.ToLower() != ".jfif")
                                {
                                    OCR = ForenseHelper.ProcessarTextosEmArquivo(Arquivo, exploradorDeArquivos);
                                }
                                break;
                            case ".bmp":
                                // A .bmp file goes to OCR when its MimeType is ".jfif" and it is
                                // larger than the threshold. Otherwise it needs a Compression
                                // entry that does not mention "bit fields", and it must also be
                                // larger than the threshold.
                                if (MimeType.ToLower() == ".jfif" && NaoThumbBmp(Dimensoes) == true)
                                {
                                    OCR = ForenseHelper.ProcessarTextosEmArquivo(Arquivo, exploradorDeArquivos);
                                }
                                else
                                {
                                    if (MetaDados["Compression"] != null
                                    && NaoThumbBmp(Dimensoes) == true && !MetaDados["Compression"].ToString().ToLower().Contains("bit fields"))
                                        OCR = ForenseHelper.ProcessarTextosEmArquivo(Arquivo, exploradorDeArquivos);
                                }
                                break;
                            default:
                                OCR = ForenseHelper.ProcessarTextosEmArquivo(Arquivo, exploradorDeArquivos);
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        exploradorDeArquivos.LogDeErro += ex.Message + "\n";
                    }
                }
            }
            catch (Exception ex)
            {
                exploradorDeArquivos.LogDeErro += ex.Message + "\n";
            }
        }

        /// <summary>
        /// Prefers the "GPS Latitude" and "GPS Longitude" pair. It falls back to "Latitude" and
        /// "Longitude" only when the first pair is incomplete. With neither pair, both values are
        /// left as they were.
        /// </summary>
        private void GetLatitudeLongitude(JObject metaDados)
        {
            if (metaDados["GPS Latitude"] != null && metaDados["GPS Longitude"] != null)
            {
                Latitude = StringHelper.ConverterLatitudeLongitudeParaDecimal(metaDados["GPS Latitude"].ToString());
                Longitude = StringHelper.ConverterLatitudeLongitudeParaDecimal(metaDados["GPS Longitude"].ToString());
            }
            else if (metaDados["Latitude"] != null && metaDados["Longitude"] != null)
            {
                Latitude = StringHelper.ConverterLatitudeLongitudeParaDecimal(metaDados["Latitude"].ToString());
                Longitude = StringHelper.ConverterLatitudeLongitudeParaDecimal(metaDados["Longitude"].ToString());
            }
        }

        /// <summary>
        /// Verifica se os tamanhos são menores do que 80 a ser usado na verificação para arquivos que não são miniaturas
        /// </summary>
        /// <param name="isFaces"> Verifica se é reconhecimento facial para aumentar o filtro.   </param>
        public bool NaoThumbBmp(string dimensoes, bool isFaces = false)
        {
            // Takes every run of digits in the text, in order. Only the first two are used, as
            // height and width. Fewer than two matches makes the sum below throw
            // IndexOutOfRangeException, and a null string makes Matches throw
            // ArgumentNullException.
            var matches = Regex.Matches(dimensoes, @"\d+");

            var numbers = new int[matches.Count];
            // The limit is compared with height plus width. For example, 40 x 30 gives 70, so the
            // method returns false; 480 x 640 gives 1120, so it returns true. With isFaces the
            // limit is 100.
            int limiar = 80;

            if (isFaces)
            {
                limiar = 100;
            }

            // Converte as correspondências em valores do tipo int e as adiciona ao array de números.
            for (int i = 0; i < matches.Count; i++)
            {
                // A digit run that does not fit in an int, such as "99999999999", leaves its slot
                // at 0.
                if (int.TryParse(matches[i].Value, out int numeroRetorno))
                {
                    numbers[i] = numeroRetorno;
                }
            }

            // Verifica se a soma das dimensões é maior que o limiar.
            if (numbers[0] + numbers[1] > limiar)
            { return true; }

            return false;
        }


        /// <summary>
        /// Holds a single FotoFace for one file and collection, unlike ArquivoFacesEA, which holds
        /// a list of faces.
        /// </summary>
        public class ArquivoFaceEA
        {
            public string GuidColecao { get; set; }

            public FileInfo Arquivo { get; set; }

            public FotoFace Face { get; set; }
        }
    }

    /// <summary>
    /// Groups a collection name, an evidence name and a directory path, all set once by the
    /// constructor.
    /// </summary>
    public class DiretorioEvidencia
    {
        public string Colecao { get; set; }

        public string Evidencia { get; set; }

        public string CaminhoDiretorio { get; set; }

        public DiretorioEvidencia(string colecao, string evidencia, string caminhoDiretorio)
        {
            Colecao = colecao;
            Evidencia = evidencia;
            CaminhoDiretorio = caminhoDiretorio;
        }
    }


    /// <summary>
    /// A note attached to one ArquivoEvidencia, with who wrote it, who last edited it and when.
    /// </summary>
    public class Anotacoes
    {
        public ArquivoEvidencia ArquivoDaAnotacao { get; set; }

        public string Anotacao { get; set; }

        public string CriadoPor { get; set; }

        public string UltimaEdicaoPor { get; set; }

        public DateTime? DataDeCriacao { get; set; }

        public DateTime? DataDeAlteracao { get; set; }

        /// <summary>
        /// Stamps DataDeCriacao with the local current time. DataDeAlteracao and UltimaEdicaoPor
        /// are left null.
        /// </summary>
        public Anotacoes(string anotacao, string criadorPor, ArquivoEvidencia arquivoDaAnotacao)
        {
            Anotacao = anotacao;
            CriadoPor = criadorPor;
            DataDeCriacao = DateTime.Now;
            DataDeAlteracao = null;
            ArquivoDaAnotacao = arquivoDaAnotacao;
        }

        public Anotacoes()
        {

        }
    }

    /// <summary>
    /// A collection of evidences. Its name and description are read from the attributes of
    /// EntidadeColecao, and MetadadosDosArquivos gathers the metadata of the files processed under
    /// it.
    /// </summary>
    public class Colecao
    {
        /// <summary>
        /// Read from the entity on every access, so it changes whenever the entity's attribute
        /// changes.
        /// </summary>
        public string Nome
        {
            get
            {
                return ExploradorDeArquivosHelper.GetAtributoEntidade(EntidadeColecao, "Coleção", "Nome");
            }
        }

        public string Descricao
        {
            get
            {
                return ExploradorDeArquivosHelper.GetAtributoEntidade(EntidadeColecao, "Coleção", "Descrição");
            }
        }

        public string Caminho { get; set; }

        /// <summary>
        /// Joins Caminho, Nome and the ".cbco" extension. For example, Caminho D:\Casos with Nome
        /// Caso1 gives D:\Casos\Caso1.cbco.
        /// </summary>
        public string ArquivoDaColecao
        {
            get
            {
                return Caminho + "\\" + Nome + ".cbco";
            }
        }

        public Brush Cor { get; set; }

        public Entidade EntidadeColecao { get; set; }

        public List<Evidencia> Evidencias { get; set; } = new List<Evidencia>();

        /// <summary>
        /// Keyed by file path. ProcessarArquivo adds to it under a lock on this dictionary.
        /// </summary>
        public Dictionary<string, JObject> MetadadosDosArquivos { get; set; } = new Dictionary<string, JObject>();

        /// <summary>
        /// Has no default value, unlike Evidencia.Parametros. It must be assigned before
        /// ProcessarArquivo, which reads its HashesArquivos and MetaDados flags.
        /// </summary>
        public ParametrosProcessamento Parametros { get; set; }

        public Colecao()
        {

        }
    }

    /// <summary>
    /// Modelo com a lista de faces e o nome do arquivo de onde foram extraídas para ser utilizado na visualização de faces item a item no painel de faces
    /// </summary>
    public class ArquivoFacesEA
    {
        /// <summary>
        /// ProcessarArquivo copies this from the collection entity's Guid.
        /// </summary>
        public string GuidColecao { get; set; }

        public FileInfo Arquivo { get; set; }

        public List<FotoFace> Faces { get; set; }

        /// <summary>
        /// ProcessarArquivo sets this when at least one face is flagged InvalidoEAdulterado.
        /// </summary>
        public bool FoiAdulterado { get; set; }
    }

    public class Dicionario_EA
    {
        public string Nome { get; set; }

        public string Descricao { get; set; }

        public List<string> Termos { get; set; }
    }

    /// <summary>
    /// Pairs a search term with three integer fields named Nome, Conteudo and Metadados.
    /// </summary>
    public class ResultadoDeBuscaEA
    {
        public string Termo { get; set; }

        public int Nome { get; set; }

        public int Conteudo { get; set; }

        public int Metadados { get; set; }
    }



    /// <summary>
    /// One evidence inside a collection. Its name, description and path are read from
    /// EntidadeEvidencia, and its Parametros decide which image steps ProcessarArquivo runs.
    /// </summary>
    public class Evidencia
    {
        public string Colecao { get; set; }

        public char LetraIdentificadora { get; set; }

        /// <summary>
        /// Adds a fixed Portuguese prefix to Nome, for example "Evidência: Celular".
        /// </summary>
        public string _NomeEvidencia
        {
            get
            {
                return "Evidência: " + this.Nome;
            }
        }

        /// <summary>
        /// Nome, Descricao and CaminhoEvidencia are read from the entity on every access.
        /// </summary>
        public string Nome
        {
            get
            {
                return ExploradorDeArquivosHelper.GetAtributoEntidade(EntidadeEvidencia, "Evidência", "Nome");
            }
        }

        public string Descricao
        {
            get
            {
                return ExploradorDeArquivosHelper.GetAtributoEntidade(EntidadeEvidencia, "Evidência", "Descrição");
            }
        }

        public string CaminhoEvidencia
        {
            get
            {
                return ExploradorDeArquivosHelper.GetAtributoEntidade(EntidadeEvidencia, "Evidência", "Caminho");
            }
        }

        public Entidade EntidadeEvidencia { get; set; }

        public List<ArquivoEvidencia> ArquivosDaEvidencia { get; set; } = new List<ArquivoEvidencia>();

        public List<HashComparacao> ListaHashes { get; set; } = new List<HashComparacao>();

        public List<DadosCelular> ItensDisponiveis { get; set; } = new List<DadosCelular>();

        public Hashtable HashTableMetadados { get; set; } = new Hashtable();

        public Hashtable HashTableOCR { get; set; } = new Hashtable();

        /// <summary>
        /// Maps a string key to a list of files. Clone copies each list, but the FileInfo objects
        /// inside are shared.
        /// </summary>
        public Dictionary<string, List<FileInfo>> ArquivosSemExtensao { get; set; } = new Dictionary<string, List<FileInfo>>();

        public Brush Cor { get; set; }

        /// <summary>
        /// The "as" cast yields null when the resource is missing or is not an ImageSource.
        /// </summary>
        public ImageSource Icone => Application.Current.Resources["EA_Evidencia"] as ImageSource;

        /// <summary>
        /// Starts with a new object, so ProcessarArquivo can read its flags on an Evidencia built
        /// by either constructor.
        /// </summary>
        public ParametrosProcessamento Parametros { get; set; } = new ParametrosProcessamento();

        /// <summary>
        /// Set when the evidence's saved workspace could not be loaded; loading is then skipped.
        /// </summary>
        public bool ismalformed { get; set; }

        public Evidencia()
        {

        }

        public Evidencia(Entidade entidade)
        {
            EntidadeEvidencia = entidade;
        }

        /// <summary>
        /// Copies only the fields set below. File lists, hash lists, available items, the metadata
        /// and OCR hashtables and ismalformed keep their default values in the clone. A null
        /// Parametros on the source makes this throw NullReferenceException.
        /// </summary>
        public Evidencia Clone()
        {
            Evidencia clone = new Evidencia();

            // Propriedades básicas
            clone.Colecao = this.Colecao;
            // The processing flags are copied into a new ParametrosProcessamento, so changing the
            // clone's flags leaves the source unchanged.
            clone.LetraIdentificadora = this.LetraIdentificadora;

            // Parâmetros de processamento
            clone.Parametros = new ParametrosProcessamento
            {
                OCR = this.Parametros.OCR,
                OCRProcessado = this.Parametros.OCRProcessado,
                ReconhecimentoFacial = this.Parametros.ReconhecimentoFacial,
                ReconhecimentoFacialProcessado = this.Parametros.ReconhecimentoFacialProcessado,
                DeteccaoDeObjetos = this.Parametros.DeteccaoDeObjetos,
                DeteccaoDeObjetosProcessado = this.Parametros.DeteccaoDeObjetosProcessado,
                DetectarNudez = this.Parametros.DetectarNudez,
                Pedofilia = this.Parametros.Pedofilia,
                IndexarTextos = this.Parametros.IndexarTextos,
                HashesArquivos = this.Parametros.HashesArquivos,
                MetaDados = this.Parametros.MetaDados
            };

            // Referência à entidade (sempre shallow)
            clone.EntidadeEvidencia = this.EntidadeEvidencia;

            // Cor (Brush) - mesma referência
            clone.Cor = Cor;

            // Dicionário de arquivos sem extensão - shallow copy das listas
            foreach (var kvp in this.ArquivosSemExtensao)
            {
                var chave = kvp.Key;
                var lista = kvp.Value;

                // Criar nova lista com mesmas referências de FileInfo
                var novaLista = new List<FileInfo>(lista);

                // A new list holds the same FileInfo objects. Adding to or removing from the
                // clone's list does not affect the source's list.
                clone.ArquivosSemExtensao.Add(chave, novaLista);
            }

            // The entity and the brush are shared with the source, so changes to either show up in
            // both objects.
            return clone;
        }
    }
}
