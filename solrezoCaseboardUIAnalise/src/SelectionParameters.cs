/*
 * Options for a selection: whether entities or links are included, and which group names apply.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class SelectionParameters
    {
        public bool SelecionarEntidades { get; set; }

        public bool SelecionarLigacoes { get; set; }

        public List<string> GruposSelecionados { get; set; }
    }
}
