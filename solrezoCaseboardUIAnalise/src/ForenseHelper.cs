using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Tesseract;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// What the file explorer reads from each evidence file: its category, hash, metadata (MetadataExtractor, by tag
    /// name), the text of Office XML files, and the faces, objects and OCR text of images (through the face, YOLO and
    /// Tesseract helpers).
    /// </summary>
    public static class ForenseHelper
    {
        public static readonly List<string> FormatosImagens = new List<string> { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".tif", ".tiff", ".jfif", ".webp" };

        public static readonly List<string> _formatosValidosYoloFaces = new List<string> { ".jpg", ".jpeg", ".png", ".bmp" };

        public static readonly List<string> FormatosLegiveis = new List<string> { ".txt", ".csv", ".xml", ".json", ".html", ".htm", ".log", ".ini", ".cfg", ".md", ".rtf", ".pdf", ".doc", ".docx", ".xlsx", ".pptx", ".odt" };

        static readonly Dictionary<Categoria, string[]> extensoes = new Dictionary<Categoria, string[]>
        {
            [Categoria.Imagem] = FormatosImagens.ToArray(),
            [Categoria.Video] = new[] { ".mp4", ".avi", ".mov", ".mkv", ".wmv", ".3gp", ".flv", ".webm" },
            [Categoria.Audio] = new[] { ".mp3", ".wav", ".ogg", ".opus", ".m4a", ".aac", ".amr", ".flac", ".wma" },
            [Categoria.Documento] = new[] { ".pdf", ".doc", ".docx", ".xls", ".xlsx", ".ppt", ".pptx", ".odt", ".rtf" },
            [Categoria.Programa] = new[] { ".exe", ".dll", ".msi", ".bat", ".cmd", ".apk", ".jar", ".sh" },
            [Categoria.BancoDeDados] = new[] { ".db", ".sqlite", ".sqlite3", ".mdb", ".accdb", ".mdf", ".cbbt" },
        };

        /// <summary>Built-in regex searches: name and pattern.</summary>
        public static readonly Dictionary<string, string> RegexPadrao = new Dictionary<string, string>
        {
            ["E-mail"] = @"[\w.+-]+@[\w-]+\.[\w.-]+",
            ["CPF"] = @"\d{3}\.?\d{3}\.?\d{3}-?\d{2}",
            ["CNPJ"] = @"\d{2}\.?\d{3}\.?\d{3}/?\d{4}-?\d{2}",
            ["Telefone"] = @"\(?\d{2}\)?\s?9?\d{4}-?\d{4}",
            ["IP"] = @"\b(?:\d{1,3}\.){3}\d{1,3}\b",
            ["URL"] = @"https?://[^\s""'<>]+",
        };

        public static Categoria GetCategoriaDoArquivo(FileInfo arquivo)
        {
            string extensao = arquivo.Extension.ToLower();
            foreach (var par in extensoes)
                if (par.Value.Contains(extensao))
                    return par.Key;
            return FormatosLegiveis.Contains(extensao) ? Categoria.ArquivosLegiveis : Categoria.Outros;
        }

        /// <summary>The file's MD5, as the hash generator writes it.</summary>
        public static string GetHashArquivo(string caminho) => HashHelper.GetHashArquivo(HashHelper.AlgoritmosHash.MD5, caminho);

        /// <summary>Every metadata tag of the file by name (the first directory's value where names repeat). A file with no
        /// readable metadata gives an empty object.</summary>
        public static JObject GetMetadados(FileInfo arquivo)
        {
            var metadados = new JObject();
            try
            {
                foreach (var tag in MetadataExtractor.ImageMetadataReader.ReadMetadata(arquivo.FullName).SelectMany(d => d.Tags))
                    if (metadados[tag.Name] == null && tag.Description != null)
                        metadados[tag.Name] = tag.Description;
            }
            catch (MetadataExtractor.ImageProcessingException) { }
            return metadados;
        }

        /// <summary>The text of an Office XML file: the text elements of the slides (.pptx) or shared strings (.xlsx).</summary>
        public static string ExtrairTextoDeTagsXMLOffice(ArquivoEvidencia arquivo, string extensao)
        {
            string prefixo = extensao == ".pptx" ? "ppt/slides/slide" : "xl/sharedStrings";
            using var zip = ZipFile.OpenRead(arquivo.Caminho);
            var textos = zip.Entries.Where(e => e.FullName.StartsWith(prefixo) && e.FullName.EndsWith(".xml")).OrderBy(e => e.FullName)
                .SelectMany(e => { using var s = e.Open(); return XDocument.Load(s).Descendants().Where(x => x.Name.LocalName == "t").Select(x => x.Value).ToList(); });
            return string.Join(Environment.NewLine, textos);
        }

        public static List<FotoFace> ProcessarFace(FileInfo arquivo, ExploradorDeArquivos exploradorDeArquivos) =>
            ReconhecimentoFacialHelper.GetFacesDaImagem(arquivo);

        public static List<Alturos.Yolo.Model.YoloItem> DetectarObjetoNoArquivo(FileInfo arquivo, ExploradorDeArquivos exploradorDeArquivos) =>
            DeteccaoDeObjetosHelper.Detect(arquivo.FullName);

        /// <summary>The image's text by OCR (Portuguese), with the language data the OCR window uses.</summary>
        public static string ProcessarTextosEmArquivo(FileInfo arquivo, ExploradorDeArquivos exploradorDeArquivos)
        {
            string caminhoLang = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), @"ExploradorCelular\Lib\Tesseract_Lang");
            using var engine = new TesseractEngine(caminhoLang, "por", EngineMode.Default);
            using var imagem = Pix.LoadFromFile(arquivo.FullName);
            using var pagina = engine.Process(imagem);
            return pagina.GetText();
        }
    }
}
