using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A row of CompararModelos: an entity, link or attribute model of the shared (Colab) model beside its semantic
    /// counterpart in the current model, with the attribute rows of an entity or link and the type/size alert.
    /// </summary>
    public class ItemCorrespondente
    {
        public bool Entidade { get; set; }
        public bool Ligacao { get; set; }
        public object Objeto { get; set; }
        /// <summary>Name of the counterpart model in the current model ("" when none).</summary>
        public string ObjetoRelacionado { get; set; }
        public string TipoSemantico { get; set; }
        public string EntidadeSemantica { get; set; }
        public string EntidadeComparada { get; set; }
        public string LigacaoSemantica { get; set; }
        public string LigacaoComparada { get; set; }
        public string AtributoSemantico { get; set; }
        public string AtributoComparado { get; set; }
        public string IconeSemantica { get; set; }
        public string IconeComparado { get; set; }
        public TipoAlerta TipoAlerta { get; set; }
        public ObservableCollection<ItemCorrespondente> Atributos { get; set; } = new ObservableCollection<ItemCorrespondente>();

        /// <summary>The counterpart shown for the row: the compared entity, link or attribute.</summary>
        public string ItemComparado => Entidade ? EntidadeComparada : Ligacao ? LigacaoComparada : AtributoComparado;
    }

    /// <summary>A row of CompararModelos' list of current-model entities and links with no counterpart.</summary>
    public class ItemModelo
    {
        public object Objeto { get; set; }
        public string Item { get; set; }
        public string Icone { get; set; }
        public string TipoSemantico { get; set; }
    }
}
