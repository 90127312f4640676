/*
 * Serializable snapshot of an import setup: the chosen file, sheet and data files, the text
 * qualifier and field delimiter, whether the first row holds titles, the file's tables and
 * columns, column actions and the object binds. TabelaArquivo, ArquivoDeDados and AcaoDaColuna are
 * the element types of its lists, so the whole configuration saves and loads as one object graph.
 */
using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Esta classe tem a função de serializar e desserializar o Objeto para salvar as configuraões do binds
    /// </summary>
    [System.Serializable]
    public class ConfiguracaoImportador
    {
        public string NomeDoArquivoDeImportacao { get; set; }
        public string ExtensaoArquivosDeDados { get; set; }
        public string PlanilhaSelecionada { get; set; }
        public string ArquivoSelecionado { get; set; }

        /// <summary>
        /// Collections start empty rather than null, so callers can add items without a null check.
        /// </summary>
        public ObservableCollection<ArquivoDeDados> ArquivosDeDados { get; set; } = new ObservableCollection<ArquivoDeDados>();

        public List<TabelaArquivo> TabelasDoArquivo { get; set; } = new List<TabelaArquivo>();
        public string QualificadorTexto { get; set; }
        /// <summary>
        /// The default delimiter is tab, stored both as the name of the selected option and as its
        /// text value.
        /// </summary>
        public string NomeDelimitadorCampo { get; set; } = "rbTabulacao";
        public string TextoDelimitadorCampo { get; set; } = "TabDelimited";
        /// <summary>
        /// By default the first row is read as column titles, not data.
        /// </summary>
        public bool PrimeiraLinhaContemTitulo { get; set; } = true;

        public List<string> ColunasArquivo { get; set; } = new List<string>();

        public List<AcaoDaColuna> AcoesDasColunas { get; set; } = new List<AcaoDaColuna>();

        /// <summary>
        /// One entry per board object that receives imported data.
        /// </summary>
        public List<BindObjetoImporter> Binds { get; set; } = new List<BindObjetoImporter>();
    }

    [System.Serializable]
    public class TabelaArquivo
    {
        public string NomeTabela { get; set; }
        /// <summary>
        /// Column names found in this table.
        /// </summary>
        public List<string> Colunas { get; set; } = new List<string>();
    }

    [System.Serializable]
    public class ArquivoDeDados
    {
        /// <summary>
        /// Position of the data file alongside its name.
        /// </summary>
        public int Indice { get; set; }
        public string NomeArquivo { get; set; }
    }

    [System.Serializable]
    public class AcaoDaColuna
    {
        /// <summary>
        /// Names the column NomeColuna that the action applies to, with up to three parameters kept
        /// as text.
        /// </summary>
        public AcaoColuna TipoAcao { get; set; }
        public string NomeColuna { get; set; }
        public string Operacao { get; set; }
        public string ValorParametro1 { get; set; }
        public string ValorParametro2 { get; set; }
        public string ValorParametro3 { get; set; }
        /// <summary>
        /// Records whether this action has already been applied.
        /// </summary>
        public bool Executada { get; set; }
    }
}
