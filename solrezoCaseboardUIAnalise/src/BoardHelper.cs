/*
 * Adds entities and links to a Board. Each entity becomes a visual at a random point. Each link is
 * drawn only if the board has no visual link with the same Guid yet.
 */
using System.Windows;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    internal static class BoardHelper
    {
        internal static void InserirObjetosNoBoard(
            Board board,
            List<Entidade> entidades,
            List<Ligacao> ligacoes)
        {
            if (entidades.Any())
            {
                // Random.Next excludes its upper bound, so both coordinates fall in 15 to 299.
                // Entities get no duplicate check, unlike the links below.
                var rand = new Random();
                entidades.ForEach((ent) => board.InserirEntidadeVisual(
                        ent,
                        new Point(rand.Next(15, 300), rand.Next(15, 300)),
                        false,
                        TipoEntidade.Icone,
                        false,
                        true));
            }

            if (ligacoes != null)
            {
                foreach (var ligacao in ligacoes)
                {
                    if (!board.GetLigacoesVisuais().Any(lig => lig.Ligacao.Guid == ligacao.Guid))
                    {
                        board.InserirLigacaoVisual(ligacao, true, true).Desenhar(false);
                    }
                }
            }
        }
    }
}
