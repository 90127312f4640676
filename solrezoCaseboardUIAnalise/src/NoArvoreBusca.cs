/*
 * A search-tree node holding one ObjetoPadrao and its child nodes.
 */
using System.Collections.Generic;

namespace _solrezo.Caseboard.UI.Analise
{
    public class NoArvoreBusca
    {
        public ObjetoPadrao no;
        public List<NoArvoreBusca> nosAbaixo = new List<NoArvoreBusca>();
    }

}
