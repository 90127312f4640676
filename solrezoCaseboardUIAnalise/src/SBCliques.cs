using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The clique-detection sidebar of the board: lists the board's cliques (groups of three or more
    /// entities all linked to each other, as large as they go, largest first). Picking one selects it
    /// and dims the rest of the board; closing the sidebar restores the opacity (FecharSideBar).
    /// </summary>
    public class SBCliques : UserControl
    {
        private readonly Board _board;
        private readonly ListBox _lista = new ListBox();

        public SBCliques(Board board)
        {
            _board = board;
            List<EntidadeVisual> entidades = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            var cliques = new List<List<EntidadeVisual>>();
            BronKerbosch(new List<EntidadeVisual>(), entidades, new List<EntidadeVisual>(), cliques);
            foreach (List<EntidadeVisual> clique in cliques.Where(c => c.Count >= 3).OrderByDescending(c => c.Count))
                _lista.Items.Add(new ListBoxItem { Content = $"{clique.Count}: " + string.Join(", ", clique.Select(ent => ent.Entidade.GetEtiqueta(true))), Tag = clique });
            _lista.SelectionChanged += (sender, e) => Destacar((_lista.SelectedItem as ListBoxItem)?.Tag as List<EntidadeVisual>);
            Content = _lista;
        }

        /// <summary>
        /// Maximal cliques: r is the clique being grown, p the entities that can still join it, x the
        /// ones already tried.
        /// </summary>
        private static void BronKerbosch(List<EntidadeVisual> r, List<EntidadeVisual> p, List<EntidadeVisual> x, List<List<EntidadeVisual>> cliques)
        {
            if (!p.Any() && !x.Any())
            {
                cliques.Add(r);
                return;
            }
            foreach (EntidadeVisual v in p.ToList())
            {
                List<EntidadeVisual> vizinhos = v.EntidadesLigadas;
                BronKerbosch(r.Append(v).ToList(), p.Intersect(vizinhos).ToList(), x.Intersect(vizinhos).ToList(), cliques);
                p.Remove(v);
                x.Add(v);
            }
        }

        private void Destacar(List<EntidadeVisual> clique)
        {
            if (clique == null) return;
            _board.RetirarSelecaoTodos();
            List<LigacaoVisual> ligacoes = _board.GetLigacoesVisuais().Where(lig => clique.Contains(lig.EntidadeVisualA) && clique.Contains(lig.EntidadeVisualB)).ToList();
            _board.GetEntidadesVisuais().ForEach(ent => ent.Opacity = clique.Contains(ent) ? 1 : 0.2);
            _board.GetLigacoesVisuais().ForEach(lig => lig.Opacity = ligacoes.Contains(lig) ? 1 : 0.2);
            _board.AdicionarASelecao(clique);
        }
    }
}
