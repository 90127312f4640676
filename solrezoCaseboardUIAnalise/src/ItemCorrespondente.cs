using System.Collections.ObjectModel;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A row of CompararModelos' grid: a shared-model entity or link (or one of its attributes)
    /// beside its counterpart in the current model.
    /// </summary>
    public class ItemCorrespondente
    {
        public bool Entidade { get; set; }
        public bool Ligacao { get; set; }
        public object Objeto { get; set; }
        public string ObjetoRelacionado { get; set; }
        public string EntidadeSemantica { get; set; }
        public string EntidadeComparada { get; set; }
        public string LigacaoSemantica { get; set; }
        public string LigacaoComparada { get; set; }
        public string IconeSemantica { get; set; }
        public string IconeComparado { get; set; }
        public string TipoSemantico { get; set; }
        public string AtributoSemantico { get; set; }
        public string AtributoComparado { get; set; }
        public TipoAlerta TipoAlerta { get; set; }
        public ObservableCollection<ItemCorrespondente> Atributos { get; set; } = new ObservableCollection<ItemCorrespondente>();

        /// <summary>The counterpart's name, empty when the row has none.</summary>
        public string ItemComparado => Entidade ? EntidadeComparada : LigacaoComparada;
    }
}
