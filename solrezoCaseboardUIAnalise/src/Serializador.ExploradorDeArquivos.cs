/*
 * Converts the file-explorer workspace model to and from Newtonsoft JSON trees, as one part of the
 * static partial Serializador class. The serializing half turns an ArquivoEvidencia into a JObject
 * whose keys the deserializing half reads back. Helpers handle its nested lists: faces, face
 * files, YOLO detections, marker GUIDs, linked files and internal files. Markers, regex searches
 * and dictionaries get their own public list serializers. Reading starts at DesserializarAmbiente
 * or DesserializarEntidadeColecao and descends through evidences into files, recursing through
 * linked files, internal files and annotations, with bloquearLoopAnotacoes stopping that recursion
 * at an annotation's own file. Most readers index keys directly, so a missing required key raises
 * an exception, and only the environment reader catches it.
 */
using Alturos.Yolo.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;
using Newtonsoft.Json.Linq;
using _solrezo.UTILS;
using System.Text.RegularExpressions;

namespace _solrezo.Caseboard.UI.Analise
{
  public static partial class Serializador
  {
    #region Serializador_IESClasses    
    /// <summary>
    /// Builds one JObject per file whose keys must match those read in
    /// DesserializarArquivoEvidencia. Nome, Arquivo and Legivel are stored as text, so Legivel
    /// becomes "True" or "False", and Categoria is stored as its integer value. When
    /// bloquearLoopAnotacoes is true the Anotacoes key is left out entirely, which the reader turns
    /// into an empty Anotacoes object.
    /// </summary>
    private static JObject SerializarArquivoEvidencia(ArquivoEvidencia arquivo, bool bloquearLoopAnotacoes = false)
    {
      JObject jArquivoEvidencia = new JObject();

      jArquivoEvidencia["Nome"] = arquivo.Nome.ToString();
      // Arquivo holds the FileInfo's text form, but the reader ignores this key and rebuilds the
      // FileInfo from Caminho.
      jArquivoEvidencia["Arquivo"] = arquivo.Arquivo.ToString();
      jArquivoEvidencia["Legivel"] = arquivo.Legivel.ToString();
      jArquivoEvidencia["Evidencia"] = arquivo.Evidencia;
      jArquivoEvidencia["Dimensoes"] = arquivo.Dimensoes;
      jArquivoEvidencia["Tamanho"] = arquivo.Tamanho;
      jArquivoEvidencia["UltimoAcesso"] = arquivo.UltimoAcesso;
      jArquivoEvidencia["Caminho"] = arquivo.Caminho;
      jArquivoEvidencia["Diretorio"] = arquivo.Diretorio;
      jArquivoEvidencia["Longitude"] = arquivo.Longitude;
      jArquivoEvidencia["Latitude"] = arquivo.Latitude;
      jArquivoEvidencia["Categoria"] = Convert.ToInt32(arquivo.Categoria);
      jArquivoEvidencia["Extensao"] = arquivo.Extensao;
      // Both face helpers drop entries flagged as tampered, so the saved file keeps only faces
      // that passed that check.
      jArquivoEvidencia["Faces"] = SerializarFotoFaces(arquivo.Faces);
      jArquivoEvidencia["ArquivosFaceEA"] = SerializarArquivosFaceEA(arquivo.ArquivosFaceEA);
      jArquivoEvidencia["Hash"] = arquivo.Hash;
      jArquivoEvidencia["IdentificaçãoDeObjetos"] = SerializarIdentificacaoObjetos(arquivo.IdentificaçãoDeObjetos);
      jArquivoEvidencia["Conteudo"] = arquivo.Conteudo;
      jArquivoEvidencia["OCR"] = arquivo.OCR;
      jArquivoEvidencia["MimeType"] = arquivo.MimeType;
      jArquivoEvidencia["MetaDados"] = arquivo.MetaDados;
      // The flag lets a caller leave annotations out, matching the reader, which passes true when
      // reading an annotation's own file.
      if (!bloquearLoopAnotacoes)
      {
          jArquivoEvidencia["Anotacoes"] = SerializarAnotacoes(arquivo.Anotacoes);
      }
      jArquivoEvidencia["GuidMarcador"] = SerializarMarcadoresDoArquivo(arquivo.GuidMarcadores);
      // Linked files come back through DesserializarArquivosEvidencia, and ArquivosInternos must
      // come back as an object with parallel Key and ArquivoEvidencia arrays for
      // DesserializarArquivosInternos to read.
      jArquivoEvidencia["ArquivosLigados"] = SerializarArquivosEvidencia(arquivo.ArquivosLigados);
      jArquivoEvidencia["ArquivosInternos"] = SerializarArquivosInterno(arquivo.ArquivosInternos);
      return jArquivoEvidencia;
    }

    /// <summary>
    /// Copies each detection's class name, confidence and box. A null list yields an empty array,
    /// which the reader needs because it iterates the array without a null check.
    /// </summary>
    private static JArray SerializarIdentificacaoObjetos(List<YoloItem> identificaçãoDeObjetos)
    {
      JArray jArrayIdentificacaoObjetos = new JArray();
      if (identificaçãoDeObjetos == null) { return jArrayIdentificacaoObjetos; }
      foreach (YoloItem item in identificaçãoDeObjetos)
      {
        JObject jYoloItemIdentificacaoObjeto = new JObject();
        jYoloItemIdentificacaoObjeto["Type"] = item.Type;
        jYoloItemIdentificacaoObjeto["Confidence"] = item.Confidence;
        jYoloItemIdentificacaoObjeto["X"] = item.X;
        jYoloItemIdentificacaoObjeto["Y"] = item.Y;
        jYoloItemIdentificacaoObjeto["Width"] = item.Width;
        jYoloItemIdentificacaoObjeto["Height"] = item.Height;
        jArrayIdentificacaoObjetos.Add(jYoloItemIdentificacaoObjeto);
      }
      return jArrayIdentificacaoObjetos;
    }

    /// <summary>
    /// Filters out faces whose InvalidoEAdulterado flag is true, and a null list gives an empty
    /// array; for three faces with one flagged, the array holds two.
    /// </summary>
    private static JArray SerializarFotoFaces(List<FotoFace> faces)
    {
      JArray facesDaEvidencia = new JArray();
      if (faces != null)
      { 
        foreach (var fotoFace in faces)
        {
          if (fotoFace.InvalidoEAdulterado == false)
          {
            facesDaEvidencia.Add(fotoFace.ToJObject(true));
          }
        }
      }
      return facesDaEvidencia;
    }
    /// <summary>
    /// Writes only face files with FoiAdulterado false, so the stored FoiAdulterado key is false
    /// for every entry written. Each entry's faces go through SerializarFotoFaces and are filtered
    /// again.
    /// </summary>
    private static JArray SerializarArquivosFaceEA(List<ArquivoFacesEA> arquivosFace)
    {
      JArray arquivosFaceEA = new JArray();
      if (arquivosFace != null)
      { 
        foreach (var arquivoFace in arquivosFace)
        {
          if (arquivoFace.FoiAdulterado == false)
          {
            JObject arquivoFaceEA = new JObject();
            arquivoFaceEA["GuidColecao"] = arquivoFace.GuidColecao;
            arquivoFaceEA["Arquivo"] = arquivoFace.Arquivo.ToString();
            arquivoFaceEA["Faces"] = SerializarFotoFaces(arquivoFace.Faces);
            arquivoFaceEA["FoiAdulterado"] = arquivoFace.FoiAdulterado;
            arquivosFaceEA.Add(arquivoFaceEA);
          }
        }
      }
      return arquivosFaceEA;
    }

    /// <summary>
    /// Copies marker GUID strings one to one, and the list must not be null because this method has
    /// no null check.
    /// </summary>
    private static JArray SerializarMarcadoresDoArquivo(List<string> guidMarcadores)
    {
      JArray jarrayGuidMarcadores = new JArray();
      foreach (var marcador in guidMarcadores)
      {
        jarrayGuidMarcadores.Add(marcador);
      }
      return jarrayGuidMarcadores;
    }

    private static JObject SerializarMarcadorEA(MarcadorEA marcador)
    {
      JObject jMarcador = new JObject();
      jMarcador["Guid"] = marcador.Guid;
      jMarcador["Nome"] = marcador.Nome;
      jMarcador["DataCriacao"] = marcador.DataCriacao;
      jMarcador["HexColor"] = marcador.HexColor;
      return jMarcador;
    }

    /// <summary>
    /// Serializes whichever list is given. The EA list is used when it is non-null; otherwise each
    /// entry of the tag list is cast to MarcadorEA by the typed foreach. At least one list must be
    /// non-null.
    /// </summary>
    public static JArray SerializarMarcadoresEA(List<MarcadorEA> marcadoresTagEA = null, List<MarcadorTag> marcadorTag = null)
    {
      JArray jMarcadores = new JArray();
      if (marcadoresTagEA == null)
      {
        foreach (MarcadorEA marcadorEA in marcadorTag)
        {
          jMarcadores.Add(SerializarMarcadorEA(marcadorEA));
        }
      }
      else
      {
        foreach (var marcador in marcadoresTagEA)
        {
          jMarcadores.Add(SerializarMarcadorEA(marcador));
        }
      }
      return jMarcadores;
    }


    /// <summary>
    /// Each search becomes an object with its patterns nested inside it, and listaRegex must not be
    /// null.
    /// </summary>
    public static JArray SerializarRegex(List<PesquisaRegex> listaRegex)
    {
      JArray jRegex = new JArray();
      foreach (var regex in listaRegex)
      {
        jRegex.Add(SerializarPesquisaRegex(regex));
      }
      return jRegex;
    }

    public static JObject SerializarPesquisaRegex(PesquisaRegex regex)
    {
      JObject jRegex = new JObject();
      JArray padroesRegex = new JArray();

      jRegex["Nome"] = regex.Nome;
      jRegex["Descricao"] = regex.Descricao;
      jRegex["Guid"] = regex.Guid;
      foreach (var padraoRegex in regex.PadroesRegex)
      {
        padroesRegex.Add(SerializarItemDaPesquisaRegex(padraoRegex));
      }
      jRegex["PadroesRegex"] = padroesRegex;
      return jRegex;
    }

    /// <summary>
    /// Each pattern carries its search's GUID and name alongside its own name, text and
    /// description.
    /// </summary>
    public static JObject SerializarItemDaPesquisaRegex(ItemDaPesquisaRegex padraoRegex, PesquisaRegex regex = null)
    {
      JObject jPadraoRegex = new JObject();
      jPadraoRegex["Nome"] = padraoRegex.Nome;
      jPadraoRegex["Padrao"] = padraoRegex.Padrao;
      jPadraoRegex["Descricao"] = padraoRegex.Descricao;
      jPadraoRegex["GuidPesquisa"] = padraoRegex.GuidPesquisa;
      jPadraoRegex["NomePesquisa"] = padraoRegex.NomePesquisa;
      return jPadraoRegex;
    }

    /// <summary>
    /// Each dictionary becomes Nome, Descricao and a Termos string array, the shape
    /// DesserializarDicionario reads back.
    /// </summary>
    public static JArray SerializarListaDeDicionario(List<Dicionario_EA> listaDicionario)
    {
      JArray jListaDicionario = new JArray();
      foreach (var dicionario in listaDicionario)
      {
        jListaDicionario.Add(SerializarDicionario(dicionario));
      }

      return jListaDicionario;
    }

    private static JObject SerializarDicionario(Dicionario_EA dicionario)
    {
      JObject jDicionario = new JObject();

      jDicionario["Nome"] = dicionario.Nome;
      jDicionario["Descricao"] = dicionario.Descricao;
      jDicionario["Termos"] = SerializarTermos(dicionario.Termos);

      return jDicionario;
    }

    private static JArray SerializarTermos(List<string> ListaDeTermos)
    {
      JArray jTermos = new JArray();
      foreach (var termo in ListaDeTermos)
      {
        jTermos.Add(termo);
      }
      return jTermos;
    }

    #endregion

    #region Desserializador_IESClasses        
    /// <summary>
    /// Rebuilds the workspace from its root JObject. Marcadores and Colecoes must be present.
    /// Regex, Dicionarios and DisponivelParaLigacoes are optional and leave the default collections
    /// untouched when absent. Any exception is shown in a message box titled with the localized
    /// Explorador_Arquivos label, and the method then returns null instead of a partial
    /// environment, so callers must check for null.
    /// </summary>
    public static AmbienteExploradorDeArquivos DesserializarAmbiente(JObject jAmbiente)
    {
      try
      {
        AmbienteExploradorDeArquivos ambiente = new AmbienteExploradorDeArquivos();

        ambiente.NomeDoAmbiente = jAmbiente["Nome"].ToString();
        ambiente.Caminho = jAmbiente["Caminho"].ToString();
        foreach (var marcador in jAmbiente["Marcadores"])
        {
          
          MarcadorTag marcadorDesserializado = new MarcadorTag();
          // The base tag icon is fetched from the application's resources for each marker and
          // recolored below.
          ImageSource icone = Application.Current.Resources["EA_Tag"] as ImageSource;
          marcadorDesserializado.Guid = marcador["Guid"].ToString();
          marcadorDesserializado.Nome = marcador["Nome"].ToString();
          marcadorDesserializado.DataCriacao = (DateTime)marcador["DataCriacao"];
          marcadorDesserializado.HexColor = marcador["HexColor"].ToString();
          // The recolored icon is built through the WPF dispatcher, which runs the delegate
          // synchronously on the UI thread that owns brushes and image sources. BrushConverter
          // turns HexColor such as "#FF0000" into a brush, and an unparsable color throws out of
          // Invoke into the catch below.
          Application.Current.Dispatcher.Invoke(() =>
          {
            marcadorDesserializado.Icone = ImagemHelper.AlterarCorDoIcone(icone, (Brush)new BrushConverter().ConvertFrom(marcadorDesserializado.HexColor), 1);
          });
          ambiente.Marcadores.Add(marcadorDesserializado);
        }

        if (jAmbiente["Regex"] != null)
        {
          foreach (var jRegex in jAmbiente["Regex"])
          {
            // The empty constructor arguments are replaced by the fields set next.
            PesquisaRegex regex = new PesquisaRegex("", "");
          
            regex.Nome = jRegex["Nome"].ToString();
            regex.Descricao = jRegex["Descricao"].ToString();
            regex.Guid = jRegex["Guid"].ToString();
            // Patterns are read from this same search object's PadroesRegex array.
            regex.PadroesRegex = DesserializarPadroesRegex(jRegex);
            ambiente.Regex.Add(regex);
          }
        }

        if (jAmbiente["Dicionarios"] != null)
        {
          foreach (var jDicionario in jAmbiente["Dicionarios"])
          {
            Dicionario_EA dicionario = new Dicionario_EA();

            dicionario.Nome = jDicionario["Nome"].ToString();
            dicionario.Descricao = jDicionario["Descricao"].ToString();
            dicionario.Termos = DesserializarTermos((JArray)jDicionario["Termos"]);

            ambiente.Dicionarios.Add(dicionario);
          }
        }

        if (jAmbiente["DisponivelParaLigacoes"] != null)
        {
          // Files available for linking use the same per-file reader as evidence files, including
          // its linked-file and annotation recursion.
          ambiente.DisponivelParaLigacoes = DesserializarArquivosEvidencia((JArray)jAmbiente["DisponivelParaLigacoes"]);
        }

        // Only the collection paths are stored on the environment, each element's text taken
        // as-is.
        foreach (var colecao in jAmbiente["Colecoes"])
        {
          ambiente.CaminhosDasColecoes.Add(colecao.ToString());
        }

        return ambiente;
      }
      catch (Exception ex)
      {
        CbMessageBox.Show(ex.Message, Lang.Label("Explorador_Arquivos"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
        return null;
      }
    }

    /// <summary>
    /// Rebuilds a collection from its token: entity, each evidence in order, path and processing
    /// flags. Nothing is caught here, so a missing key propagates to the caller.
    /// </summary>
    public static Colecao DesserializarEntidadeColecao(JToken jColecao)
    {
      Colecao colecao = new Colecao();
      colecao.EntidadeColecao = DesserializarEntidade(jColecao["EntidadeColecao"]);
      foreach (JObject evidencia in jColecao["Evidencias"])
      {
        colecao.Evidencias.Add(DesserializarEvidencia(evidencia));
      }
      colecao.Caminho = jColecao["Caminho"].ToString();
      colecao.Parametros = DesserializarParametrosColecao(jColecao["Parametros"] as JObject);
      return colecao;
    }

    /// <summary>
    /// Reads six required boolean flags, and the stored key IdentificacaoDeObjeto feeds the
    /// DeteccaoDeObjetos property. Casting a missing key to bool throws, so every key must be
    /// present.
    /// </summary>
    private static ParametrosProcessamento DesserializarParametrosColecao(JObject jParametros)
    {
      ParametrosProcessamento parametros = new ParametrosProcessamento();
      parametros.OCR = (bool)jParametros["OCR"];
      parametros.ReconhecimentoFacial = (bool)jParametros["ReconhecimentoFacial"];
      parametros.DeteccaoDeObjetos = (bool)jParametros["IdentificacaoDeObjeto"];
      parametros.HashesArquivos = (bool)jParametros["HashesArquivos"];
      parametros.DetectarNudez = (bool)jParametros["DetectarNudez"];
      parametros.Pedofilia = (bool)jParametros["Pedofilia"];
      return parametros;
    }

    private static Evidencia DesserializarEvidencia(JObject jEvidencia)
    {
      Evidencia evidencia = new Evidencia();
      evidencia.EntidadeEvidencia = DesserializarEntidade(jEvidencia["EntidadeEvidencia"]);
      evidencia.Parametros = DesserializarParametrosEvidencia((JObject)jEvidencia["Parametros"]);
      evidencia.ArquivosDaEvidencia = DesserializarArquivosEvidencia((JArray)jEvidencia["ArquivosDaEvidencia"]);
      return evidencia;
    }

    /// <summary>
    /// Same mapping as the collection reader, applied to an evidence's Parametros object.
    /// </summary>
    private static ParametrosProcessamento DesserializarParametrosEvidencia(JObject jParametros)
    {
      ParametrosProcessamento parametros = new ParametrosProcessamento();
      parametros.OCR = (bool)jParametros["OCR"];
      parametros.ReconhecimentoFacial = (bool)jParametros["ReconhecimentoFacial"];
      parametros.DeteccaoDeObjetos = (bool)jParametros["IdentificacaoDeObjeto"];
      parametros.HashesArquivos = (bool)jParametros["HashesArquivos"];
      parametros.DetectarNudez = (bool)jParametros["DetectarNudez"];
      parametros.Pedofilia = (bool)jParametros["Pedofilia"];
      return parametros;
    }

    /// <summary>
    /// Reads each element as a file object, in order. The array must be non-null, which is why
    /// callers check the optional keys before calling.
    /// </summary>
    private static List<ArquivoEvidencia> DesserializarArquivosEvidencia(JArray jArquivosDaEvidencia)
    {
      List<ArquivoEvidencia> arquivos = new List<ArquivoEvidencia>();
      foreach(JObject jArquivoEvidencia in jArquivosDaEvidencia)
      {
        arquivos.Add(DesserializarArquivoEvidencia(jArquivoEvidencia));
      }

      return arquivos;
    }

    /// <summary>
    /// Rebuilds one file and tolerates files saved without Diretorio, Nome, Conteudo,
    /// ArquivosLigados, Anotacoes or ArquivosInternos. Every other key read here must exist. With
    /// bloquearLoopAnotacoes true, the Anotacoes property keeps its default.
    /// </summary>
    private static ArquivoEvidencia DesserializarArquivoEvidencia(JObject jArquivoEvidencia, bool bloquearLoopAnotacoes = false)
    {
        ArquivoEvidencia arquivo = new ArquivoEvidencia();

        arquivo.Evidencia = jArquivoEvidencia["Evidencia"].ToString();
        arquivo.Legivel = Convert.ToBoolean(jArquivoEvidencia["Legivel"]);
        arquivo.Caminho = jArquivoEvidencia["Caminho"].ToString();

        if (jArquivoEvidencia["Diretorio"] != null)
        {
            arquivo.Diretorio = jArquivoEvidencia["Diretorio"].ToString();
        }
        else
        {
            // Without a stored directory, it is taken from the path's parent, so C:\casos\foto.jpg
            // gives C:\casos.
            DirectoryInfo di = new DirectoryInfo(arquivo.Caminho);
            arquivo.Diretorio = di.Parent.ToString();
        }

        if (jArquivoEvidencia["Nome"] != null)
        {
            arquivo.Nome = jArquivoEvidencia["Nome"].ToString();
        }
        else
        {
            // Without a stored name, FileInfo.Name gives the last path segment, foto.jpg for
            // C:\casos\foto.jpg.
            FileInfo fi = new FileInfo(arquivo.Caminho);
            arquivo.Nome = fi.Name;
        }

        // Categoria was written as an integer, so it is converted back and cast to the enum. A
        // number with no matching member still casts without error.
        arquivo.Categoria = (Categoria)Convert.ToInt32(jArquivoEvidencia["Categoria"]);
        arquivo.Dimensoes = jArquivoEvidencia["Dimensoes"].ToString();
        arquivo.Tamanho = (long)jArquivoEvidencia["Tamanho"];
        arquivo.UltimoAcesso = jArquivoEvidencia["UltimoAcesso"].ToString();
        arquivo.Extensao = jArquivoEvidencia["Extensao"].ToString();
        arquivo.Faces = DesserializarFotoFaces((JArray)jArquivoEvidencia["Faces"]);
        arquivo.ArquivosFaceEA = DesserializarArquivosFacesEA((JArray)jArquivoEvidencia["ArquivosFaceEA"]);
        arquivo.Hash = jArquivoEvidencia["Hash"].ToString();
        arquivo.IdentificaçãoDeObjetos = DesserializarIdentificacaoObjetos((JArray)jArquivoEvidencia["IdentificaçãoDeObjetos"]);

        if (jArquivoEvidencia["Conteudo"] != null)
        {
            arquivo.Conteudo = jArquivoEvidencia["Conteudo"].ToString();
        }
        else
        {
            arquivo.Conteudo = "";
        }        

        arquivo.Longitude = jArquivoEvidencia["Longitude"].ToString();
        arquivo.Latitude = jArquivoEvidencia["Latitude"].ToString();
        arquivo.OCR = jArquivoEvidencia["OCR"].ToString();
        // An empty saved OCR result reads back as null rather than as an empty string.
        if (arquivo.OCR == "") arquivo.OCR = null;
        arquivo.MimeType = jArquivoEvidencia["MimeType"].ToString();        
        arquivo.MetaDados = (JObject)jArquivoEvidencia["MetaDados"];
        // The FileInfo is rebuilt from Caminho, and the saved Arquivo key is not consulted.
        FileInfo fileInfo = new FileInfo(arquivo.Caminho);
        arquivo.Arquivo = fileInfo;
        arquivo.GuidMarcadores = DesserializarArquivosMarcados((JArray)jArquivoEvidencia["GuidMarcador"]);
        if (jArquivoEvidencia["ArquivosLigados"] != null)
        {
            arquivo.ArquivosLigados = DesserializarArquivosEvidencia((JArray)jArquivoEvidencia["ArquivosLigados"]);
        }
        else
        {
            List<ArquivoEvidencia> arquivosLigados = new List<ArquivoEvidencia>();
            arquivo.ArquivosLigados = arquivosLigados;
        }
        // DesserializarAnotacoes passes true for an annotation's file, so that file's annotations
        // are not read and annotation-to-file recursion stops after one level.
        if (!bloquearLoopAnotacoes)
        {
          arquivo.Anotacoes = DesserializarAnotacoes((JObject)jArquivoEvidencia["Anotacoes"]);
        }
        arquivo.ArquivosInternos = DesserializarArquivosInternos((JObject)jArquivoEvidencia["ArquivosInternos"]);
      return arquivo;
    }

    /// <summary>
    /// Returns a new empty Anotacoes when the key was absent, but null when it was saved as an
    /// empty object, so callers can get an empty object, null or a filled object.
    /// </summary>
    private static Anotacoes DesserializarAnotacoes(JObject jArquivosAnotacoes)
    {
      Anotacoes anotacoes = new Anotacoes();
      if (jArquivosAnotacoes == null)
      {
        return anotacoes; 
      }
      if (jArquivosAnotacoes.Children().Count() != 0)
      { 
        anotacoes.ArquivoDaAnotacao = DesserializarArquivoEvidencia((JObject)jArquivosAnotacoes["ArquivoDaAnotacao"], true);
        anotacoes.Anotacao = jArquivosAnotacoes["Anotacao"].ToString();
        anotacoes.CriadoPor = jArquivosAnotacoes["CriadoPor"].ToString();
        anotacoes.UltimaEdicaoPor = jArquivosAnotacoes["UltimaEdicaoPor"].ToString();
        // Nullable casts let a JSON null date come back as null instead of throwing.
        anotacoes.DataDeCriacao = (DateTime?)jArquivosAnotacoes["DataDeCriacao"];
        anotacoes.DataDeAlteracao = (DateTime?)jArquivosAnotacoes["DataDeAlteracao"];
      }
      else
      {
        anotacoes = null;
      }
      return anotacoes;
    }
    /// <summary>
    /// Rebuilds the internal-file dictionary from two parallel arrays, Key and ArquivoEvidencia,
    /// matched by position: keys ["a","b"] with files [f1,f2] give {a: f1, b: f2}. A missing object
    /// yields an empty dictionary. A repeated key makes Dictionary.Add throw, and a files array
    /// shorter than Key throws on indexing. Each internal file is read with annotations enabled.
    /// </summary>
    private static Dictionary<string, ArquivoEvidencia> DesserializarArquivosInternos(JObject jArquivosInternos)
    {
      Dictionary<string, ArquivoEvidencia> arquivosInternos = new Dictionary<string, ArquivoEvidencia>();
      if (jArquivosInternos == null)
      {
        return arquivosInternos;
      }
      ArquivoEvidencia arquivoEvidenciaInterno = null;
      int indiceInterno = 0;
      foreach (var key in jArquivosInternos["Key"])
      {
        string keyInterno = (string)key;
        // indiceInterno advances once per key, keeping the two arrays aligned.
        var item = ((JArray)jArquivosInternos["ArquivoEvidencia"])[indiceInterno++];
        arquivoEvidenciaInterno = DesserializarArquivoEvidencia((JObject)item);
        arquivosInternos.Add(keyInterno, arquivoEvidenciaInterno);
      }

      return arquivosInternos;
    }
    /// <summary>
    /// Each marker GUID token is cast to string, and the array must be present.
    /// </summary>
    private static List<string> DesserializarArquivosMarcados(JArray jArquivosMarcados)
    {
      List<string> marcadores = new List<string>();
      foreach (var jMarcador in jArquivosMarcados)
      {
        marcadores.Add((string)jMarcador);
      }
      return marcadores;
    }

    /// <summary>
    /// Reads the four marker fields written by SerializarMarcadorEA, and DataCriacao must convert
    /// to DateTime.
    /// </summary>
    private static MarcadorEA DesserializarMarcadorEA(JObject jMarcador)
    {
      MarcadorEA marcador = new MarcadorEA();
      marcador.Guid = jMarcador["Guid"].ToString();
      marcador.Nome = jMarcador["Nome"].ToString() ;
      marcador.DataCriacao = (DateTime)jMarcador["DataCriacao"];
      marcador.HexColor = jMarcador["HexColor"].ToString();
      return marcador;
    }
    private static List<MarcadorEA> DesserializarMarcadoresEA(JArray jMarcadores)
    {
      List<MarcadorEA> marcadorEa = new List<MarcadorEA>();
      foreach (JObject jMarcador in jMarcadores)
      {
        marcadorEa.Add(DesserializarMarcadorEA(jMarcador));
      }
      return marcadorEa;
    }

    /// <summary>
    /// Reads the patterns of one search. The empty constructor arguments are replaced by the fields
    /// read right after.
    /// </summary>
    private static List<ItemDaPesquisaRegex> DesserializarPadroesRegex(JToken jRegex)
    {
      List<ItemDaPesquisaRegex> padroesRegex = new List<ItemDaPesquisaRegex>();
      foreach (JObject padraoRegex in jRegex["PadroesRegex"])
      {
        ItemDaPesquisaRegex regex = new ItemDaPesquisaRegex("", "", "", "", "");
        regex.Nome = padraoRegex["Nome"].ToString();
        regex.Padrao = padraoRegex["Padrao"].ToString();
        regex.Descricao = padraoRegex["Descricao"].ToString();
        regex.GuidPesquisa = padraoRegex["GuidPesquisa"].ToString();
        regex.NomePesquisa = padraoRegex["NomePesquisa"].ToString();
        // A pattern equal to this exact stored literal is swapped on load for one that matches
        // four dot-separated numbers from 0 to 255 each, such as 10.0.0.1. Any other pattern is
        // kept unchanged.
        if (regex.Padrao == @"\b([^0].?.?&<1-255>)(\\.(([^0].?.?&<1-255>)|0)){3}\b")
        {
            regex.Padrao = @"\b(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\b";
        }
        padroesRegex.Add(regex);
      }
      return padroesRegex;
    }

    /// <summary>
    /// Public entry point for a dictionary list, where each element must be a JSON object.
    /// </summary>
    public static List<Dicionario_EA> DesserializarListaDeDicionario(JArray JlistaDeDicionario)
    {
      List<Dicionario_EA> listaDeDicionario = new List<Dicionario_EA>();
      foreach (JObject dicionario in JlistaDeDicionario)
      {
        listaDeDicionario.Add(DesserializarDicionario(dicionario));
      }
      return listaDeDicionario;
    }

    private static Dicionario_EA DesserializarDicionario(JToken jDicionario)
    {
      Dicionario_EA dicionario = new Dicionario_EA();

      dicionario.Nome = jDicionario["Nome"].ToString();
      dicionario.Descricao = jDicionario["Descricao"].ToString();
      dicionario.Termos = DesserializarTermos((JArray)jDicionario["Termos"]);

      return dicionario;
    }

    /// <summary>
    /// Each token's text form becomes one term, and a string token gives its raw value without
    /// quotes.
    /// </summary>
    private static List<string> DesserializarTermos(JArray jListaDeTermos)
    {
      List<string> termos = new List<string>();

      foreach (JToken jTermo in jListaDeTermos)
      {
        termos.Add(jTermo.ToString());
      }

      return termos;
    }

    /// <summary>
    /// Each face fills itself from its own object through FotoFace.FromJObject. The array must be
    /// present.
    /// </summary>
    private static List<FotoFace> DesserializarFotoFaces(JArray faces)
    {
      List<FotoFace> arquivoFaces = new List<FotoFace>();
      foreach (JObject jFace in faces)
      {
        FotoFace fotoFace = new FotoFace();
        fotoFace.FromJObject(jFace);
        arquivoFaces.Add(fotoFace);
      }
      return arquivoFaces;
    }
    /// <summary>
    /// Restores face files, rebuilding each FileInfo from the stored Arquivo text. FoiAdulterado is
    /// read back even though the serializer writes only false.
    /// </summary>
    private static List<ArquivoFacesEA> DesserializarArquivosFacesEA(JArray jArquivosFaces)
    {
      List<ArquivoFacesEA> arquivosFaceEaList = new List<ArquivoFacesEA>();
      foreach (JToken arquivosFaceEa in jArquivosFaces)
      {
        ArquivoFacesEA arquivoFaceEA = new ArquivoFacesEA();
        arquivoFaceEA.GuidColecao = arquivosFaceEa["GuidColecao"].ToString();
        FileInfo fileInfo = new FileInfo(arquivosFaceEa["Arquivo"].ToString());
        arquivoFaceEA.Arquivo = fileInfo;
        arquivoFaceEA.Faces = DesserializarFotoFaces((JArray)arquivosFaceEa["Faces"]);
        arquivoFaceEA.FoiAdulterado = Convert.ToBoolean(arquivosFaceEa["FoiAdulterado"]);
        arquivosFaceEaList.Add(arquivoFaceEA);
      }
      return arquivosFaceEaList;
    }
    /// <summary>
    /// Restores YOLO detections. Coordinates are written as integers; a fractional value would be
    /// rounded to even by Convert.ToInt32, so 10.5 becomes 10 and 11.5 becomes 12.
    /// </summary>
    private static List<YoloItem> DesserializarIdentificacaoObjetos(JArray identificaçãoDeObjetos)
    {
      List<YoloItem> identificacaoDeObjeto = new List<YoloItem>();
      foreach (JObject jIdentificaçãoDeObjeto in identificaçãoDeObjetos)
      {
        YoloItem yoloItem = new YoloItem();
        yoloItem.Type = jIdentificaçãoDeObjeto["Type"].ToString();
        yoloItem.Confidence = Convert.ToDouble(jIdentificaçãoDeObjeto["Confidence"]);
        yoloItem.X = Convert.ToInt32(jIdentificaçãoDeObjeto["X"]);
        yoloItem.Y = Convert.ToInt32(jIdentificaçãoDeObjeto["Y"]);
        yoloItem.Width = Convert.ToInt32(jIdentificaçãoDeObjeto["Width"]);
        yoloItem.Height = Convert.ToInt32(jIdentificaçãoDeObjeto["Height"]);
        identificacaoDeObjeto.Add(yoloItem);
      }
      return identificacaoDeObjeto;
    }
    #endregion
  }
}
