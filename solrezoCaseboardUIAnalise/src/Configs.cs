/*
 * Plain data types for analysis settings. They are a tag marker derived from MarcadorEA, a set of
 * processing switches, and named groups of regex patterns whose items expose a localized display
 * label.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class MarcadorTag : _solrezo.Caseboard.Entities.MarcadorEA
    {
        public MarcadorTag() { }

        /// <summary>
        /// The values go to the base constructor and are also assigned to the inherited properties
        /// here, so the properties end up holding these arguments.
        /// </summary>
        public MarcadorTag(string guid, string nome, System.Windows.Media.ImageSource icone, System.DateTime dataCriacao, string hexColor) : base(guid, nome, icone, dataCriacao, hexColor)
        {
            Guid = guid;
            Nome = nome;
            Icone = icone;
            DataCriacao = dataCriacao;
            HexColor = hexColor;
        }
    }

    public class ParametrosProcessamento
    {
        public bool OCR { get; set; }
        public bool OCRProcessado { get; set; }
        public bool ReconhecimentoFacial { get; set; }
        public bool ReconhecimentoFacialProcessado { get; set; }
        public bool DeteccaoDeObjetos { get; set; }
        public bool DeteccaoDeObjetosProcessado { get; set; }
        /// <summary>
        /// Text indexing, file hashes and metadata default to on, and every other switch defaults
        /// to off.
        /// </summary>
        public bool IndexarTextos { get; set; } = true;
        public bool HashesArquivos { get; set; } = true;
        public bool MetaDados { get; set; } = true;
        public bool DetectarNudez { get; set; }
        public bool Pedofilia { get; set; }
    }

    public class PesquisaRegex
    {
        public string Guid { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public List<ItemDaPesquisaRegex> PadroesRegex { get; set; } = new List<ItemDaPesquisaRegex>();

        public PesquisaRegex(string nome, string descricao)
        {
            // The identifier is a 10-character string from ShortID.Generate, created anew for each
            // instance.
            Guid = _solrezo.UTILS.ShortID.Generate(10, false, false);
            Nome = nome;
            Descricao = descricao;
        }
    }

    public class ItemDaPesquisaRegex
    {
        /// <summary>
        /// Built on each read from the localized "Nome" label, the name, four spaces, the localized
        /// pattern label and the pattern.
        /// </summary>
        public string _Nome { get { return Languages.Lang.Label("Nome") + ": " + Nome + "    " + Languages.Lang.Label("Padrao_do_Regex") + ": " + Padrao; } }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public string Padrao { get; set; }
        public string NomePesquisa { get; set; }
        public string GuidPesquisa { get; set; }

        public ItemDaPesquisaRegex(string nome, string descricao, string padrao, string nomePesquisa, string guidPesquisa)
        {
            Nome = nome;
            Descricao = descricao;
            Padrao = padrao;
            NomePesquisa = nomePesquisa;
            GuidPesquisa = guidPesquisa;
        }
    }
}
