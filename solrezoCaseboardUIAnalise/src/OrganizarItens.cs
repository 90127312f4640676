using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Has no fields and only static members, so calls share state only through the Board and
    /// entities passed in and through App.ParametrosDistribuicao; nothing is kept between calls.
    /// </summary>
    public class OrganizarItens
    {
        #region +OrganizarLeque
        /// <summary>
        /// Fan layout over the whole board, computed by FRLayoutAlgorithm with the Leque distance
        /// setting and the false mode of InternalCompute.
        /// </summary>
        public static void OrganizarLeque(Board board)
        {
            // Theme lines are filtered out. The filtered list is used only for the empty check and
            // for ExcluirCantos, because the layout object below is handed the whole board.
            var entidadesVisuaisClonadas = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            // With no non-theme entity on the board, a warning is shown and nothing moves.
            if (!entidadesVisuaisClonadas.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuaisClonadas, board);

            // The layout object gets this dictionary in its constructor. After InternalCompute,
            // the loop below reads whatever points it stored, keyed by entity.
            Dictionary<EntidadeVisual, Point> VertexPositions = new Dictionary<EntidadeVisual, Point>();

            // The same DistanciaItens setting is passed for both distance arguments of the
            // constructor.
            FRLayoutAlgorithm layout = new FRLayoutAlgorithm(board, VertexPositions, App.ParametrosDistribuicao.Leque.DistanciaItens, App.ParametrosDistribuicao.Leque.DistanciaItens);
            // The false argument is the only difference from OrganizarLequeDelimitado, which
            // passes true.
            layout.InternalCompute(false);

            // Each stored point is the target for the top-left corner of the entity's image
            // rectangle, and the move is the difference from where that corner is now.
            foreach (KeyValuePair<EntidadeVisual, Point> p in VertexPositions)
            {
                // A point with a NaN coordinate is skipped, and that entity stays where it was.
                if (!Double.IsNaN(p.Value.X) && !Double.IsNaN(p.Value.Y))
                {
                    Double movimentarX = (p.Value.X - p.Key.RectImagemExibicao.TopLeft.X);
                    Double movimentarY = (p.Value.Y - p.Key.RectImagemExibicao.TopLeft.Y);

                    // Zero moves are skipped along with their link redraws. Example: target (120,
                    // 80) with the corner at (100, 80) moves 20 right and 0 down.
                    if (movimentarY != 0 || movimentarX != 0)
                    {
                        // Every link of a moved entity is redrawn right after the move, so its
                        // ends follow the new position.
                        p.Key.Movimentar(movimentarX, movimentarY);
                        foreach (var lig in p.Key.LigacoesVisuais)
                            lig.Desenhar();
                    }
                }
            }

            // Refresh order: invalidate the visual's measure, reposition the board and its
            // objects, recompute the imaginary square and scroll area, then fit the zoom.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            // The same refresh sequence runs a second time, starting from the positions and zoom
            // that the first ZoomFit left.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }
        #endregion

        #region +OrganizarLequeDelimitado
        /// <summary>
        /// Same steps as OrganizarLequeFan except for the LequeDelimitado distance setting and the
        /// true mode passed to InternalCompute.
        /// </summary>
        public static void OrganizarLequeDelimitado(Board board)
        {
            // Theme lines are excluded only from the empty check and ExcluirCantos, because the
            // layout object receives the board itself.
            var entidadesVisuaisClonadas = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            if (!entidadesVisuaisClonadas.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuaisClonadas, board);

            Dictionary<EntidadeVisual, Point> VertexPositions = new Dictionary<EntidadeVisual, Point>();

            // Both distance arguments take LequeDelimitado.DistanciaItens.
            FRLayoutAlgorithm layout = new FRLayoutAlgorithm(board, VertexPositions, App.ParametrosDistribuicao.LequeDelimitado.DistanciaItens, App.ParametrosDistribuicao.LequeDelimitado.DistanciaItens);
            // This mode flag is what separates this layout from OrganizarLeque.
            layout.InternalCompute(true);

            foreach (KeyValuePair<EntidadeVisual, Point> p in VertexPositions)
            {
                // NaN points leave their entity in place.
                if (!Double.IsNaN(p.Value.X) && !Double.IsNaN(p.Value.Y))
                {
                    Double movimentarX = (p.Value.X - p.Key.RectImagemExibicao.TopLeft.X);
                    Double movimentarY = (p.Value.Y - p.Key.RectImagemExibicao.TopLeft.Y);

                    // Only non-zero moves trigger Movimentar and the link redraws.
                    if (movimentarY != 0 || movimentarX != 0)
                    {
                        p.Key.Movimentar(movimentarX, movimentarY);
                        foreach (var lig in p.Key.LigacoesVisuais)
                            lig.Desenhar();
                    }
                }
            }

            // Two refresh-and-fit passes, as in OrganizarLeque.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }
        #endregion

        #region +OrganizarLequeCompacto
        /// <summary>
        /// Compact fan layout that runs KKLayoutAlgorithm once per group, largest group first,
        /// until every group has been handled.
        /// </summary>
        public static void OrganizarLequeCompacto(Board board)
        {
            // Groups come from SepararEntidadesEmGrupos with TipoEntidade.FormaGeometrica. If it
            // returns no group, the warning is shown and the board is untouched.
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // Unlike the fan layouts above, ExcluirCantos here gets every board entity, theme
            // lines included.
            Diagrama.ExcluirCantos(board.GetEntidadesVisuais(), board);

            do
            {
                // Linear scan for the largest remaining group. The strict > keeps the first of
                // equal-sized groups, so sizes [3, 5, 5] pick index 1.
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // A fresh dictionary for each group, so each pass moves only the entities the
                // layout stored for that group.
                Dictionary<EntidadeVisual, Point> VertexPositions = new Dictionary<EntidadeVisual, Point>();

                // The KK layout takes the ideal width and height, the multiplier factor and the
                // item distance from the LequeCompacto settings.
                KKLayoutAlgorithm layout = new KKLayoutAlgorithm(board, VertexPositions, App.ParametrosDistribuicao.LequeCompacto.LarguraIdeal, App.ParametrosDistribuicao.LequeCompacto.AlturaIdeal, App.ParametrosDistribuicao.LequeCompacto.FatorMultiplicador, App.ParametrosDistribuicao.LequeCompacto.DistanciaItens);

                // InternalCompute gets the chosen group's list, so that list decides which
                // entities are laid out in this pass.
                layout.InternalCompute(grupos[indiceMaiorGrupo]);

                foreach (KeyValuePair<EntidadeVisual, Point> p in VertexPositions)
                {
                    // NaN points leave their entity in place; other points become targets for the
                    // image rectangle's top-left.
                    if (!Double.IsNaN(p.Value.X) && !Double.IsNaN(p.Value.Y))
                    {
                        Double movimentarX = (p.Value.X - p.Key.RectImagemExibicao.TopLeft.X);
                        Double movimentarY = (p.Value.Y - p.Key.RectImagemExibicao.TopLeft.Y);

                        if (movimentarY != 0 || movimentarX != 0)
                        {
                            p.Key.Movimentar(movimentarX, movimentarY);
                            foreach (var lig in p.Key.LigacoesVisuais)
                                lig.Desenhar();
                        }
                    }
                }

                Double maiorX = grupos[indiceMaiorGrupo].Max(ent => ent.PosicaoTopRightAbsoluto.X);
                Double espacoEntreGrupos = App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaGrupos;

                // Removing the handled group makes the next pass pick the next largest. The
                // do-while ends once the list is empty and runs at least once, which the earlier
                // Any check makes valid.
                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            // Refresh and fit twice, as in the fan layouts.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }
        #endregion

        #region +OrganizarCircularCheio
        /// <summary>
        /// Force-directed layout of all non-theme entities in one system, computed by ARFLayout and
        /// applied with a fixed 10-unit offset.
        /// </summary>
        public static void OrganizarCircularCheio(Board board)
        {
            List<EntidadeVisual> entidadesVisuaisClonadas = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            // No non-theme entity: warning, no moves.
            if (!entidadesVisuaisClonadas.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuaisClonadas, board);

            // ARFLayout fills this map with a two-element [x, y] array per entity and updates
            // those arrays in place.
            Dictionary<EntidadeVisual, double[]> pos = new Dictionary<EntidadeVisual, double[]>();
            // Entities are passed in descending connection count. The fixed arguments are
            // attraction 1, step 0.001, stop threshold 1 and at most 400 passes, and the
            // rest-distance base is CircularCheio.DistanciaItens.
            ARFLayout(entidadesVisuaisClonadas.OrderByDescending(ent => ent.LigacoesVisuais.Count).ToList(), pos, App.ParametrosDistribuicao.CircularCheio.DistanciaItens, 1, 0.001, 1, 400);

            string text = "";

            foreach (var pItem in pos)
            {
                text = text + pItem.Value[0] + ";" + pItem.Value[1] + "\n";

                // NaN results leave that entity unmoved.
                if (!double.IsNaN(pItem.Value[0]) && !double.IsNaN(pItem.Value[1]))
                {
                    // The computed point is shifted 10 units right and down before it becomes the
                    // target for the image rectangle's top-left.
                    Double movimentarX = (pItem.Value[0] + 10 - pItem.Key.RectImagemExibicao.TopLeft.X);
                    Double movimentarY = (pItem.Value[1] + 10 - pItem.Key.RectImagemExibicao.TopLeft.Y);

                    if (movimentarY != 0 || movimentarX != 0)
                    {
                        pItem.Key.Movimentar(movimentarX, movimentarY);
                        foreach (var lig in pItem.Key.LigacoesVisuais)
                            lig.Desenhar();
                    }
                }
            }

            // Two refresh-and-fit passes, as in the other layouts.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Iterative spring-and-repulsion solver. Every pair of entities pulls or pushes toward the
        /// rest distance k. Linked pairs add an extra spring. Each entity moves by dt times its
        /// total force until the summed force is at most epsilon or the pass limit is reached.
        /// Results are written into pos as [x, y] arrays.
        /// </summary>
        public static void ARFLayout(List<EntidadeVisual> entidadesVisuais, Dictionary<EntidadeVisual, double[]> pos, double b = 80, double a = 1, double dt = 0.001, double epsilon = 1, int max_iter = 400)
        {
            double delta_pos;

            foreach (var entidade in entidadesVisuais)
            {
                // Seeds each entry from the entity's current top-left, so the run starts from the
                // present layout. A duplicate entity in the list only overwrites its own seed.
                pos[entidade] = new double[2] { entidade.PosicaoTopLeft.X, entidade.PosicaoTopLeft.Y };
            }

            // k is the rest distance between any two entities and grows with the square root of
            // the count. Example: b 80 with 4 entities gives 160.
            double k = b * Math.Sqrt(entidadesVisuais.Count);
            // Starts above epsilon so the first pass always runs.
            delta_pos = epsilon + 1;
            // Stops when the summed force falls to epsilon or below, or after max_iter passes. A
            // max_iter of 0 removes the pass limit.
            for (int iter = 0; delta_pos > epsilon && (max_iter == 0 || iter < max_iter); iter++)
            {
                delta_pos = 0;
                foreach (var e in pos)
                {
                    // Force on entity e from all others, accumulated fresh on each pass.
                    double[] force = new double[2] { 0, 0 };
                    foreach (var entre in pos)
                    {
                        if (entre.Key != e.Key)
                        {
                            (double[] path, double norm) = CalculaNormaEDistancia(e.Value, entre.Value);
                            // Each other entity adds path*(1 - k/norm): a pull when farther than
                            // k, a push when closer. Example: k 160 at distance 100 gives factor
                            // -0.6, a push of 60 units away from that entity.
                            double ithresKg = k / norm;
                            force[0] += path[0] - ithresKg * path[0];
                            force[1] += path[1] - ithresKg * path[1];
                        }
                    }

                    // Linked items that are not keys of pos, such as theme lines, add no spring.
                    foreach (EntidadeVisual entLigada in e.Key.EntidadesLigadas.Where(ent => pos.ContainsKey(ent)))
                    {
                        // Each linked entity adds a spring a*(other - self). With a 1 and a
                        // neighbour 50 units to the right, force x gains 50.
                        double[] path = pos[entLigada];
                        force[0] += a * (path[0] - e.Value[0]);
                        force[1] += a * (path[1] - e.Value[1]);
                    }

                    // Positions change at once, so entities handled later in the same pass already
                    // see this move.
                    e.Value[0] += dt * force[0];
                    e.Value[1] += dt * force[1];

                    // delta_pos sums the length of each force. CalculaNorma clamps that length, so
                    // each entity adds at least 0.00001.
                    delta_pos += CalculaNorma(force);
                }
            }
        }

        /// <summary>
        /// Returns the vector from A to B and its length. Example: A (0, 0) and B (3, 4) give ((3,
        /// 4), 5).
        /// </summary>
        private static (double[], double) CalculaNormaEDistancia(double[] posEntidadeA, double[] posEntidadeB)
        {
            double[] path = new double[2] { posEntidadeB[0] - posEntidadeA[0], posEntidadeB[1] - posEntidadeA[1] };
            return (path, CalculaNorma(path));
        }

        private static double CalculaNorma(double[] ponto)
        {
            // The length is clamped to 0.00001, so callers dividing by it never divide by zero;
            // coincident points get this tiny length.
            return Math.Max(Math.Sqrt(ponto[0] * ponto[0] + ponto[1] * ponto[1]), 0.00001);
        }

        /// <summary>
        /// Force step that seeds missing coordinates at random, walks entities by descending
        /// connection count on every pass, and measures convergence with absolute force components.
        /// The arrays have length dim, but only indices 0 and 1 are seeded.
        /// </summary>
        public static void ARFLayoutBackup(List<EntidadeVisual> entidadesVisuais, Dictionary<EntidadeVisual, double[]> pos, double weight = 2, double a = 1, double d = 70, double dt = 0.001, double epsilon = 0.00001, int max_iter = 800, int dim = 2)
        {
            Random random = new Random();
            foreach (var entidade in entidadesVisuais)
            {
                pos[entidade] = new double[dim];
                // A coordinate at or below zero is replaced by a random whole number from 0 to
                // 499, so each run can start differently.
                pos[entidade][0] = entidade.PosicaoTopLeft.X > 0 ? entidade.PosicaoTopLeft.X : random.Next(500);
                pos[entidade][1] = entidade.PosicaoTopLeft.Y > 0 ? entidade.PosicaoTopLeft.Y : random.Next(500);
            }

            // Starts above epsilon so at least one pass runs; a max_iter of 0 removes the pass
            // limit.
            double delta_pos = epsilon + 1;
            for (int iter = 0; delta_pos > epsilon && (max_iter == 0 || iter < max_iter); iter++)
            {
                delta_pos = 0;
                foreach (var e in entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                {
                    double[] force = new double[dim];
                    // Both the outer and the inner loop sort again by connection count on every
                    // pass.
                    foreach (var entre in entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                    {
                        if (entre != e)
                        {
                            double norm = 0;
                            for (int k = 0; k < dim; k++)
                            {
                                double x = pos[entre][k] - pos[e][k];
                                norm += x * x;
                                // The raw difference x goes into the force here; the next loop
                                // subtracts the scaled part.
                                force[k] += x;
                            }
                            norm = Math.Max(Math.Sqrt(norm), 0.00001);

                            // Together the two loops add x*(1 - d*sqrt(n)/norm) per axis, the same
                            // form as ARFLayout with d in place of b. Example: d 70 and 4 entities
                            // give 140/norm.
                            double ithresKg = d * Math.Sqrt(entidadesVisuais.Count) / norm;
                            for (int k = 0; k < dim; k++)
                            {
                                double x = pos[entre][k] - pos[e][k];
                                force[k] -= ithresKg * x;
                            }
                        }
                    }

                    foreach (LigacaoVisual g in e.LigacoesVisuais)
                    {
                        // Takes the end of the link that is not e. A link from e to itself is
                        // skipped below.
                        EntidadeVisual entLigada = g.EntidadeVisualA == e ? g.EntidadeVisualB : g.EntidadeVisualA;
                        if (entLigada != e)
                        {
                            // With the defaults a 1 and weight 2, this spring factor is 1*2 - 1 =
                            // 1.
                            double weightKew = a * weight - 1; //a = Constante de escala da atração  (Escalar)
                            for (int k = 0; k < dim; k++)
                            {
                                double x = pos[entLigada][k] - pos[e][k];
                                force[k] += weightKew * x;
                            }
                        }
                    }
                    for (int k = 0; k < dim; k++)
                    {
                        // Convergence adds absolute components, and each position moves right
                        // after its force is known.
                        delta_pos += Math.Abs(force[k]);
                        double z = dt * force[k];
                        pos[e][k] += z;
                    }
                }
            }
        }

        /// <summary>
        /// Force step that computes a pairwise term for each entity through CalculaNovaPosicao,
        /// sums it, and stores current minus dt times the sum as a fresh position array.
        /// </summary>
        public static void ARFLayoutNew(List<EntidadeVisual> entidadesVisuais, Dictionary<EntidadeVisual, double[]> positions, double weight = 2, double a = 1,
            double d = 70, double dt = 0.001, double epsilon = 0.0001, int max_iter = 200, int dim = 2)
        {
            foreach (var entidade in entidadesVisuais)
            {
                positions[entidade] = new double[dim];
                positions[entidade][0] = entidade.PosicaoTopLeft.X;
                positions[entidade][1] = entidade.PosicaoTopLeft.Y;
            }

            // threshold is fixed at 70 times the square root of the count, e.g. 140 for 4
            // entities; the d parameter does not enter it.
            double threshold = 70 * Math.Sqrt(entidadesVisuais.Count);
            Double I = 0;
            Int32 iteracao = 0;
            do
            {
                I = 0;
                foreach (EntidadeVisual entidade in entidadesVisuais)
                {
                    Double[] positionsAtual = new Double[2] { 0, 0 };
                    foreach (var entidadeInterna in entidadesVisuais)
                    {
                        if (entidade != entidadeInterna)
                        {
                            // Sums the pairwise terms from every other entity.
                            Double[] newPoistion = CalculaNovaPosicao(entidade, entidadeInterna, positions[entidade], positions[entidadeInterna], threshold);
                            positionsAtual[0] += newPoistion[0];
                            positionsAtual[1] += newPoistion[1];
                        }
                    }

                    double[] posicaoAtual = positions[entidade];
                    // New coordinates = current minus dt times the summed term.
                    positionsAtual[0] = posicaoAtual[0] - dt * positionsAtual[0];
                    positionsAtual[1] = posicaoAtual[1] - dt * positionsAtual[1];

                    I += CalculaNorma(positionsAtual);
                    // Replacing the array means entities handled later in this pass read the
                    // updated position.
                    positions[entidade] = positionsAtual;
                }
            } while (I > epsilon && (max_iter == 0 || ++iteracao < max_iter));

        }

        /// <summary>
        /// Pair weight: 0 for the same entity, 15 when A's EntidadesLigadas holds an entity with
        /// B's Entidade Guid, otherwise 1.
        /// </summary>
        private static Double SpringConstantK(EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB)
        {
            if (entidadeVisualA == entidadeVisualB)
                return 0;

            if (entidadeVisualA.EntidadesLigadas.Any(ent => ent.Entidade.Guid == entidadeVisualB.Entidade.Guid))
                return 15;

            return 1;
        }

        /// <summary>
        /// Returns (K - rho/norm) times the vector from A to B. Example: K 1, rho 140 and distance
        /// 70 give factor -1, so the result is A - B.
        /// </summary>
        private static Double[] CalculaNovaPosicao(EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB, Double[] posicaoEntidadeA, Double[] posicaoEntidadeB, Double rho)
        {
            Double[] positions = new Double[2];

            double K = SpringConstantK(entidadeVisualA, entidadeVisualB);
            (Double[] path, Double norm) = CalculaNormaEDistancia(posicaoEntidadeA, posicaoEntidadeB);

            norm = norm != 0 ? norm : 1;

            positions[0] = (K - (rho / norm)) * path[0];
            positions[1] = (K - (rho / norm)) * path[1];

            return positions;
        }
        #endregion

        #region +OrganizarCircularCheioPorGrupos
        /// <summary>
        /// Force layout per group, largest first. Each group is normalized to its own corner and
        /// placed to the right of the previous one.
        /// </summary>
        public static void OrganizarCircularCheioPorGrupos(Board board)
        {
            // ExcluirCantos covers every board entity before grouping.
            Diagrama.ExcluirCantos(board.GetEntidadesVisuais(), board);

            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            // No groups: warning, nothing moves.
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // left is the x where the next group starts; it grows after each group.
            Double left = 0;

            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                Dictionary<EntidadeVisual, double[]> pos = new Dictionary<EntidadeVisual, double[]>();
                // Same fixed solver arguments as OrganizarCircularCheio, with the rest-distance
                // base taken from CircularCheioPorGrupos.DistanciaItens.
                ARFLayout(grupos[indiceMaiorGrupo].OrderByDescending(ent => ent.LigacoesVisuais.Count).ToList(), pos, App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaItens, 1, 0.001, 1, 400);

                // The result is normalized so its smallest x lands at left + 10 and its smallest y
                // at 10. Example: a minimum x of -50 puts that entity at left + 10.
                var x = pos.Min(pos => pos.Value[0]);
                var y = pos.Min(pos => pos.Value[1]);

                foreach (var pItem in pos)
                {
                    if (!double.IsNaN(pItem.Value[0]) && !double.IsNaN(pItem.Value[1]))
                    {
                        // The target for the image rectangle's top-left is left + (x - minX) + 10,
                        // and y becomes (y - minY) + 10.
                        Double movimentarX = (left + pItem.Value[0] - x + 10 - pItem.Key.RectImagemExibicao.TopLeft.X);
                        Double movimentarY = (pItem.Value[1] - y + 10 - pItem.Key.RectImagemExibicao.TopLeft.Y);

                        if (movimentarY != 0 || movimentarX != 0)
                        {
                            pItem.Key.Movimentar(movimentarX, movimentarY);

                            foreach (var lig in pItem.Key.LigacoesVisuais)
                                lig.Desenhar();
                        }
                    }
                }

                // The next group starts DistanciaGrupos to the right of this group's rightmost
                // edge, measured after the moves.
                left = grupos[indiceMaiorGrupo].Max(ent => ent.PosicaoTopRightAbsoluto.X) + App.ParametrosDistribuicao.CircularCheioPorGrupos.DistanciaGrupos;
                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }
        #endregion

        #region +OrganizarCircular
        /// <summary>
        /// Puts every non-theme entity on one circle anchored at the origin.
        /// </summary>
        public static void OrganizarCircular(Board board)
        {
            var entidadesVisuaisClonadas = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            // No non-theme entity: warning, no moves.
            if (!entidadesVisuaisClonadas.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuaisClonadas, board);
            // top and left are 0, so the circle's centre sits one radius in from the origin.
            OrganizarCircular(board, entidadesVisuaisClonadas, 0, 0);
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Places entities evenly on one circle sized from their widths and a gap; the
        /// circumference sets the radius.
        /// </summary>
        public static void OrganizarCircular(Board board, List<EntidadeVisual> entidadesVisuais, decimal top, decimal left)
        {
            Double distancianciaItens = App.ParametrosDistribuicao.Circular.DistanciaItens;

            // The circumference is one gap plus each entity's width and gap. Example: 3 entities
            // of width 40 with gap 20 give 20 + 3*60 = 200.
            Double comprimento = distancianciaItens;
            foreach (var entidade in entidadesVisuais)
                comprimento += (entidade.Largura + distancianciaItens);

            // Radius from that circumference: 200/(2π) ≈ 31.8.
            var raio = comprimento / (2 * Math.PI);

            Double quantidadeDeItens = entidadesVisuais.Count();
            // An empty list leaves everything in place.
            if (quantidadeDeItens > 0)
            {
                // Angular step in degrees: 3 entities give 120.
                Double valorDoIncremento = 360 / quantidadeDeItens;

                Double x = raio;
                Double y = raio;
                // The centre sits one radius in from left and top, plus one gap down. left and top
                // are truncated to Int32 here, so 12.7 becomes 12.
                Point centro = new Point(Convert.ToDouble(x) + (Int32)left, Convert.ToDouble(y) + (Int32)top + distancianciaItens);

                Int32 i = 0;
                // Placement order comes from the board's FormaGeometrica groups, not from the
                // passed list. i keeps counting across groups, so all groups share one circle.
                List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
                foreach (var grupo in grupos)
                {
                    // Inside each group, better-connected entities come first.
                    foreach (var entidade in grupo.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                    {
                        // Angles run 360, 240, 120 for three entities. With x = cx - r·sin and y =
                        // cy - r·cos, i 0 lands straight above the centre and i 1 near (cx +
                        // 0.87r, cy + 0.5r), clockwise on a y-down canvas.
                        Double angulo = 360 - (i * valorDoIncremento);
                        Double posX = centro.X + -1 * (Convert.ToDouble(raio) * Math.Sin((Convert.ToDouble(angulo) * Math.PI / 180)));
                        Double posY = centro.Y + -1 * (Convert.ToDouble(raio) * Math.Cos((Convert.ToDouble(angulo) * Math.PI / 180)));

                        // The image rectangle's top-left goes on the circle point.
                        entidade.Movimentar(posX - entidade.RectImagemExibicao.X, posY - entidade.RectImagemExibicao.Y);

                        foreach (var lig in entidade.LigacoesVisuais)
                            lig.Desenhar();

                        i++;
                    }
                }
            }
        }
        #endregion

        #region +OrganizarCircularGrupos
        //Desenha os grupos em circulo
        public static void OrganizarCircularGrupos(Board board)
        {
            // One circle per group, largest group first, each circle to the right of the last.
            var grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // left carries the next circle's left edge, as returned by the overload.
            Decimal left = 0;
            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // Every circle gets top 0, so all circles start at the same height.
                left = OrganizarCircularGrupos(board, grupos[indiceMaiorGrupo], 0, left);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Places one group on a circle using decimal arithmetic and returns the x where the next
        /// circle should start.
        /// </summary>
        public static Decimal OrganizarCircularGrupos(Board board, List<EntidadeVisual> entidadesVisuais, Decimal top, Decimal left)
        {
            // ExcluirCantos runs per group here, not once for the board.
            Caseboard.UI.Analise.Diagrama.ExcluirCantos(entidadesVisuais, board);


            Decimal distancianciaItens = Convert.ToDecimal(App.ParametrosDistribuicao.CircularPorGrupos.DistanciaItens);

            Decimal comprimento = distancianciaItens;
            foreach (var entidade in entidadesVisuais)
                comprimento += (Convert.ToDecimal(entidade.Largura) + distancianciaItens);

            // Uses a decimal value of π so the radius stays in decimal until it is converted for
            // the sine and cosine.
            Decimal raio = comprimento / (2 * 3.14159265358979M);

            Decimal quantidadeDeItens = entidadesVisuais.Count();
            Decimal x = raio, y = raio;
            if (quantidadeDeItens > 0)
            {
                Decimal valorDoIncremento = Convert.ToDecimal((Convert.ToDecimal(360) / quantidadeDeItens));
                // The centre is one radius in from left and top plus one gap down; left and top
                // are truncated to Int32.
                Point centro = new Point((Convert.ToDouble(x) + (Int32)left), (Convert.ToDouble(y) + (Int32)top + (double)Convert.ToDouble(distancianciaItens)));

                Int32 i = 0;
                // Ascending connection count here, unlike the descending order in
                // OrganizarCircular, so the least connected entity gets the top spot.
                foreach (var entidade in entidadesVisuais.OrderBy(ent => ent.LigacoesVisuais.Count))
                {
                    Decimal angulo = 360 - (i * valorDoIncremento);
                    Double posX = centro.X + -1 * (Convert.ToDouble(raio) * Math.Sin((Convert.ToDouble(angulo) * Math.PI / 180)));
                    Double posY = centro.Y + -1 * (Convert.ToDouble(raio) * Math.Cos((Convert.ToDouble(angulo) * Math.PI / 180)));

                    entidade.Movimentar(posX - entidade.RectImagemExibicao.X, posY - entidade.RectImagemExibicao.Y);

                    i++;
                }

                // Links are redrawn only after every entity of the group has moved, so each link
                // is drawn with both ends in place.
                foreach (var entidade in entidadesVisuais.OrderBy(ent => ent.LigacoesVisuais.Count))
                    foreach (var lig in entidade.LigacoesVisuais)
                        lig.Desenhar();
            }

            // Returns this left plus the diameter plus DistanciaGrupos; radius 31.8 and a gap of
            // 50 give left + 113.6. An empty list still advances by the gap over π plus
            // DistanciaGrupos.
            return left + (x * 2) + Convert.ToDecimal(App.ParametrosDistribuicao.CircularPorGrupos.DistanciaGrupos);
        }
        #endregion

        #region +OrganizarCircularHierarquico
        /// <summary>
        /// Radial rings per group, largest first. A central entity sits at the origin and its
        /// neighbours fill outward rings breadth-first, then each group is shifted to its own x
        /// range.
        /// </summary>
        public static void OrganizarCircularHierarquico(Board board)
        {
            // ExcluirCantos covers every board entity before grouping.
            Caseboard.UI.Analise.Diagrama.ExcluirCantos(board.GetEntidadesVisuais(), board);

            var grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Double left = 0;

            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                Dictionary<EntidadeVisual, Point> VertexPositions = new Dictionary<EntidadeVisual, Point>();
                // A copy of the group is passed, because ExecutarCircularHierarquico and
                // GetEntidadesLigadas remove entities from the list they receive.
                ExecutarCircularHierarquico(new List<EntidadeVisual>(grupos[indiceMaiorGrupo]), VertexPositions);

                // Points are relative to the central entity at (0, 0). Subtracting the smallest x
                // puts the group's leftmost point on left, while y is kept, so every group's
                // centre shares y 0.
                var x = VertexPositions.Min(pos => pos.Value.X);
                var y = VertexPositions.Min(pos => pos.Value.Y);

                // Entities not reached through links from the centre get no entry and are not
                // moved.
                foreach (KeyValuePair<EntidadeVisual, Point> p in VertexPositions)
                {
                    if (!Double.IsNaN(p.Value.X) && !Double.IsNaN(p.Value.Y))
                    {
                        Double movimentarX = (left + p.Value.X - x - p.Key.RectImagemExibicao.TopLeft.X);
                        Double movimentarY = (p.Value.Y - p.Key.RectImagemExibicao.TopLeft.Y);

                        if (movimentarY != 0 || movimentarX != 0)
                        {
                            p.Key.Movimentar(movimentarX, movimentarY);
                            foreach (var lig in p.Key.LigacoesVisuais)
                                lig.Desenhar();
                        }
                    }
                }

                // The next group starts twice DistanciaGrupos to the right of the largest
                // bottom-right x among the entities placed.
                left = VertexPositions.Keys.Max(pos => pos.PosicaoBottonRightAbsoluto.X) + (App.ParametrosDistribuicao.CircularHierarquico.DistanciaGrupos * 2);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Breadth-first placement on rings around a central entity. Each dequeued entry places the
        /// children of one already-placed entity. Ring 1 is spread around the centre, and deeper
        /// rings fan out from their parent's point by an angle derived from the parent's angle.
        /// </summary>
        private static void ExecutarCircularHierarquico(List<EntidadeVisual> entidadesVisuais, Dictionary<EntidadeVisual, Point> VertexPositions)
        {
            // The centre is the selected entity with the most connections; without a selection,
            // the entity with the most connections overall.
            var entidadeVisualCentral = entidadesVisuais.Where(ent => ent.Selecionado).OrderByDescending(ent => ent.LigacoesVisuais.Count).FirstOrDefault();
            if (entidadeVisualCentral == null)
                entidadeVisualCentral = entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count).FirstOrDefault();

            // An empty list leaves VertexPositions empty.
            if (entidadeVisualCentral == null)
                return;

            // Removed so no link can claim the centre as a child.
            entidadesVisuais.Remove(entidadeVisualCentral);
            VertexPositions[entidadeVisualCentral] = new Point(0, 0);
            Int32 nivelAtual = 1;

            Double distanciaInicial = Convert.ToDouble(App.ParametrosDistribuicao.CircularHierarquico.DistanciaItens);
            Double fatorDistanciamento = Convert.ToDouble(App.ParametrosDistribuicao.CircularHierarquico.FatorDistanciamentoAvancoNiveis);

            // Each queue entry pairs a placed parent with its unplaced children and their level;
            // the centre's children are level 1.
            Queue<KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>> fila = new Queue<KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>>();
            // Angle in degrees of every placed entity except the centre; it is the base angle for
            // that entity's own children.
            Dictionary<EntidadeVisual, double> VertexThetaPositions = new Dictionary<EntidadeVisual, double>();
            // Parent of each placed entity, so level 3 and deeper can compare parent and
            // grandparent angles.
            Dictionary<EntidadeVisual, EntidadeVisual> EntidadesPais = new Dictionary<EntidadeVisual, EntidadeVisual>();
            fila.Enqueue(new KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>(entidadeVisualCentral, (GetEntidadesLigadas(entidadeVisualCentral, entidadesVisuais), nivelAtual)));

            // Keyed by int. Key 2 holds the number of entities on ring 1, and key k + 2 sums the
            // children of the level-k parents. Key 1 holds the placeholder 1, which Produtorio
            // multiplies in without effect.
            Hashtable qtEntidadesPorNivel = new Hashtable();
            qtEntidadesPorNivel[nivelAtual] = nivelAtual; //valor temporario que nao interfere no calculo

            string text = "";

            while (fila.Any())
            {
                // Computed before the dequeue, so it uses the level of the entry handled on the
                // previous pass, or 1 on the first. Ring radius = DistanciaItens +
                // FatorDistanciamentoAvancoNiveis × that level.
                Double raioAtual = distanciaInicial + (fatorDistanciamento * nivelAtual);

                var atual = fila.Dequeue();
                nivelAtual = atual.Value.Item2;
                // Level 1 holds only the centre's entry, whose children spread evenly around the
                // origin.
                if (nivelAtual == 1)
                {
                    Int32 i = 1;
                    // The count of the centre's children is stored under key 2 for the ring-2
                    // angle formula.
                    Int32 qtEntidadesNoNivel = atual.Value.Item1.Count;
                    qtEntidadesPorNivel[nivelAtual + 1] = qtEntidadesNoNivel;
                    // Children are visited by descending connection count, so the best-connected
                    // one gets angle 0.
                    foreach (var filho in atual.Value.Item1.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                    {
                        Double thetaAtual = CalcularThetaCamada1(i, qtEntidadesNoNivel);

                        VertexThetaPositions[filho] = thetaAtual;
                        text = text + filho.EtiquetaVisual.TextoFormatado.Text + ";" + thetaAtual + "\n";

                        EntidadesPais[filho] = atual.Key;

                        // Ring-1 points are measured from the origin, which is the centre's
                        // position.
                        VertexPositions[filho] = (new Point(raioAtual * Math.Cos(thetaAtual * Math.PI / 180), raioAtual * Math.Sin(thetaAtual * Math.PI / 180)));

                        // Claims this child's unplaced neighbours now and removes them from the
                        // candidates, so no later parent takes them.
                        var filhosDoFilho = GetEntidadesLigadas(filho, entidadesVisuais);
                        if (filhosDoFilho.Any())
                        {
                            fila.Enqueue(new KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>(filho, (filhosDoFilho, nivelAtual + 1)));
                            // Adds this child's children to the count two keys up; several parents
                            // on the same ring add into the same key.
                            if (!qtEntidadesPorNivel.ContainsKey(nivelAtual + 2))
                                qtEntidadesPorNivel[nivelAtual + 2] = filhosDoFilho.Count;
                            else
                                qtEntidadesPorNivel[nivelAtual + 2] = (Int32)qtEntidadesPorNivel[nivelAtual + 2] + filhosDoFilho.Count;
                        }

                        i++;
                    }
                }
                else if (nivelAtual == 2)
                {
                    Int32 i = 1;
                    Int32 qtEntidadesNoNivel = atual.Value.Item1.Count;
                    foreach (var filho in atual.Value.Item1.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                    {
                        // fk is the value under key 2, the number of entities on ring 1.
                        Int32 fk = (Int32)qtEntidadesPorNivel[nivelAtual];

                        // The angle fans around the parent's angle; see CalcularThetaCamada2.
                        Double thetaAtual = CalcularThetaCamada2(VertexThetaPositions[atual.Key], fk, i, qtEntidadesNoNivel);

                        VertexThetaPositions[filho] = thetaAtual;
                        text = text + filho.EtiquetaVisual.TextoFormatado.Text + ";" + thetaAtual + "\n";

                        EntidadesPais[filho] = atual.Key;

                        Point posPai = VertexPositions[atual.Key];
                        // Ring 2 and deeper are placed relative to the parent's point, not the
                        // origin.
                        VertexPositions[filho] = (new Point(posPai.X + raioAtual * Math.Cos(thetaAtual * Math.PI / 180), posPai.Y + raioAtual * Math.Sin(thetaAtual * Math.PI / 180)));

                        var filhosDoFilho = GetEntidadesLigadas(filho, entidadesVisuais);
                        if (filhosDoFilho.Any())
                        {
                            fila.Enqueue(new KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>(filho, (filhosDoFilho, nivelAtual + 1)));
                            if (!qtEntidadesPorNivel.ContainsKey(nivelAtual + 2))
                                qtEntidadesPorNivel[nivelAtual + 2] = filhosDoFilho.Count;
                            else
                                qtEntidadesPorNivel[nivelAtual + 2] = (Int32)qtEntidadesPorNivel[nivelAtual + 2] + filhosDoFilho.Count;
                        }

                        i++;
                    }
                }
                else
                {
                    Int32 i = 1;
                    Int32 qtEntidadesNoNivel = atual.Value.Item1.Count;
                    foreach (var filho in atual.Value.Item1.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                    {
                        Int32 fk_1 = (Int32)qtEntidadesPorNivel[nivelAtual];

                        // Needs the grandparent's angle as well, looked up through EntidadesPais;
                        // the fan width comes from Produtorio over the counts up to this level.
                        Double thetaAtual = CalcularThetaCamada3OuMaior(VertexThetaPositions[atual.Key], VertexThetaPositions[EntidadesPais[atual.Key]], qtEntidadesPorNivel, i, qtEntidadesNoNivel, nivelAtual);

                        VertexThetaPositions[filho] = thetaAtual;
                        text = text + filho.EtiquetaVisual.TextoFormatado.Text + ";" + thetaAtual + "\n";

                        EntidadesPais[filho] = atual.Key;

                        Point posPai = VertexPositions[atual.Key];
                        // The point is the parent's point plus the ring radius in the computed
                        // direction.
                        VertexPositions[filho] = (new Point(posPai.X + raioAtual * Math.Cos(thetaAtual * Math.PI / 180), posPai.Y + raioAtual * Math.Sin(thetaAtual * Math.PI / 180)));

                        var filhosDoFilho = GetEntidadesLigadas(filho, entidadesVisuais);
                        if (filhosDoFilho.Any())
                        {
                            fila.Enqueue(new KeyValuePair<EntidadeVisual, (List<EntidadeVisual>, Int32)>(filho, (filhosDoFilho, nivelAtual + 1)));
                            if (!qtEntidadesPorNivel.ContainsKey(nivelAtual + 2))
                                qtEntidadesPorNivel[nivelAtual + 2] = filhosDoFilho.Count;
                            else
                                qtEntidadesPorNivel[nivelAtual + 2] = (Int32)qtEntidadesPorNivel[nivelAtual + 2] + filhosDoFilho.Count;
                        }

                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the other ends of the reference entity's links that are still candidates,
        /// removing each from the candidate list. A second link to the same entity finds it already
        /// gone, so it is listed once.
        /// </summary>
        private static List<EntidadeVisual> GetEntidadesLigadas(EntidadeVisual entidadeVisualReferencia, List<EntidadeVisual> entidadesVisuaisPossiveis)
        {
            List<EntidadeVisual> entidadesLigadas = new List<EntidadeVisual>();

            foreach (var lig in entidadeVisualReferencia.LigacoesVisuais)
            {
                EntidadeVisual entidadeTemp = lig.EntidadeVisualA == entidadeVisualReferencia ? lig.EntidadeVisualB : lig.EntidadeVisualA;
                if (entidadesVisuaisPossiveis.Contains(entidadeTemp))
                {
                    entidadesLigadas.Add(entidadeTemp);
                    entidadesVisuaisPossiveis.Remove(entidadeTemp);
                }
            }

            return entidadesLigadas;
        }

        /// <summary>
        /// Spaces ring 1 evenly in whole degrees with integer division: n1 7 gives 0, 51, 102 and
        /// so on, since 360/7 truncates to 51.
        /// </summary>
        private static double CalcularThetaCamada1(int i, int n1)
        {
            return (2) * (i - 1) * 180 / n1;
        }

        /// <summary>
        /// A lone child keeps its parent's angle. Otherwise the children fan across the parent's
        /// angle ± 180/f0; example theta1 90, f0 4, n2 3 gives 45, 90, 135. Both divisions are
        /// integer divisions.
        /// </summary>
        private static double CalcularThetaCamada2(double theta1, int f0, int i, int n2)
        {
            if (n2 == 1)
                return theta1;

            return theta1 - (180 / f0) + ((2 * (i - 1) * 180) / ((n2 - 1) * f0));
        }

        /// <summary>
        /// A lone child keeps the parent angle. If the parent's angle is below the grandparent's,
        /// children step upward from it; if above, downward; if equal, they fan evenly around it.
        /// Step = 360·(i-1) / ((nd-1) · Produtorio up to level d), in integer division.
        /// </summary>
        private static double CalcularThetaCamada3OuMaior(double thetad_1, double thetad_2, Hashtable fk, int i, int nd, int d)
        {
            Int32 k = d;
            if (nd == 1)
                return thetad_1;

            if (thetad_1 < thetad_2)
                return thetad_1 + (((2) * (i - 1) * 180) / ((nd - 1) * Produtorio(fk, 1, k)));

            if (thetad_1 > thetad_2)
                return thetad_1 - (((2) * (i - 1) * 180) / ((nd - 1) * Produtorio(fk, 1, k)));

            return thetad_1 - (180 / Produtorio(fk, 1, k)) + ((2 * (i - 1) * 180) / ((nd - 1) * Produtorio(fk, 1, k)));
        }

        /// <summary>
        /// Multiplies values[indiceInicial] through values[indiceFinal], then divides by half the
        /// last value when that half (integer) is positive. Example values 1, 4, 6 under keys 1 to
        /// 3: product 24, 6/2 = 3, result 8; a last value of 0 or 1 leaves the product undivided.
        /// </summary>
        private static int Produtorio(Hashtable valores, int indiceInicial, int indiceFinal)
        {
            int produtorio = 1;
            for (var i = indiceInicial; i <= indiceFinal; i++)
                produtorio *= (Int32)valores[i];

            if (((Int32)valores[indiceFinal] / 2) > 0)
                return (produtorio / ((Int32)valores[indiceFinal] / 2));

            return produtorio;
        }
        #endregion

        #region +OrganizarArvore
        /// <summary>
        /// Tree layout per group, largest first. Each tree is built from links, placed top-down,
        /// and followed by the next tree further right.
        /// </summary>
        public static void OrganizarArvore(Board board)
        {
            var grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // left is the x where the next tree's slot starts.
            Double left = 0;
            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // OrganizarArvoreDoGrupo places the group with its slot starting at left and
                // returns where the next tree starts.
                left = OrganizarArvoreDoGrupo(grupos[indiceMaiorGrupo], left, board);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Builds a tree from one group's links, places it starting at left with its root at y 0,
        /// and returns the next group's start x.
        /// </summary>
        public static Double OrganizarArvoreDoGrupo(List<EntidadeVisual> entidadesVisuais, Double left, Board board)
        {
            Diagrama.ExcluirCantos(entidadesVisuais, board);

            List<EntidadeArvore> entidadesVisuaisArvores = new List<EntidadeArvore>();
            // Shared across the whole recursion. An entity recorded here is never added as a child
            // again, so each entity appears once in the tree.
            Hashtable entidadesVisuaisUtilizadas = new Hashtable();

            EntidadeArvore entidadeArvore = new EntidadeArvore
            {
                NivelArvore = 0,
                LeftReferencia = left
            };
            // A selected entity in the group becomes the root; otherwise the one with the most
            // connections.
            entidadeArvore.EntidadeVisual = entidadesVisuais.Where(ent => ent.Selecionado).FirstOrDefault();

            if (entidadeArvore.EntidadeVisual == null)
                entidadeArvore.EntidadeVisual = entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count).First();

            entidadeArvore.LarguraEntidade = entidadeArvore.EntidadeVisual.Largura;
            entidadeArvore.Etiqueta = entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text;
            // The root is marked as used before building, so no descendant lists it as a child.
            entidadesVisuaisUtilizadas[entidadeArvore.EntidadeVisual] = 0;

            // LarguraFilhos is the total width the root's child subtrees need.
            entidadeArvore.LarguraFilhos = MontarEstruturaDaArvore(entidadeArvore, entidadesVisuais, entidadesVisuaisArvores, entidadesVisuaisUtilizadas);

            // The root starts at level 0 and y 0, the same y origin for every group.
            OrganizarNivelArvoreNoBoard(new List<EntidadeArvore> { entidadeArvore }, 0, left, 0);

            // Advances by the root's slot, the larger of its own width and its subtree width.
            return left + Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) + App.ParametrosDistribuicao.Arvore.DistanciaGrupos;
        }

        /// <summary>
        /// Places a row of siblings left to right in slots as wide as their subtrees. Each entity
        /// is first centred on its slot, its children are placed one level lower, and then the
        /// entity is recentred over the span its children actually take.
        /// </summary>
        public static void OrganizarNivelArvoreNoBoard(List<EntidadeArvore> entidadesArvore, Int32 nivelAtual, Double leftReferencia, Double topReferencia)
        {
            List<EntidadeArvore> entidadesDoNivelAtual = new List<EntidadeArvore>();
            Double left = leftReferencia;
            Int32 proximoNivel = nivelAtual + 1;
            foreach (var entidadeArvore in entidadesArvore)
            {
                // Each slot is max(own width, subtree width), and the entity is first centred on
                // it. Example: slot 190 at left 0 gives centre 95.
                Double leftCentral = left + Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) / 2;

                double movimentarX = 0;
                double movimentarY = 0;
                // Centring uses the visible part: the event box for CaixaDeEvento, the highlight
                // rectangle when Destacado, the label when shown and wider than that rectangle,
                // otherwise the image. Its top goes on topReferencia.
                if (entidadeArvore.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectCaixaDeEvento.X + entidadeArvore.EntidadeVisual.RectCaixaDeEvento.Width / 2);
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectCaixaDeEvento.TopLeft.Y;
                }
                else if (entidadeArvore.EntidadeVisual.Destacado)
                {
                    if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectDestaque.Width)
                    {
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                    }
                    else
                    {
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectDestaque.X + entidadeArvore.EntidadeVisual.RectDestaque.Width / 2);
                    }
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectDestaque.TopLeft.Y;
                }
                else
                {
                    if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectImagemExibicao.Width)
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                    else
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectImagemExibicao.X + (entidadeArvore.EntidadeVisual.RectImagemExibicao.Width / 2));
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectImagemExibicao.TopLeft.Y;
                }

                // Only non-zero moves are applied.
                if (movimentarY != 0 || movimentarX != 0)
                    entidadeArvore.EntidadeVisual.Movimentar(movimentarX, movimentarY);

                // Children built by MontarEstruturaDaArvore all carry this level plus one, so the
                // filter keeps each of them; LeftReferencia records this slot's left.
                foreach (EntidadeArvore filho in entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel))
                {
                    filho.LeftReferencia = left;
                    entidadesDoNivelAtual.Add(filho);
                }

                // The children's row sits one vertical distance lower.
                Double topoNovoNivel = topReferencia + App.ParametrosDistribuicao.Arvore.DistanciaVerticalItens;
                if (entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Any())
                {
                    // Children are laid out first, inside this slot's left edge, so the parent can
                    // then be recentred over them.
                    OrganizarNivelArvoreNoBoard(entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).ToList(), proximoNivel, left, topoNovoNivel);

                    // Span from the children's leftmost left edge to their rightmost right edge,
                    // read after placement. The parent's visible part then moves horizontally to
                    // its midpoint; children spanning 0 to 210 put the parent's centre at 105.
                    Double xMenor = entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Min(ent => ent.EntidadeVisual.PosicaoTopLeftAbsoluto.X);
                    Double xMaior = entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Max(ent => ent.EntidadeVisual.PosicaoTopRightAbsoluto.X);

                    Double meioX = (xMenor + xMaior) / 2;

                    if (entidadeArvore.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectCaixaDeEvento.X + entidadeArvore.EntidadeVisual.RectCaixaDeEvento.Width / 2);
                    }
                    else if (entidadeArvore.EntidadeVisual.Destacado)
                    {
                        if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectDestaque.Width)
                        {
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                        }
                        else
                        {
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectDestaque.X + entidadeArvore.EntidadeVisual.RectDestaque.Width / 2);
                        }
                    }
                    else
                    {
                        if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectImagemExibicao.Width)
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                        else
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectImagemExibicao.X + entidadeArvore.EntidadeVisual.RectImagemExibicao.Width / 2);
                    }

                    // Only the horizontal recentre happens here; the vertical position was set
                    // above.
                    if (movimentarX != 0)
                        entidadeArvore.EntidadeVisual.Movimentar(movimentarX, 0);

                }

                // The next sibling's slot starts after this slot plus the horizontal gap.
                left += Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) + App.ParametrosDistribuicao.Arvore.DistanciaHorizontalItens;
            }

        }

        /// <summary>
        /// Builds one tree level from the node's links and returns the width its children need.
        /// Children come from links, not from entidadesVisuais, and the Hashtable shared with the
        /// caller keeps any entity from being added twice.
        /// </summary>
        public static double MontarEstruturaDaArvore(EntidadeArvore entidadeArvore, List<EntidadeVisual> entidadesVisuais, List<EntidadeArvore> entidadesVisuaisArvores, Hashtable entidadesVisuaisUtilizadas)
        {
            // No links: a leaf with subtree width 0, so its slot is its own width.
            if (entidadeArvore.EntidadeVisual.LigacoesVisuais.Count == 0)
                return 0;

            Double largura = 0;
            Int32 i = 0;
            // All unused neighbours become children before any recursion, so a neighbour linked to
            // both this node and one of its children stays with this node.
            foreach (var lig in entidadeArvore.EntidadeVisual.LigacoesVisuais)
            {
                // Whichever end of the link is not this node becomes the child.
                if (lig.EntidadeVisualA == entidadeArvore.EntidadeVisual)
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualB))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualB] = 0;

                        EntidadeArvore entidadeFilha = new EntidadeArvore
                        {
                            EntidadeVisual = lig.EntidadeVisualB,
                            NivelArvore = entidadeArvore.NivelArvore + 1,
                            Etiqueta = lig.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidadeFilha.LarguraEntidade = entidadeFilha.EntidadeVisual.Largura;
                        entidadeArvore.EntidadesFilhas.Add(entidadeFilha);
                    }
                }
                else
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualA))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualA] = 0;

                        EntidadeArvore entidade = new EntidadeArvore()
                        {
                            EntidadeVisual = lig.EntidadeVisualA,
                            NivelArvore = entidadeArvore.NivelArvore + 1,
                            Etiqueta = lig.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidade.LarguraEntidade = entidade.EntidadeVisual.Largura;
                        entidadeArvore.EntidadesFilhas.Add(entidade);
                    }
                }
            }

            // Width is the sum of each child's max(own width, subtree width), plus a horizontal
            // gap between consecutive children. Example: 3 children add two gaps.
            foreach (var entidade in entidadeArvore.EntidadesFilhas)
            {
                entidade.LarguraFilhos = MontarEstruturaDaArvore(entidade, entidadesVisuais, entidadesVisuaisArvores, entidadesVisuaisUtilizadas);
                // Example: children 40, 60 with a subtree of 100, and 30, with gap 20, give 40 +
                // 20 + 100 + 20 + 30 = 190.
                largura += Math.Max(entidade.LarguraEntidade, entidade.LarguraFilhos);

                if (i < entidadeArvore.EntidadesFilhas.Count - 1)
                    largura += App.ParametrosDistribuicao.Arvore.DistanciaHorizontalItens;

                i++;
            }

            return largura;
        }
        #endregion

        #region +OrganizarHierarquia
        /// <summary>
        /// Org-chart layout per group, largest first: tree placement plus right-angle bends on each
        /// parent-child link.
        /// </summary>
        public static void OrganizarHierarquia(Board board)
        {
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // left is the x where the next hierarchy's slot starts.
            Double left = 0;
            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // Places the group and returns where the next group starts.
                left = OrganizarHierarquiaDoGrupo(grupos[indiceMaiorGrupo], left, board);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Builds and places one hierarchy as OrganizarArvoreDoGrupo does, using the Hierarquia
        /// distances, then adds bends to the parent-child links.
        /// </summary>
        public static Double OrganizarHierarquiaDoGrupo(List<EntidadeVisual> entidadesVisuais, Double left, Board board)
        {
            Diagrama.ExcluirCantos(entidadesVisuais, board);

            List<EntidadeArvore> entidadesVisuaisArvores = new List<EntidadeArvore>();
            Hashtable entidadesVisuaisUtilizadas = new Hashtable();

            EntidadeArvore entidadeArvore = new EntidadeArvore
            {
                NivelArvore = 0,
                LeftReferencia = left
            };
            // A selected entity becomes the root; otherwise the one with the most connections.
            entidadeArvore.EntidadeVisual = entidadesVisuais.Where(ent => ent.Selecionado).FirstOrDefault();

            if (entidadeArvore.EntidadeVisual == null)
                entidadeArvore.EntidadeVisual = entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count).First();

            entidadeArvore.LarguraEntidade = entidadeArvore.EntidadeVisual.Largura;
            entidadeArvore.Etiqueta = entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text;
            // The root is marked as used so it is never re-added as a descendant.
            entidadesVisuaisUtilizadas[entidadeArvore.EntidadeVisual] = 0;

            entidadeArvore.LarguraFilhos = MontarEstruturaDaHierarquia(entidadeArvore, entidadesVisuais, entidadesVisuaisArvores, entidadesVisuaisUtilizadas);

            OrganizarNivelHierarquiaNoBoard(board, new List<EntidadeArvore> { entidadeArvore }, 0, left, 0);
            
            // Runs after placement because the bends are computed from final centres. It starts
            // with no parent at top 0, matching the placement's top.
            RealinharEntidadesHierarquia(board, null, new List<EntidadeArvore> { entidadeArvore }, 0, 0);

            // Advances by the root's slot, the larger of its own width and its subtree width, plus
            // DistanciaGrupos.
            return left + Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) + App.ParametrosDistribuicao.Hierarquia.DistanciaGrupos;
        }

        /// <summary>
        /// Same construction as MontarEstruturaDaArvore, with gaps taken from
        /// Hierarquia.DistanciaHorizontalItens.
        /// </summary>
        public static double MontarEstruturaDaHierarquia(EntidadeArvore entidadeArvoreAtual, List<EntidadeVisual> entidadesVisuais, List<EntidadeArvore> entidadesVisuaisArvores, Hashtable entidadesVisuaisUtilizadas)
        {
            if (entidadeArvoreAtual.EntidadeVisual.LigacoesVisuais.Count == 0)
                return 0;

            Double largura = 0;
            Int32 i = 0;
            // Every unused neighbour is claimed before recursion, so shared neighbours attach to
            // the shallower node.
            foreach (var lig in entidadeArvoreAtual.EntidadeVisual.LigacoesVisuais)
            {
                if (lig.EntidadeVisualA == entidadeArvoreAtual.EntidadeVisual)
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualB))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualB] = 0;

                        EntidadeArvore entidadeFilha = new EntidadeArvore
                        {
                            EntidadeVisual = lig.EntidadeVisualB,
                            NivelArvore = entidadeArvoreAtual.NivelArvore + 1,
                            Etiqueta = lig.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidadeFilha.LarguraEntidade = entidadeFilha.EntidadeVisual.Largura;
                        entidadeArvoreAtual.EntidadesFilhas.Add(entidadeFilha);
                    }
                }
                else
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualA))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualA] = 0;

                        EntidadeArvore entidade = new EntidadeArvore()
                        {
                            EntidadeVisual = lig.EntidadeVisualA,
                            NivelArvore = entidadeArvoreAtual.NivelArvore + 1,
                            Etiqueta = lig.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidade.LarguraEntidade = entidade.EntidadeVisual.Largura;
                        entidadeArvoreAtual.EntidadesFilhas.Add(entidade);
                    }
                }
            }

            foreach (var entidade in entidadeArvoreAtual.EntidadesFilhas)
            {
                entidade.LarguraFilhos = MontarEstruturaDaHierarquia(entidade, entidadesVisuais, entidadesVisuaisArvores, entidadesVisuaisUtilizadas);
                // Each child adds its slot width, with a gap between consecutive children only;
                // two children of 50 with gap 30 give 130.
                largura += Math.Max(entidade.LarguraEntidade, entidade.LarguraFilhos);

                if (i < entidadeArvoreAtual.EntidadesFilhas.Count - 1)
                    largura += App.ParametrosDistribuicao.Hierarquia.DistanciaHorizontalItens;

                i++;
            }

            return largura;
        }

        /// <summary>
        /// Places siblings in subtree-wide slots, recurses to the next level, then recentres each
        /// parent over its children, as OrganizarNivelArvoreNoBoard does with the Hierarquia
        /// distances.
        /// </summary>
        public static void OrganizarNivelHierarquiaNoBoard(Board board, List<EntidadeArvore> entidadesArvore, Int32 nivelAtual, Double leftReferencia, Double topReferencia)
        {
            List<EntidadeArvore> entidadesDoNivelAtual = new List<EntidadeArvore>();
            Double left = leftReferencia;
            Int32 proximoNivel = nivelAtual + 1;
            foreach (var entidadeArvore in entidadesArvore)
            {
                // The slot's centre is the first target for the entity's visible part.
                Double leftCentral = left + Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) / 2;

                double movimentarX = 0;
                double movimentarY = 0;
                // The visible part is chosen in this order: event box, highlight rectangle, label
                // when shown and wider, image.
                if (entidadeArvore.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectCaixaDeEvento.X + entidadeArvore.EntidadeVisual.RectCaixaDeEvento.Width / 2);
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectCaixaDeEvento.TopLeft.Y;
                }
                else if (entidadeArvore.EntidadeVisual.Destacado)
                {
                    if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectDestaque.Width)
                    {
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                    }
                    else
                    {
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectDestaque.X + entidadeArvore.EntidadeVisual.RectDestaque.Width / 2);
                    }
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectDestaque.TopLeft.Y;
                }
                else
                {
                    if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectImagemExibicao.Width)
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                    else
                        movimentarX = leftCentral - (entidadeArvore.EntidadeVisual.RectImagemExibicao.X + (entidadeArvore.EntidadeVisual.RectImagemExibicao.Width / 2));
                    movimentarY = topReferencia - entidadeArvore.EntidadeVisual.RectImagemExibicao.TopLeft.Y;
                }

                if (movimentarY != 0 || movimentarX != 0)
                    entidadeArvore.EntidadeVisual.Movimentar(movimentarX, movimentarY);

                foreach (EntidadeArvore filho in entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel))
                {
                    filho.LeftReferencia = left;
                    entidadesDoNivelAtual.Add(filho);
                }

                // Child tops are this top plus DistanciaVerticalItens, the same step
                // RealinharEntidadesHierarquia uses when computing bends.
                Double topoNovoNivel = topReferencia + App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens;
                if (entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Any())
                {
                    // Children are placed before the parent is recentred over their actual span.
                    OrganizarNivelHierarquiaNoBoard(board, entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).ToList(), proximoNivel, left, topoNovoNivel);

                    // Recentring reads absolute positions after the children have moved.
                    Double xMenor = entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Min(ent => ent.EntidadeVisual.PosicaoTopLeftAbsoluto.X);
                    Double xMaior = entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).Max(ent => ent.EntidadeVisual.PosicaoTopRightAbsoluto.X);

                    Double meioX = (xMenor + xMaior) / 2;

                    if (entidadeArvore.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectCaixaDeEvento.X + entidadeArvore.EntidadeVisual.RectCaixaDeEvento.Width / 2);
                    }
                    else if (entidadeArvore.EntidadeVisual.Destacado)
                    {
                        if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectDestaque.Width)
                        {
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                        }
                        else
                        {
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectDestaque.X + entidadeArvore.EntidadeVisual.RectDestaque.Width / 2);
                        }
                    }
                    else
                    {
                        if (entidadeArvore.EntidadeVisual.ExibirEtiqueta && entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width > entidadeArvore.EntidadeVisual.RectImagemExibicao.Width)
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.EtiquetaVisual.TextoFormatado.Width / 2) - entidadeArvore.EntidadeVisual.EtiquetaVisual.PosicaoTopLeft.X;
                        else
                            movimentarX = meioX - (entidadeArvore.EntidadeVisual.RectImagemExibicao.X + entidadeArvore.EntidadeVisual.RectImagemExibicao.Width / 2);
                    }

                    if (movimentarX != 0)
                        entidadeArvore.EntidadeVisual.Movimentar(movimentarX, 0);

                }

                // The next sibling's slot follows this slot and the horizontal gap.
                left += Math.Max(entidadeArvore.LarguraEntidade, entidadeArvore.LarguraFilhos) + App.ParametrosDistribuicao.Hierarquia.DistanciaHorizontalItens;
            }
        }

        /// <summary>
        /// Walks the tree top-down and gives each parent-child link two bends at a shared height
        /// above the child, so the link runs down from the parent, across, and down into the child.
        /// </summary>
        private static void RealinharEntidadesHierarquia(Board board, EntidadeVisual entidadeAcima, List<EntidadeArvore> entidadesArvore, Int32 nivelAtual, Double topReferencia)
        {
            foreach (var entidadeArvore in entidadesArvore)
            {
                if (entidadeAcima != null)
                {
                    // Bend height is the child level's top minus 0.4 of the vertical distance.
                    // With distance 100, children at top 100 get bends at y 60, one under the
                    // parent's centre x.
                    Point ponto = new Point(entidadeAcima.PontoCentral.X, topReferencia - (App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens * 0.4));
                    // Only links joining the parent and this child get bends.
                    foreach (var lig in entidadeAcima.LigacoesVisuais.Where(lig => lig.EntidadeVisualA == entidadeArvore.EntidadeVisual || lig.EntidadeVisualB == entidadeArvore.EntidadeVisual))
                    {
                        // Bends are added from end A toward end B: when the parent is A its bend
                        // comes first, and when it is B the child's bend comes first.
                        if (lig.EntidadeVisualA == entidadeAcima)
                        {
                            CantoVisual cantoVisual = new CantoVisual(lig, ponto);
                            lig.CantosVisuais.Add(cantoVisual);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisual);

                            Point pontoVisualB = new Point(entidadeArvore.EntidadeVisual.PontoCentral.X, ponto.Y);
                            CantoVisual cantoVisualB = new CantoVisual(lig, pontoVisualB);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);
                        }
                        else if (lig.EntidadeVisualB == entidadeAcima)
                        {
                            Point pontoVisualA = new Point(entidadeArvore.EntidadeVisual.PontoCentral.X, ponto.Y);
                            CantoVisual cantoVisualA = new CantoVisual(lig, pontoVisualA);
                            lig.CantosVisuais.Add(cantoVisualA);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualA);

                            CantoVisual cantoVisualB = new CantoVisual(lig, ponto);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);
                        }
                        // Redraws the link once its two bends are in place.
                        lig.Desenhar();
                    }

                }

                Int32 proximoNivel = nivelAtual + 1;
                Double topoNovoNivel = topReferencia + App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens;
                // Recurses with this entity as the parent, at the next level's top.
                RealinharEntidadesHierarquia(board, entidadeArvore.EntidadeVisual, entidadeArvore.EntidadesFilhas.Where(ent => ent.NivelArvore == proximoNivel).ToList(), proximoNivel, topoNovoNivel);
            }
        }

        /// <summary>
        /// Gives every link that has no bends two bends half a vertical distance below its upper
        /// end, one under each end's centre x.
        /// </summary>
        private static void ReorganizarLigacoesSemCantoHierarquia(Board board)
        {
            var ligacoesSemCantos = board.GetLigacoesVisuais().Where(lig => lig.CantosVisuais.Count == 0).ToList();
            foreach (var lig in ligacoesSemCantos)
            {
                // Links whose ends share the image top y, or the image left x, stay straight.
                if (lig.EntidadeVisualA.RectImagemExibicao.Y != lig.EntidadeVisualB.RectImagemExibicao.Y)
                {
                    if (lig.EntidadeVisualA.RectImagemExibicao.X != lig.EntidadeVisualB.RectImagemExibicao.X)
                    {
                        if (lig.EntidadeVisualA.RectImagemExibicao.Y < lig.EntidadeVisualB.RectImagemExibicao.Y)
                        {
                            // A is the upper end here. Example: A's centre at (100, 50), B's at
                            // (300, 200) and distance 100 give bends (100, 100) and (300, 100).
                            Point pontoVisualA = new Point(lig.EntidadeVisualA.PontoCentral.X, lig.EntidadeVisualA.PontoCentral.Y + (App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualA = new CantoVisual(lig, pontoVisualA);
                            lig.CantosVisuais.Add(cantoVisualA);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualA);

                            Point pontoVisualB = new Point(lig.EntidadeVisualB.PontoCentral.X, lig.EntidadeVisualA.PontoCentral.Y + (App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualB = new CantoVisual(lig, pontoVisualB);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);

                            lig.Desenhar();
                        }
                        else
                        {
                            // B is the upper end here, so both bends sit half the distance below
                            // B's centre.
                            Point pontoVisualA = new Point(lig.EntidadeVisualA.PontoCentral.X, lig.EntidadeVisualB.PontoCentral.Y + (App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualA = new CantoVisual(lig, pontoVisualA);
                            lig.CantosVisuais.Add(cantoVisualA);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualA);

                            Point pontoVisualB = new Point(lig.EntidadeVisualB.PontoCentral.X, lig.EntidadeVisualB.PontoCentral.Y + (App.ParametrosDistribuicao.Hierarquia.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualB = new CantoVisual(lig, pontoVisualB);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);

                            lig.Desenhar();
                        }
                    }
                }
            }
        }
        #endregion

        #region +OrganizarMapaMental
        /// <summary>
        /// Mind-map layout per group, largest first: the root in the middle, branches split between
        /// a left and a right side, then the next map further right.
        /// </summary>
        public static void OrganizarMapaMental(Board board)
        {
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // left is the x where the next map starts.
            Double left = 0;
            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // Places the group and returns the next map's start x.
                left = OrganizarMapaMentalDoGrupo(grupos[indiceMaiorGrupo], left, board);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Builds a mind-map tree from links and splits the root's children into left and right
        /// sides of similar height. It centres the shorter side against the taller one, places
        /// everything, and shifts the group right if the left side crossed left.
        /// </summary>
        public static Double OrganizarMapaMentalDoGrupo(List<EntidadeVisual> entidadesVisuais, Double left, Board board)
        {
            Diagrama.ExcluirCantos(entidadesVisuais, board);

            List<EntidadeMapaMental> entidadesVisuaisMapasMentais = new List<EntidadeMapaMental>();
            Hashtable entidadesVisuaisUtilizadas = new Hashtable();

            // The root is marked "C", for the centre; its children later get "E" or "D".
            EntidadeMapaMental entidadeMapaMental = new EntidadeMapaMental
            {
                NivelMapaMental = 0,
                Lado = "C"
            };
            // A selected entity becomes the root; otherwise the one with the most connections.
            entidadeMapaMental.EntidadeVisual = entidadesVisuais.Where(ent => ent.Selecionado).FirstOrDefault();

            if (entidadeMapaMental.EntidadeVisual == null)
                entidadeMapaMental.EntidadeVisual = entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count).First();

            entidadeMapaMental.AlturaEntidade = entidadeMapaMental.EntidadeVisual.Altura;
            entidadeMapaMental.Etiqueta = entidadeMapaMental.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text;
            // The root is marked as used so no branch re-adds it.
            entidadesVisuaisUtilizadas[entidadeMapaMental.EntidadeVisual] = 0;

            (entidadeMapaMental.AlturaFilhos, entidadeMapaMental.AlturaFilhosSemDistanciamento) = MontarEstruturaDoMapaMental(entidadeMapaMental, entidadesVisuais, entidadesVisuaisMapasMentais, entidadesVisuaisUtilizadas);

            // The left side gets the children chosen by DividirEstidadesDireitaEsquerda. It
            // receives them sorted by max(height, AlturaFilhos) with a budget of half the root's
            // AlturaFilhosSemDistanciamento, and returns indices into that sorted order.
            List<Int32> indicesEsquerda = new List<Int32>();
            indicesEsquerda = DividirEstidadesDireitaEsquerda(entidadeMapaMental.EntidadesFilhas.OrderBy(ent => Math.Max(ent.AlturaEntidade, ent.AlturaFilhos)).ToList(), indicesEsquerda, entidadeMapaMental.AlturaFilhosSemDistanciamento / 2, -1);

            Double alturaEsquerda = 0;
            Double alturaDireita = 0;
            Int32 iEnt = 0;

            // Same sort as above, so the index iEnt matches the chosen indices.
            foreach (var ent in entidadeMapaMental.EntidadesFilhas.OrderBy(ent => Math.Max(ent.AlturaEntidade, ent.AlturaFilhos)))
            {
                if (indicesEsquerda.Contains(iEnt))
                {
                    ent.Lado = "E";
                    alturaEsquerda += Math.Max(ent.AlturaEntidade, ent.AlturaFilhos);
                }
                else
                {
                    ent.Lado = "D";
                    alturaDireita += Math.Max(ent.AlturaEntidade, ent.AlturaFilhos);
                }
                iEnt++;
            }

            Double topEsquerda = 0;
            Double topDireita = 0;

            // The shorter side starts lower by half the height difference so the two sides are
            // centred on each other; left 50 and right 130 give topEsquerda 40.
            if (alturaEsquerda > alturaDireita)
            {
                topDireita = (alturaEsquerda - alturaDireita) / 2;
            }
            else
            {
                topEsquerda = (alturaDireita - alturaEsquerda) / 2;
            }

            // Places the root and, recursively, every branch.
            OrganizarNivelMapaMentalNoBoard(board, entidadeMapaMental, 0, left, topEsquerda, topDireita);

            // Left-side branches are shifted so the group does not start before left.
            Double deslocamentoEsquerda = left - entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X);
            if (deslocamentoEsquerda > 0)
                foreach (var entVisual in entidadesVisuais)
                    entVisual.Movimentar(deslocamentoEsquerda, 0);

            // The next map starts DistanciaGrupos to the right of this map's rightmost edge after
            // the shift.
            return entidadesVisuais.Max(ent => ent.PosicaoTopRightAbsoluto.X) + App.ParametrosDistribuicao.MapaMental.DistanciaGrupos;
        }

        /// <summary>
        /// Builds one level of the mind-map tree from links and returns two totals for the
        /// children. The first counts a gap for each non-last leaf and feeds placement. The second
        /// counts each leaf's height and feeds the side split.
        /// </summary>
        public static (double, double) MontarEstruturaDoMapaMental(EntidadeMapaMental entidadeMapaMentalAtual, List<EntidadeVisual> entidadesVisuais, List<EntidadeMapaMental> entidadesVisuaisMapaMental, Hashtable entidadesVisuaisUtilizadas)
        {
            // No links: both totals are 0.
            if (entidadeMapaMentalAtual.EntidadeVisual.LigacoesVisuais.Count == 0)
                return (0, 0);

            // All unused neighbours are claimed before recursion, through the Hashtable shared
            // with the caller.
            foreach (var lig in entidadeMapaMentalAtual.EntidadeVisual.LigacoesVisuais)
            {
                if (lig.EntidadeVisualA == entidadeMapaMentalAtual.EntidadeVisual)
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualB))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualB] = 0;

                        EntidadeMapaMental entidadeFilha = new EntidadeMapaMental
                        {
                            EntidadeVisual = lig.EntidadeVisualB,
                            NivelMapaMental = entidadeMapaMentalAtual.NivelMapaMental + 1,
                            Etiqueta = lig.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidadeFilha.AlturaEntidade = entidadeFilha.EntidadeVisual.Altura;
                        entidadeMapaMentalAtual.EntidadesFilhas.Add(entidadeFilha);
                    }
                }
                else
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualA))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualA] = 0;

                        EntidadeMapaMental entidade = new EntidadeMapaMental()
                        {
                            EntidadeVisual = lig.EntidadeVisualA,
                            NivelMapaMental = entidadeMapaMentalAtual.NivelMapaMental + 1,
                            Etiqueta = lig.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidade.AlturaEntidade = entidade.EntidadeVisual.Altura;
                        entidadeMapaMentalAtual.EntidadesFilhas.Add(entidade);
                    }
                }
            }

            if (entidadeMapaMentalAtual.EntidadesFilhas.Any())
            {
                foreach (var entFilho in entidadeMapaMentalAtual.EntidadesFilhas)
                    (entFilho.AlturaFilhos, entFilho.AlturaFilhosSemDistanciamento) = MontarEstruturaDoMapaMental(entFilho, entidadesVisuais, entidadesVisuaisMapaMental, entidadesVisuaisUtilizadas);

                Double alturaMaxMinDistanciamento = 0;
                Double alturaMaxDistanciamento = 0;
                foreach (var filho in entidadeMapaMentalAtual.EntidadesFilhas)
                {
                    // A child with children adds its own two totals.
                    if (filho.EntidadesFilhas.Any())
                    {
                        alturaMaxMinDistanciamento += filho.AlturaFilhos;
                        alturaMaxDistanciamento += filho.AlturaFilhosSemDistanciamento;
                    }
                    else
                    {
                        // A leaf adds its height to both totals only when it is the last child;
                        // other leaves add the vertical distance to the first total and their
                        // height to the second. Three leaves of height 30 with distance 50 give
                        // (50 + 50 + 30, 90) = (130, 90).
                        if (filho == entidadeMapaMentalAtual.EntidadesFilhas.Last())
                        {
                            alturaMaxMinDistanciamento += filho.EntidadeVisual.Altura;
                            alturaMaxDistanciamento += filho.EntidadeVisual.Altura;
                        }
                        else
                        {
                            alturaMaxMinDistanciamento += App.ParametrosDistribuicao.MapaMental.DistanciaVerticalItens;
                            alturaMaxDistanciamento += filho.EntidadeVisual.Altura;
                        }
                    }
                }
                return (alturaMaxMinDistanciamento, alturaMaxDistanciamento);
            }

            // Links exist but all ends were already used: both totals are 0.
            return (0, 0);
        }

        /// <summary>
        /// Places one node by its side and recurses into its children, passing the running top of
        /// each side from call to call. Returns the deepest next-level number reached and the
        /// updated left and right tops.
        /// </summary>
        public static (Int32, Double, Double) OrganizarNivelMapaMentalNoBoard(Board board, EntidadeMapaMental entidadeMapaMental, Int32 nivelAtual, Double leftReferencia, Double topReferenciaEsquerda, Double topReferenciaDireita)
        {
            Int32 proximoNivel = nivelAtual + 1;
            Int32 topoNovoNivel = proximoNivel;
            double movimentarX = 0;
            double movimentarY = 0;

            if (entidadeMapaMental.Lado == "C")
            {
                // Root x is leftReferencia, since its level is 0. Its y is half the taller side's
                // total, the middle of that side.
                movimentarX = leftReferencia + (nivelAtual * App.ParametrosDistribuicao.MapaMental.DistanciaHorizontalItens);
                Double alturaAuxEsquerda = entidadeMapaMental.EntidadesFilhas.Where(ent => ent.Lado == "E").Sum(ent => Math.Max(ent.AlturaEntidade, ent.AlturaFilhos));
                movimentarY = Math.Max(entidadeMapaMental.EntidadesFilhas.Where(ent => ent.Lado == "D").Sum(ent => Math.Max(ent.AlturaEntidade, ent.AlturaFilhos)), alturaAuxEsquerda) / 2;
            }
            else if (entidadeMapaMental.Lado == "D")
            {
                // The right side moves further right by the horizontal distance per level; level 2
                // with distance 150 sits at left + 300.
                movimentarX = leftReferencia + (nivelAtual * App.ParametrosDistribuicao.MapaMental.DistanciaHorizontalItens);
                if (entidadeMapaMental.EntidadesFilhas.Any())
                {
                    // With children, the entity is centred on its children's band: top +
                    // AlturaFilhos/2 - own height/2.
                    movimentarY = topReferenciaDireita + (entidadeMapaMental.AlturaFilhos / 2) - (entidadeMapaMental.AlturaEntidade / 2);
                }
                else
                {
                    // A leaf's AlturaFilhos is 0 from MontarEstruturaDoMapaMental, so it lands at
                    // the side's current top.
                    movimentarY = topReferenciaDireita + (entidadeMapaMental.AlturaFilhos / 2);
                }

            }
            else if (entidadeMapaMental.Lado == "E")
            {
                // The left side mirrors the right, moving further left per level.
                movimentarX = leftReferencia - (nivelAtual * App.ParametrosDistribuicao.MapaMental.DistanciaHorizontalItens);
                if (entidadeMapaMental.EntidadesFilhas.Any())
                {
                    movimentarY = topReferenciaEsquerda + (entidadeMapaMental.AlturaFilhos / 2) - (entidadeMapaMental.AlturaEntidade / 2);
                }
                else
                {
                    movimentarY = topReferenciaEsquerda + (entidadeMapaMental.AlturaFilhos / 2);
                }

            }

            double movX = 0;
            double movY = 0;
            // The computed point is the target for the top-left of the visible rectangle: event
            // box, highlight, or image.
            if (entidadeMapaMental.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                movX = movimentarX - entidadeMapaMental.EntidadeVisual.RectCaixaDeEvento.TopLeft.X;
                movY = movimentarY - entidadeMapaMental.EntidadeVisual.RectCaixaDeEvento.TopLeft.Y;
            }
            else if (entidadeMapaMental.EntidadeVisual.Destacado)
            {
                movX = movimentarX - entidadeMapaMental.EntidadeVisual.RectDestaque.TopLeft.X;
                movY = movimentarY - entidadeMapaMental.EntidadeVisual.RectDestaque.TopLeft.Y;
            }
            else
            {
                movX = movimentarX - entidadeMapaMental.EntidadeVisual.RectImagemExibicao.TopLeft.X;
                movY = movimentarY - entidadeMapaMental.EntidadeVisual.RectImagemExibicao.TopLeft.Y;
            }

            if (movY != 0 || movX != 0)
                entidadeMapaMental.EntidadeVisual.Movimentar(movX, movY);

            List<EntidadeMapaMental> entidadesDoNivelAtual = new List<EntidadeMapaMental>();

            foreach (EntidadeMapaMental filho in entidadeMapaMental.EntidadesFilhas.Where(ent => ent.NivelMapaMental == proximoNivel))
                entidadesDoNivelAtual.Add(filho);

            if (entidadeMapaMental.EntidadesFilhas.Where(ent => ent.NivelMapaMental == proximoNivel).Any())
            {
                // Children go by fewest children, then smallest height. Each call returns the
                // updated side tops, and the next sibling starts from them.
                foreach (var entFilho in entidadeMapaMental.EntidadesFilhas.Where(ent => ent.NivelMapaMental == proximoNivel).OrderBy(ent => ent.EntidadesFilhas.Count).ThenBy(ent => ent.AlturaEntidade))
                {
                    // Below the root, children take the parent's side; the root's children already
                    // have E or D.
                    if (entidadeMapaMental.Lado == "E" || entidadeMapaMental.Lado == "D")
                        entFilho.Lado = entidadeMapaMental.Lado;
                    (topoNovoNivel, topReferenciaEsquerda, topReferenciaDireita) = OrganizarNivelMapaMentalNoBoard(board, entFilho, proximoNivel, leftReferencia, topReferenciaEsquerda, topReferenciaDireita);
                }
            }
            else if (entidadeMapaMental.Lado == "E")
            {
                // A leaf advances its side's top by the vertical distance only, matching how
                // MontarEstruturaDoMapaMental counts non-last leaves.
                topReferenciaEsquerda = topReferenciaEsquerda + App.ParametrosDistribuicao.MapaMental.DistanciaVerticalItens;
            }
            else if (entidadeMapaMental.Lado == "D")
            {
                topReferenciaDireita = topReferenciaDireita + App.ParametrosDistribuicao.MapaMental.DistanciaVerticalItens;
            }
            return (topoNovoNivel, topReferenciaEsquerda, topReferenciaDireita);
        }
        /// <summary>
        /// Greedily picks indices from the start of the sorted list while the running sum of
        /// max(AlturaEntidade, AlturaFilhosSemDistanciamento) stays within tamanhoMaximo. For leaf
        /// heights 20, 30, 50, 80 and budget 90, it picks indices 0 and 1 (total 50); adding 50
        /// would exceed 90.
        /// </summary>
        private static List<Int32> DividirEstidadesDireitaEsquerda(List<EntidadeMapaMental> entidades, List<Int32> indicesSelecionados, Double tamanhoMaximo, Int32 posicaoAtual)
        {
            for (Int32 i = 0; i < entidades.Count; i++)
            {
                // Each call restarts at index 0 and skips chosen indices, so only the first
                // unchosen index is tried; the first one that does not fit ends the selection.
                if (!indicesSelecionados.Contains(i))
                {
                    if (somarValores(entidades, indicesSelecionados) + Math.Max(entidades[i].AlturaEntidade, entidades[i].AlturaFilhosSemDistanciamento) <= tamanhoMaximo)
                    {
                        indicesSelecionados.Add(i);
                        return DividirEstidadesDireitaEsquerda(entidades, indicesSelecionados, tamanhoMaximo, i);
                    }
                    else
                    {
                        return indicesSelecionados;
                    }
                }
            }
            return indicesSelecionados;
        }
        /// <summary>
        /// Sums max(AlturaEntidade, AlturaFilhosSemDistanciamento) over the chosen indices, the
        /// same measure the split compares against its budget.
        /// </summary>
        private static Double somarValores(List<EntidadeMapaMental> entidades, List<Int32> indicesSelecionados)
        {
            Double valor = 0;
            foreach (var i in indicesSelecionados)
            {
                valor = valor + Math.Max(entidades[i].AlturaEntidade, entidades[i].AlturaFilhosSemDistanciamento);
            }
            return valor;
        }

        /// <summary>
        /// Walks the mind-map tree and gives each link of a parent that has no bends a single bend
        /// at the parent's centre x and the other end's vertical centre.
        /// </summary>
        private static void RealinharEntidadesMapaMental(Board board, EntidadeMapaMental entidadeMapaMentalAtual)
        {
            foreach (EntidadeMapaMental entidadeMapaMental in entidadeMapaMentalAtual.EntidadesFilhas)
            {
                foreach (var lig in entidadeMapaMentalAtual.EntidadeVisual.LigacoesVisuais.Where(lig => lig.EntidadeVisualA == entidadeMapaMentalAtual.EntidadeVisual || lig.EntidadeVisualB == entidadeMapaMentalAtual.EntidadeVisual))
                {
                    // Only links without bends get one, so repeating this for each child still
                    // adds at most one bend per link.
                    if (!lig.CantosVisuais.Any())
                    {
                        Point ponto;
                        // The bend sits at the current entity's centre x and at the vertical
                        // centre of the other end's image.
                        if (lig.EntidadeVisualA == entidadeMapaMentalAtual.EntidadeVisual)
                            ponto = new Point(entidadeMapaMentalAtual.EntidadeVisual.PontoCentral.X, lig.EntidadeVisualB.RectImagemExibicao.Y + (lig.EntidadeVisualB.RectImagemExibicao.Height / 2));
                        else
                            ponto = new Point(entidadeMapaMentalAtual.EntidadeVisual.PontoCentral.X, lig.EntidadeVisualA.RectImagemExibicao.Y + (lig.EntidadeVisualA.RectImagemExibicao.Height / 2));

                        CantoVisual cantoVisual = new CantoVisual(lig, ponto);
                        lig.CantosVisuais.Add(cantoVisual);
                        board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisual);
                        lig.Desenhar();
                    }
                }

                RealinharEntidadesMapaMental(board, entidadeMapaMental);
            }
        }
        #endregion

        #region +OrganizarIdentado
        /// <summary>
        /// Indented-list layout per group, largest first: each level is indented by a fixed step,
        /// and each group follows the previous one along x.
        /// </summary>
        public static void OrganizarIdentado(Board board)
        {
            List<List<EntidadeVisual>> grupos = Diagrama.SepararEntidadesEmGrupos(board, TipoEntidade.FormaGeometrica);
            if (!grupos.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }
            // Although named top, this running value is passed to OrganizarIdentacaoDoGrupo as its
            // left, so groups advance along x, each starting at y 0.
            Double top = 0;
            do
            {
                Int32 indiceMaiorGrupo = -1;
                Int32 quantidadeMaiorGrupo = 0;
                for (Int32 i = 0; i < grupos.Count; i++)
                {
                    if (grupos[i].Count > quantidadeMaiorGrupo)
                    {
                        quantidadeMaiorGrupo = grupos[i].Count;
                        indiceMaiorGrupo = i;
                    }
                }

                // Returns the next group's start x.
                top = OrganizarIdentacaoDoGrupo(grupos[indiceMaiorGrupo], top, board);

                grupos.RemoveAt(indiceMaiorGrupo);

            } while (grupos.Count > 0);

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Builds an indented tree from links, places it from y 0 downward, adds bends, and returns
        /// the next group's x.
        /// </summary>
        public static Double OrganizarIdentacaoDoGrupo(List<EntidadeVisual> entidadesVisuais, Double left, Board board)
        {
            Diagrama.ExcluirCantos(entidadesVisuais, board);

            List<EntidadeIdentacao> entidadesVisuaisTemp = new List<EntidadeIdentacao>();
            Hashtable entidadesUtilizadas = new Hashtable();

            EntidadeIdentacao entidadeIdentacao = new EntidadeIdentacao
            {
                NivelIdentacao = 0,
            };
            // A selected entity becomes the root; otherwise the one with the most connections.
            entidadeIdentacao.EntidadeVisual = entidadesVisuais.Where(ent => ent.Selecionado).FirstOrDefault();

            if (entidadeIdentacao.EntidadeVisual == null)
                entidadeIdentacao.EntidadeVisual = entidadesVisuais.OrderByDescending(ent => ent.LigacoesVisuais.Count).First();

            entidadeIdentacao.AlturaEntidade = entidadeIdentacao.EntidadeVisual.Altura;
            entidadeIdentacao.Etiqueta = entidadeIdentacao.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text;
            // The root is marked as used so no descendant re-adds it.
            entidadesUtilizadas[entidadeIdentacao.EntidadeVisual] = 0;

            entidadeIdentacao.AlturaFilhos = MontarEstruturaDaIdentacao(entidadeIdentacao, entidadesVisuais, entidadesVisuaisTemp, entidadesUtilizadas);

            (Int32 qtIdentações, Double topoNovoGrupo) = OrganizarNivelIdentacaoNoBoard(board, entidadeIdentacao, 0, left, 0);

            // Runs after placement so bends use the final positions.
            RealinharEntidadesIdentacao(board, entidadeIdentacao);

            // Advances by the indentation count times the horizontal step plus DistanciaGrupos; 3
            // levels with step 30 and gap 100 give left + 190.
            return left + (qtIdentações * App.ParametrosDistribuicao.Identado.DistanciaHorizontalItens) + (App.ParametrosDistribuicao.Identado.DistanciaGrupos);
        }

        /// <summary>
        /// Builds one level of the indented tree and returns the children's total height. As in the
        /// other builders, all unused neighbours are claimed before recursion.
        /// </summary>
        public static double MontarEstruturaDaIdentacao(EntidadeIdentacao entidadeIdentacaoAtual, List<EntidadeVisual> entidadesVisuais, List<EntidadeIdentacao> entidadesVisuaisIdentacao, Hashtable entidadesVisuaisUtilizadas)
        {
            if (entidadeIdentacaoAtual.EntidadeVisual.LigacoesVisuais.Count == 0)
                return 0;

            foreach (var lig in entidadeIdentacaoAtual.EntidadeVisual.LigacoesVisuais)
            {
                if (lig.EntidadeVisualA == entidadeIdentacaoAtual.EntidadeVisual)
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualB))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualB] = 0;

                        EntidadeIdentacao entidadeFilha = new EntidadeIdentacao
                        {
                            EntidadeVisual = lig.EntidadeVisualB,
                            NivelIdentacao = entidadeIdentacaoAtual.NivelIdentacao + 1,
                            Etiqueta = lig.EntidadeVisualB.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidadeFilha.AlturaEntidade = entidadeFilha.EntidadeVisual.Altura;
                        entidadeIdentacaoAtual.EntidadesFilhas.Add(entidadeFilha);
                    }
                }
                else
                {
                    if (!entidadesVisuaisUtilizadas.ContainsKey(lig.EntidadeVisualA))
                    {
                        entidadesVisuaisUtilizadas[lig.EntidadeVisualA] = 0;

                        EntidadeIdentacao entidade = new EntidadeIdentacao()
                        {
                            EntidadeVisual = lig.EntidadeVisualA,
                            NivelIdentacao = entidadeIdentacaoAtual.NivelIdentacao + 1,
                            Etiqueta = lig.EntidadeVisualA.EtiquetaVisual.TextoFormatado.Text
                        };
                        entidade.AlturaEntidade = entidade.EntidadeVisual.Altura;
                        entidadeIdentacaoAtual.EntidadesFilhas.Add(entidade);
                    }
                }
            }

            Double altura = 0;
            Int32 i = 0;
            // maiorQueI is this entity's link count minus one, and a gap is added for each child
            // while i < maiorQueI - 1. With 4 links and 3 children that gives two gaps; with 3
            // links and 3 children, one gap.
            Int32 maiorQueI = entidadeIdentacaoAtual.EntidadeVisual.LigacoesVisuais.Count - 1;
            foreach (var entidade in entidadeIdentacaoAtual.EntidadesFilhas)
            {
                entidade.AlturaFilhos = MontarEstruturaDaIdentacao(entidade, entidadesVisuais, entidadesVisuaisIdentacao, entidadesVisuaisUtilizadas);
                altura += Math.Max(entidade.AlturaEntidade, entidade.AlturaFilhos);

                // The gap limit counts connections, not children.
                if (i < maiorQueI - 1)
                    altura += App.ParametrosDistribuicao.Identado.DistanciaVerticalItens;

                i++;
            }

            return altura;
        }

        /// <summary>
        /// Places one entity at its level's indentation and the current top, then places its
        /// children one below another. Returns the deepest next-level number reached and the next
        /// free top.
        /// </summary>
        public static (Int32, Double) OrganizarNivelIdentacaoNoBoard(Board board, EntidadeIdentacao entidadeIdentada, Int32 nivelAtual, Double leftReferencia, Double topReferencia)
        {
            List<EntidadeIdentacao> entidadesDoNivelAtual = new List<EntidadeIdentacao>();
            Double top = topReferencia;
            Int32 proximoNivel = nivelAtual + 1;
            Int32 topoNovoNivel = proximoNivel;

            Double leftReferenciaItem = 0;

            // Direcao decides whether deeper levels move right or left; level 2 with step 30 sits
            // 60 from leftReferencia.
            if (App.ParametrosDistribuicao.Identado.Direcao == Direcionamento.EsquerdaParaDireita)
                leftReferenciaItem = leftReferencia + (nivelAtual * App.ParametrosDistribuicao.Identado.DistanciaHorizontalItens);
            else
                leftReferenciaItem = leftReferencia - (nivelAtual * App.ParametrosDistribuicao.Identado.DistanciaHorizontalItens);

            double movimentarX = 0;
            double movimentarY = 0;

            // The target is for the top-left of the visible rectangle: event box, highlight, or
            // image.
            if (entidadeIdentada.EntidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                movimentarX = leftReferenciaItem - (entidadeIdentada.EntidadeVisual.RectCaixaDeEvento.TopLeft.X);
                movimentarY = top - (entidadeIdentada.EntidadeVisual.RectCaixaDeEvento.TopLeft.Y);
            }
            else if (entidadeIdentada.EntidadeVisual.Destacado)
            {
                movimentarX = leftReferenciaItem - (entidadeIdentada.EntidadeVisual.RectDestaque.TopLeft.X);
                movimentarY = top - (entidadeIdentada.EntidadeVisual.RectDestaque.TopLeft.Y);
            }
            else
            {
                movimentarX = leftReferenciaItem - (entidadeIdentada.EntidadeVisual.RectImagemExibicao.TopLeft.X);
                movimentarY = top - (entidadeIdentada.EntidadeVisual.RectImagemExibicao.TopLeft.Y);
            }

            if (movimentarY != 0 || movimentarX != 0)
                entidadeIdentada.EntidadeVisual.Movimentar(movimentarX, movimentarY);

            foreach (EntidadeIdentacao filho in entidadeIdentada.EntidadesFilhas.Where(ent => ent.NivelIdentacao == proximoNivel))
                entidadesDoNivelAtual.Add(filho);

            // Children start below this entity at top + height + vertical gap; top 0, height 40
            // and gap 10 put the first child at 50.
            top = topReferencia + entidadeIdentada.EntidadeVisual.Altura + App.ParametrosDistribuicao.Identado.DistanciaVerticalItens;
            if (entidadeIdentada.EntidadesFilhas.Where(ent => ent.NivelIdentacao == proximoNivel).Any())
            {
                // Children go by fewest children, then smallest height. Each returns the next free
                // top, which the following sibling starts from.
                foreach (var entFilho in entidadeIdentada.EntidadesFilhas.Where(ent => ent.NivelIdentacao == proximoNivel).OrderBy(ent => ent.EntidadesFilhas.Count).ThenBy(ent => ent.AlturaEntidade))
                {
                    Int32 nivelFilho;
                    (nivelFilho, top) = OrganizarNivelIdentacaoNoBoard(board, entFilho, proximoNivel, leftReferencia, top);
                    topoNovoNivel = Math.Max(topoNovoNivel, nivelFilho);
                }
            }
            // The first value is proximoNivel of the deepest leaf reached, that is, its depth plus
            // one. The caller uses it as the group's indentation count.
            return (topoNovoNivel, top);
        }

        /// <summary>
        /// Walks the indented tree and gives each link of a parent that has no bends one bend at
        /// the parent's centre x and the other end's vertical centre.
        /// </summary>
        private static void RealinharEntidadesIdentacao(Board board, EntidadeIdentacao entidadeIdentadaAtual)
        {
            foreach (EntidadeIdentacao entidadeIdentacao in entidadeIdentadaAtual.EntidadesFilhas)
            {
                foreach (var lig in entidadeIdentadaAtual.EntidadeVisual.LigacoesVisuais.Where(lig => lig.EntidadeVisualA == entidadeIdentadaAtual.EntidadeVisual || lig.EntidadeVisualB == entidadeIdentadaAtual.EntidadeVisual))
                {
                    // Links that already have bends are left alone, so repeating this per child
                    // adds at most one bend per link.
                    if (!lig.CantosVisuais.Any())
                    {
                        Point ponto;
                        if (lig.EntidadeVisualA == entidadeIdentadaAtual.EntidadeVisual)
                            ponto = new Point(entidadeIdentadaAtual.EntidadeVisual.PontoCentral.X, lig.EntidadeVisualB.RectImagemExibicao.Y + (lig.EntidadeVisualB.RectImagemExibicao.Height / 2));
                        else
                            ponto = new Point(entidadeIdentadaAtual.EntidadeVisual.PontoCentral.X, lig.EntidadeVisualA.RectImagemExibicao.Y + (lig.EntidadeVisualA.RectImagemExibicao.Height / 2));

                        CantoVisual cantoVisual = new CantoVisual(lig, ponto);
                        lig.CantosVisuais.Add(cantoVisual);
                        board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisual);
                        lig.Desenhar();
                    }
                }

                RealinharEntidadesIdentacao(board, entidadeIdentacao);
            }
        }

        /// <summary>
        /// Same two-bend rule as ReorganizarLigacoesSemCantoHierarquia, using the Identado vertical
        /// distance.
        /// </summary>
        private static void ReorganizarLigacoesSemCantoIdentacao(Board board)
        {
            var ligacoesSemCantos = board.GetLigacoesVisuais().Where(lig => lig.CantosVisuais.Count == 0).ToList();
            foreach (var lig in ligacoesSemCantos)
            {
                if (lig.EntidadeVisualA.RectImagemExibicao.Y != lig.EntidadeVisualB.RectImagemExibicao.Y)
                {
                    if (lig.EntidadeVisualA.RectImagemExibicao.X != lig.EntidadeVisualB.RectImagemExibicao.X)
                    {
                        // A is upper: bends half the distance below A's centre, one under each
                        // end.
                        if (lig.EntidadeVisualA.RectImagemExibicao.Y < lig.EntidadeVisualB.RectImagemExibicao.Y)
                        {
                            Point pontoVisualA = new Point(lig.EntidadeVisualA.PontoCentral.X, lig.EntidadeVisualA.PontoCentral.Y + (App.ParametrosDistribuicao.Identado.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualA = new CantoVisual(lig, pontoVisualA);
                            lig.CantosVisuais.Add(cantoVisualA);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualA);

                            Point pontoVisualB = new Point(lig.EntidadeVisualB.PontoCentral.X, lig.EntidadeVisualA.PontoCentral.Y + (App.ParametrosDistribuicao.Identado.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualB = new CantoVisual(lig, pontoVisualB);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);

                            lig.Desenhar();
                        }
                        else
                        {
                            Point pontoVisualA = new Point(lig.EntidadeVisualA.PontoCentral.X, lig.EntidadeVisualB.PontoCentral.Y + (App.ParametrosDistribuicao.Identado.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualA = new CantoVisual(lig, pontoVisualA);
                            lig.CantosVisuais.Add(cantoVisualA);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualA);

                            Point pontoVisualB = new Point(lig.EntidadeVisualB.PontoCentral.X, lig.EntidadeVisualB.PontoCentral.Y + (App.ParametrosDistribuicao.Identado.DistanciaVerticalItens * 0.5));
                            CantoVisual cantoVisualB = new CantoVisual(lig, pontoVisualB);
                            lig.CantosVisuais.Add(cantoVisualB);
                            board.BoardVisual.BoardVirtual.InserirCantoVisual(cantoVisualB);

                            lig.Desenhar();
                        }
                    }
                }
            }
        }
        #endregion

        #region +OrganizarBloco
        /// <summary>
        /// Square grid of the selected non-theme entities, or of all of them when none is selected.
        /// </summary>
        public static void OrganizarBloco(Board board)
        {
            // Non-theme entities from the selection; with none selected, all non-theme entities.
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            if (!entidadesVisuais.Any())
                entidadesVisuais = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();

            // No entity at all: warning, no moves.
            if (!entidadesVisuais.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuais, board);
            // The grid is anchored at the smallest top and smallest left of the chosen entities.
            OrganizarBloco(entidadesVisuais, entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.Y), entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X));
            board.BoardVisual.InvalidateMeasure();

            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Lays entities out row by row in a square grid, grouped by SepararEntidadesEmGrupos, with
        /// better-connected entities first inside each group. The grid does not restart between
        /// groups.
        /// </summary>
        public static void OrganizarBloco(List<EntidadeVisual> entidadesVisuais, Double topInicial, Double leftInicial)
        {
            Int32 quantidadeColunas = -1;
            Int32 quantidadeLinhas = -1;
            // Side length is the rounded-up square root of the count; 10 entities give 4.
            quantidadeColunas = (Int32)Math.Ceiling(Math.Sqrt(entidadesVisuais.Count));
            quantidadeLinhas = quantidadeColunas;

            // An empty list would give 0, so both values are kept at least 1.
            quantidadeColunas = quantidadeColunas == 0 ? 1 : quantidadeColunas;
            quantidadeLinhas = quantidadeLinhas == 0 ? 1 : quantidadeLinhas;

            // incrementoX (from DistanciaVerticalItens) steps y, and incrementoY (from
            // DistanciaHorizontalItens) steps x.
            Double incrementoX = App.ParametrosDistribuicao.Bloco.DistanciaVerticalItens;
            Double incrementoY = App.ParametrosDistribuicao.Bloco.DistanciaHorizontalItens;

            Int32 atualY = 1;
            Int32 atualX = 1;
            foreach (var grupo in Diagrama.SepararEntidadesEmGrupos(entidadesVisuais))
            {
                foreach (var entidade in grupo.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                {
                    // The counters start at 1, so the first entity sits one step right of and
                    // below the anchor.
                    Double topo = topInicial + (incrementoX * atualY);
                    Double left = leftInicial + (incrementoY * atualX);

                    // The image rectangle's top-left goes on the cell point.
                    entidade.Movimentar(left - entidade.RectImagemExibicao.X, topo - entidade.RectImagemExibicao.Y);

                    foreach (var lig in entidade.LigacoesVisuais)
                        lig.Desenhar();

                    // The row wraps once atualX reaches quantidadeLinhas, which equals the column
                    // count here; 10 entities fill rows of 4, 4 and 2.
                    if (atualX >= quantidadeLinhas)
                    {
                        atualX = 1;
                        atualY++;
                    }
                    else
                    {
                        atualX++;
                    }
                }
            }
        }
        #endregion

        #region +OrganizarBlocoHorizontal
        /// <summary>
        /// Grid limited by BlocoHorizontal.NumeroMaximoLinhas, using the selection or all non-theme
        /// entities.
        /// </summary>
        public static void OrganizarBlocoHorizontal(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            if (!entidadesVisuais.Any())
                entidadesVisuais = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();

            if (!entidadesVisuais.Any())
            {
                CbMessageBox.Show( Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            // Anchored at the smallest top and left of the chosen entities.
            Diagrama.ExcluirCantos(entidadesVisuais, board);
            OrganizarBlocoHorizontal(entidadesVisuais, entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.Y), entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X));
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
            board.ZoomFit();
        }

        /// <summary>
        /// Grid whose row length is quantidadeLinhas, derived from a capped column count.
        /// </summary>
        public static void OrganizarBlocoHorizontal(List<EntidadeVisual> entidadesVisuais, Double topInicial, Double leftInicial)
        {
            Int32 quantidadeColunas = -1;
            Int32 quantidadeLinhas = -1;
            quantidadeColunas = (Int32)Math.Ceiling(Math.Sqrt(entidadesVisuais.Count));
            // The rounded-up square root is capped at NumeroMaximoLinhas.
            quantidadeColunas = quantidadeColunas > App.ParametrosDistribuicao.BlocoHorizontal.NumeroMaximoLinhas ? App.ParametrosDistribuicao.BlocoHorizontal.NumeroMaximoLinhas : quantidadeColunas;

            // quantidadeLinhas = count / quantidadeColunas, rounded up.
            quantidadeLinhas = (Int32)Math.Ceiling((Double)entidadesVisuais.Count / (Double)quantidadeColunas);

            Double incrementoX = App.ParametrosDistribuicao.BlocoHorizontal.DistanciaVerticalItens;
            Double incrementoY = App.ParametrosDistribuicao.BlocoHorizontal.DistanciaHorizontalItens;

            Int32 atualY = 1;
            Int32 atualX = 1;
            foreach (var grupo in Diagrama.SepararEntidadesEmGrupos(entidadesVisuais))
            {
                foreach (var entidade in grupo.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                {
                    Double topo = topInicial + (incrementoX * atualY);
                    Double left = leftInicial + (incrementoY * atualX);

                    entidade.Movimentar(left - entidade.RectImagemExibicao.X, topo - entidade.RectImagemExibicao.Y);

                    foreach (var lig in entidade.LigacoesVisuais)
                        lig.Desenhar();

                    // Wraps when atualX reaches quantidadeLinhas, so each row holds that many
                    // entities. 10 entities with the cap at 2 give quantidadeColunas 2 and
                    // quantidadeLinhas 5: two rows of 5.
                    if (atualX >= quantidadeLinhas)
                    {
                        atualX = 1;
                        atualY++;
                    }
                    else
                    {
                        atualX++;
                    }
                }
            }
        }
        #endregion

        #region +OrganizarBlocoVertical
        /// <summary>
        /// Grid limited by BlocoVertical.NumeroMaximoColunas, using the selection or all non-theme
        /// entities.
        /// </summary>
        public static void OrganizarBlocoVertical(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();
            if (!entidadesVisuais.Any())
                entidadesVisuais = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade != TipoEntidade.LinhaDeTema).ToList();

            if (!entidadesVisuais.Any())
            {
                CbMessageBox.Show(Lang.Message("O_diagrama_nao_possui_entidades_do_tipo_Icone_Linha_de_Tema_ou_Forma_Geometrica"), Lang.Label("Caseboard"), MessageBoxBotao.OK, MessageBoxImagem.Aviso);
                return;
            }

            Diagrama.ExcluirCantos(entidadesVisuais, board);
            // Anchored at the smallest top and left of the chosen entities.
            OrganizarBlocoVertical(entidadesVisuais, entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.Y), entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X));
            board.BoardVisual.InvalidateMeasure();

            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();

            board.ZoomFit();
        }

        /// <summary>
        /// Grid whose row length is quantidadeLinhas, the capped rounded-up square root of the
        /// count.
        /// </summary>
        public static void OrganizarBlocoVertical(List<EntidadeVisual> entidadesVisuais, Double topInicial, Double leftInicial)
        {
            Int32 quantidadeLinhas = -1;
            Int32 quantidadeColunas = -1;
            quantidadeLinhas = (Int32)Math.Ceiling(Math.Sqrt(entidadesVisuais.Count));
            // The rounded-up square root is capped at NumeroMaximoColunas.
            quantidadeLinhas = quantidadeLinhas > App.ParametrosDistribuicao.BlocoVertical.NumeroMaximoColunas ? App.ParametrosDistribuicao.BlocoVertical.NumeroMaximoColunas : quantidadeLinhas;

            quantidadeColunas = (Int32)Math.Ceiling((Double)entidadesVisuais.Count / (Double)quantidadeLinhas);


            Double incrementoX = App.ParametrosDistribuicao.BlocoVertical.DistanciaVerticalItens;
            Double incrementoY = App.ParametrosDistribuicao.BlocoVertical.DistanciaHorizontalItens;

            Int32 atualY = 1;
            Int32 atualX = 1;
            foreach (var grupo in Diagrama.SepararEntidadesEmGrupos(entidadesVisuais))
            {
                foreach (var entidade in grupo.OrderByDescending(ent => ent.LigacoesVisuais.Count))
                {
                    Double topo = topInicial + (incrementoX * atualY);
                    Double left = leftInicial + (incrementoY * atualX);

                    entidade.Movimentar(left - entidade.RectImagemExibicao.X, topo - entidade.RectImagemExibicao.Y);

                    foreach (var lig in entidade.LigacoesVisuais)
                        lig.Desenhar();

                    // Each row holds quantidadeLinhas entities; 10 entities with the cap at 2 give
                    // rows of 2, five rows deep.
                    if (atualX >= quantidadeLinhas)
                    {
                        atualX = 1;
                        atualY++;
                    }
                    else
                    {
                        atualX++;
                    }
                }
            }
        }
        #endregion

        #region +OrganizarLinhaDeTemaVerticalmente
        /// <summary>
        /// Stacks all theme lines top to bottom in their current vertical order, keeping x, with a
        /// fixed distance between them.
        /// </summary>
        public static void OrganizarLinhaDeTemaVerticalmente(Board board)
        {
            // OrderBy is deferred and sorts again on each enumeration. The foreach sorts once when
            // it starts, so moves inside the loop do not reorder it.
            var entidades = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema).OrderBy(ent => ent.PosicaoTopLeftAbsoluto.Y);
            // No theme lines: nothing happens, with no message.
            if (!entidades.Any())
                return;

            Double distancia = App.ParametrosDistribuicao.Vertical.DistanciaItens;

            // The topmost theme line stays where it is and anchors the stack.
            Double topo = entidades.First().PosicaoTopLeftAbsoluto.Y;

            // The spacing mode is set by two flags; with neither set, nothing moves.
            if (App.ParametrosDistribuicao.Vertical.DistanciarPelasLinhas)
            {
                foreach (var entidade in entidades)
                {
                    Double movimentarX = 0;
                    Double movimentarY = topo - entidade.PosicaoTopLeftAbsoluto.Y;

                    entidade.Movimentar(movimentarX, movimentarY);

                    entidade.LigacoesVisuais.ForEach(lig => lig.Desenhar());

                    // The next top = this top + image height + distance; top 100, height 300 and
                    // distance 20 give 420.
                    topo = entidade.PosicaoTopLeftAbsoluto.Y + entidade.RectImagemExibicao.Height + distancia;
                }
            }
            else if (App.ParametrosDistribuicao.Vertical.DistanciarPelasEntidades)
            {
                foreach (var entidade in entidades)
                {
                    Double movimentarX = 0;
                    Double movimentarY = topo - entidade.PosicaoTopLeftAbsoluto.Y;

                    entidade.Movimentar(movimentarX, movimentarY);

                    entidade.LigacoesVisuais.ForEach(lig => lig.Desenhar());

                    // This mode spaces by Altura instead of the image height.
                    topo = entidade.PosicaoTopLeftAbsoluto.Y + entidade.Altura + distancia;
                }
            }
        }
        #endregion

        #region +OrganizarLinhaDeTemaVerticalmentePorGrupos
        /// <summary>
        /// Stacks the theme-line groups vertically, largest group first, with DistanciaGrupos
        /// between groups, then redraws every link on the board.
        /// </summary>
        public static void OrganizarLinhaDeTemaVerticalmentePorGrupos(Board board)
        {
            var grupos = Diagrama.SepararEntidadesEmGrupos(board, Caseboard.Entities.TipoEntidade.LinhaDeTema);
            if (grupos.Count > 0)
            {
                // Starts at the top of the first entity of the first group in list order, not of
                // the largest group.
                Double topoGrupoAnterior = (grupos[0].First().PosicaoTopLeftAbsoluto.Y);
                Double distanciaEntreBalseis = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaItens;
                Double distanciaEntreGrupos = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaGrupos;

                do
                {
                    Int32 indiceMaiorGrupo = -1;
                    Int32 quantidadeMaiorGrupo = 0;
                    for (Int32 i = 0; i < grupos.Count; i++)
                    {
                        if (grupos[i].Count > quantidadeMaiorGrupo)
                        {
                            quantidadeMaiorGrupo = grupos[i].Count;
                            indiceMaiorGrupo = i;
                        }
                    }

                    topoGrupoAnterior = OrganizarLinhaDeTemaVerticalmentePorGrupos(board, grupos[indiceMaiorGrupo], topoGrupoAnterior);
                    // The returned top already includes one item distance, so adding
                    // DistanciaGrupos - DistanciaItens leaves exactly DistanciaGrupos between
                    // groups; with 20 and 60, the next group starts 60 below the last bottom.
                    topoGrupoAnterior = topoGrupoAnterior + (distanciaEntreGrupos - distanciaEntreBalseis);

                    grupos.RemoveAt(indiceMaiorGrupo);

                } while (grupos.Count > 0);
            }

            // All links are redrawn once at the end rather than only those of moved lines.
            ReorganizarLigacoes(board);
        }

        /// <summary>
        /// Stacks one group's entities in list order from topInicial and returns the next free top.
        /// With neither flag set it returns topInicial unchanged.
        /// </summary>
        public static Double OrganizarLinhaDeTemaVerticalmentePorGrupos(Board designerCanvas, List<EntidadeVisual> entidadesVisuais, Double topInicial)
        {
            Double distancia = App.ParametrosDistribuicao.VerticalPorGrupos.DistanciaItens;

            Double topo = topInicial;

            if (App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasLinhas)
            {
                foreach (var entidade in entidadesVisuais)
                {
                    Double movimentarX = 0;
                    Double movimentarY = topo - entidade.PosicaoTopLeftAbsoluto.Y;

                    entidade.Movimentar(movimentarX, movimentarY);

                    entidade.LigacoesVisuais.ForEach(lig => lig.Desenhar());

                    // Image-height spacing, as in OrganizarLinhaDeTemaVerticalmente.
                    topo = entidade.PosicaoTopLeftAbsoluto.Y + entidade.RectImagemExibicao.Height + distancia;
                }
            }
            else if (App.ParametrosDistribuicao.VerticalPorGrupos.DistanciarPelasEntidades)
            {
                foreach (var entidade in entidadesVisuais)
                {
                    Double movimentarX = 0;
                    Double movimentarY = topo - entidade.PosicaoTopLeftAbsoluto.Y;

                    entidade.Movimentar(movimentarX, movimentarY);

                    entidade.LigacoesVisuais.ForEach(lig => lig.Desenhar());

                    // Altura spacing for the DistanciarPelasEntidades mode.
                    topo = entidade.PosicaoTopLeftAbsoluto.Y + entidade.Altura + distancia;
                }
            }

            return topo;
        }
        #endregion
        //*******************Organizar Linha de Tema Por Ligações
        #region +OrganizarLinhaDeTemaHorizontalmente
        public static void OrganizarLinhaDeTemaHorizontalmente(Board board)
        {
            // Lines up the items linked to theme lines left to right, one slot per link, in link
            // order, then redraws the theme lines across the board's full x range.
            List<LigacaoVisual> ligacoesTemaPossiveis = new List<LigacaoVisual>();
            List<EntidadeVisual> temasSelecionados = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema).ToList();
            if (!temasSelecionados.Any())
                return;

            // Collects each link of every theme line once, even when it joins two theme lines.
            foreach (var tema in temasSelecionados)
            {
                foreach (var lig in tema.LigacoesVisuais)
                {
                    if (!ligacoesTemaPossiveis.Contains(lig))
                        ligacoesTemaPossiveis.Add(lig);
                }
            }

            // Start x is the smallest right-edge x among the theme lines plus 25.
            Double left = temasSelecionados.OrderBy(ent => ent.PosicaoTopRightAbsoluto.X).First().PosicaoTopRightAbsoluto.X + 25;
            Double distanciaHorizontal = App.ParametrosDistribuicao.Horizontal.DistanciaItens;
            foreach (var ligTemp in ligacoesTemaPossiveis)
            {
                // A link between two theme lines is shifted so its start point sits at left, and
                // it advances left by the distance alone.
                if (ligTemp.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligTemp.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    ligTemp.MovimentarHorizontalmente(left - ligTemp.PontoInicial.X);

                    left += distanciaHorizontal;
                }
                else if (ligTemp.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligTemp.EntidadeVisualB.TipoDeEntidade != TipoEntidade.LinhaDeTema)
                {
                    // An entity on end B moves only along x to left; its links are redrawn, and
                    // left advances by its width plus the distance.
                    ligTemp.EntidadeVisualB.Movimentar(left - ligTemp.EntidadeVisualB.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in ligTemp.EntidadeVisualB.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    // An entity reached through several links is moved once per link, so the last
                    // link decides its x while left advances each time.
                    left += ligTemp.EntidadeVisualB.Largura + distanciaHorizontal;
                }
                else if (ligTemp.EntidadeVisualA.TipoDeEntidade != TipoEntidade.LinhaDeTema && ligTemp.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    ligTemp.EntidadeVisualA.Movimentar(left - ligTemp.EntidadeVisualA.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in ligTemp.EntidadeVisualA.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    left += ligTemp.EntidadeVisualA.Largura + distanciaHorizontal;
                }
            }

            // Extents are read after all moves, so the redrawn theme lines cover the new
            // positions.
            Double menorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
            Double maiorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();
            foreach (var entidade in temasSelecionados)
                entidade.Desenhar(menorX, maiorX);
        }

        /// <summary>
        /// Lines up theme-line links and their entities left to right in date order, using the date
        /// attribute configured for each link or entity type.
        /// </summary>
        public static void OrganizarLinhaDeTemaHorizontalmentePorDataEHora(Board board)
        {
            Int32 ligacoesSemConfiguracaoDataHora = 0;
            Int32 ligacoesSemDataHora = 0;

            var ligacoesOrdenadas = PrepararDadosTemporais(board, out ligacoesSemConfiguracaoDataHora, out ligacoesSemDataHora);
            // With no theme-line links, an information message is shown and nothing moves.
            if (ligacoesOrdenadas.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_foram_encontrados_objetos_com_data_e_hora_para_ordenar_nas_Linhas_de_Tema"), MessageBoxImagem.Informacao);
                return;
            }

            // Separate singular and plural messages report items without a date and items without
            // a configured date attribute.
            if (ligacoesSemDataHora == 1)
                CbMessageBox.Show(Lang.Message("1_entidade_ligacao_esta_sem_data_e_hora_e_foi_enviada_para_o_final_da_ordenacao"), MessageBoxImagem.Informacao);
            else if (ligacoesSemDataHora > 1)
                CbMessageBox.Show(Lang.Message("p0_entidades_ligacoes_estao_sem_data_e_hora_e_foram_enviadas_para_o_final_da_ordenacao", ligacoesSemDataHora.ToString()), MessageBoxImagem.Informacao);

            if (ligacoesSemConfiguracaoDataHora == 1)
                CbMessageBox.Show(Lang.Message("1_entidade_ligacao_esta_sem_atributo_de_data_e_hora_configurado_e_foi_enviado_para_o_final_da_ordenacao"), MessageBoxImagem.Informacao);
            else if (ligacoesSemConfiguracaoDataHora > 1)
                CbMessageBox.Show(Lang.Message("p0_entidades_ligacoes_estao_sem_atributo_de_data_e_hora_configurados_e_foram_enviadas_para_o_final_da_ordenacao", ligacoesSemConfiguracaoDataHora.ToString()), MessageBoxImagem.Informacao);

            // Start x is the smallest right-edge x among the theme lines plus 25.
            Double left = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema).OrderBy(ent => ent.PosicaoTopRightAbsoluto.X).First().PosicaoTopRightAbsoluto.X + 25;
            Double distanciaHorizontal = App.ParametrosDistribuicao.HorizontalDataHora.DistanciaItens;

            // Each slot is filled in ascending dataHora order.
            foreach (var ligTem in ligacoesOrdenadas.OrderBy(lig => lig.dataHora))
            {
                if (ligTem.ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligTem.ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    ligTem.ligacao.MovimentarHorizontalmente(left - ligTem.ligacao.PontoInicial.X);

                    left += distanciaHorizontal;
                }
                else if (ligTem.ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligTem.ligacao.EntidadeVisualB.TipoDeEntidade != TipoEntidade.LinhaDeTema)
                {
                    ligTem.ligacao.EntidadeVisualB.Movimentar(left - ligTem.ligacao.EntidadeVisualB.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in ligTem.ligacao.EntidadeVisualB.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    left += ligTem.ligacao.EntidadeVisualB.Largura + distanciaHorizontal;
                }
                else if (ligTem.ligacao.EntidadeVisualA.TipoDeEntidade != TipoEntidade.LinhaDeTema && ligTem.ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    ligTem.ligacao.EntidadeVisualA.Movimentar(left - ligTem.ligacao.EntidadeVisualA.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in ligTem.ligacao.EntidadeVisualA.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    left += ligTem.ligacao.EntidadeVisualA.Largura + distanciaHorizontal;
                }
            }

            // Theme lines are redrawn across the board's extents after all moves.
            Double menorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
            Double maiorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();
            foreach (var entidade in board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema))
                entidade.Desenhar(menorX, maiorX);
        }

        /// <summary>
        /// Orders theme-line items by date and uses a small gap between items close in time and a
        /// larger gap when the span is exceeded, so items cluster visually by period.
        /// </summary>
        public static void OrganizarAgrupamentoTemporal(Board board)
        {
            Int32 ligacoesSemConfiguracaoDataHora = 0;
            Int32 ligacoesSemDataHora = 0;

            // Same data gathering and messages as OrganizarLinhaDeTemaHorizontalmentePorDataEHora.
            var ligacoesOrdenadas = PrepararDadosTemporais(board, out ligacoesSemConfiguracaoDataHora, out ligacoesSemDataHora);
            if (ligacoesOrdenadas.Count == 0)
            {
                CbMessageBox.Show(Lang.Message("Nao_foram_encontrados_objetos_com_data_e_hora_para_ordenar_nas_Linhas_de_Tema"), MessageBoxImagem.Informacao);
                return;
            }

            if (ligacoesSemDataHora == 1)
                CbMessageBox.Show(Lang.Message("1_entidade_ligacao_esta_sem_data_e_hora_e_foi_enviada_para_o_final_da_ordenacao"), MessageBoxImagem.Informacao);
            else if (ligacoesSemDataHora > 1)
                CbMessageBox.Show(Lang.Message("p0_entidades_ligacoes_estao_sem_data_e_hora_e_foram_enviadas_para_o_final_da_ordenacao", ligacoesSemDataHora.ToString()), MessageBoxImagem.Informacao);

            if (ligacoesSemConfiguracaoDataHora == 1)
                CbMessageBox.Show(Lang.Message("1_entidade_ligacao_esta_sem_atributo_de_data_e_hora_configurado_e_foi_enviado_para_o_final_da_ordenacao"), MessageBoxImagem.Informacao);
            else if (ligacoesSemConfiguracaoDataHora > 1)
                CbMessageBox.Show(Lang.Message("p0_entidades_ligacoes_estao_sem_atributo_de_data_e_hora_configurados_e_foram_enviadas_para_o_final_da_ordenacao", ligacoesSemConfiguracaoDataHora.ToString()), MessageBoxImagem.Informacao);

            // Sorted once; both time anchors start at the earliest date.
            var ordenado = ligacoesOrdenadas.OrderBy(lig => lig.dataHora).ToList();
            DateTime primeiraDataMenor = ordenado.First().dataHora;
            DateTime ultimaDataMenor = ordenado.First().dataHora;

            Double left = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema).OrderBy(ent => ent.PosicaoTopRightAbsoluto.X).First().PosicaoTopRightAbsoluto.X + 25;
            // The first item is placed after this initial gap of 25.
            Double distanciaHorizontal = 25;

            // Converts the configured amount and unit into the span compared below.
            TimeSpan abrangenciaTemporal = RecuperarPeriodoAgrupamentoTemporal();
            // True only while the first item is handled, which keeps the initial gap.
            Boolean jaPassouNaPrimeiraData = true;
            foreach (var item in ordenado)
            {
                if (jaPassouNaPrimeiraData)
                {
                    jaPassouNaPrimeiraData = false;
                }
                else
                {
                    if (App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalUnitaria)
                    {
                        // Unit mode compares each item with the previous one. With a 1-hour span,
                        // dates 10:00, 10:40 and 11:20 all use the item gap.
                        if ((item.dataHora - ultimaDataMenor) < abrangenciaTemporal)
                        {
                            distanciaHorizontal = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaItens;
                        }
                        else
                        {
                            distanciaHorizontal = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaGrupos;
                        }
                        ultimaDataMenor = item.dataHora;
                    }
                    else if (App.ParametrosDistribuicao.AgrupamentoTemporal.AbrangenciaTemporalTotal)
                    {
                        // Total mode compares with the first date of the current cluster. With a
                        // 1-hour span, 11:20 is 80 minutes after 10:00, so it gets the group gap
                        // and becomes the new anchor.
                        if ((item.dataHora - primeiraDataMenor) < abrangenciaTemporal)
                        {
                            distanciaHorizontal = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaItens;
                        }
                        else
                        {
                            distanciaHorizontal = App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaGrupos;
                            primeiraDataMenor = item.dataHora;
                        }
                    }
                }

                // Here the gap is added before placement, and a link between two theme lines
                // advances left by the gap alone.
                if (item.ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && item.ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    left += distanciaHorizontal;
                    item.ligacao.MovimentarHorizontalmente(left - item.ligacao.PontoInicial.X);
                }
                else if (item.ligacao.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && item.ligacao.EntidadeVisualB.TipoDeEntidade != TipoEntidade.LinhaDeTema)
                {
                    left += distanciaHorizontal;
                    // The entity's left edge goes on left, and left then advances by its width.
                    item.ligacao.EntidadeVisualB.Movimentar(left - item.ligacao.EntidadeVisualB.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in item.ligacao.EntidadeVisualB.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    left += item.ligacao.EntidadeVisualB.Largura;
                }
                else if (item.ligacao.EntidadeVisualA.TipoDeEntidade != TipoEntidade.LinhaDeTema && item.ligacao.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    left += distanciaHorizontal;
                    item.ligacao.EntidadeVisualA.Movimentar(left - item.ligacao.EntidadeVisualA.PosicaoTopLeftAbsoluto.X, 0);
                    foreach (var ligEntidade in item.ligacao.EntidadeVisualA.LigacoesVisuais)
                        ligEntidade.Desenhar();

                    left += item.ligacao.EntidadeVisualA.Largura;
                }
            }

            // Theme lines are redrawn across the board's extents after all moves.
            Double menorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
            Double maiorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();
            foreach (var entidade in board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema))
                entidade.Desenhar(menorX, maiorX);
        }

        /// <summary>
        /// Turns DistanciaTemporal into a TimeSpan by unit: months count as 30 days and years as
        /// 365. An unknown unit gives a zero span.
        /// </summary>
        private static TimeSpan RecuperarPeriodoAgrupamentoTemporal()
        {
            Int32 distanciaTemporal = (Int32)App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporal;
            switch (App.ParametrosDistribuicao.AgrupamentoTemporal.DistanciaTemporalMedida)
            {
                case "Segundos":
                    return new TimeSpan(0, 0, distanciaTemporal);
                case "Minutos":
                    return new TimeSpan(0, distanciaTemporal, 0);
                case "Horas":
                    return new TimeSpan(distanciaTemporal, 0, 0);
                case "Dias":
                    return new TimeSpan(distanciaTemporal, 0, 0, 0);
                case "Semanas":
                    return new TimeSpan((distanciaTemporal * 7), 0, 0, 0);
                case "Meses":
                    return new TimeSpan((distanciaTemporal * 30), 0, 0, 0);
                case "Anos":
                    return new TimeSpan((distanciaTemporal * 365), 0, 0, 0);
                // A zero span makes every later item in date order fail the < test, so each one
                // gets DistanciaGrupos.
                default:
                    return new TimeSpan(0, 0, 0);
            }
        }

        /// <summary>
        /// Redraws every link on the board, wherever its ends are.
        /// </summary>
        public static void ReorganizarLigacoes(Board board)
        {
            foreach (var ligacao in board.GetLigacoesVisuais())
                ligacao.Desenhar();
        }

        /// <summary>
        /// Builds one OrdenarLigacoes entry per distinct theme-line link, with its date taken from
        /// the link itself (theme to theme) or from the entity at the other end. Items lacking a
        /// configuration or a value are counted in the two out totals.
        /// </summary>
        private static List<OrdenarLigacoes> PrepararDadosTemporais(Board board, out Int32 ligacoesSemConfiguracaoDataHora, out Int32 ligacoesSemDataHora)
        {
            List<OrdenarLigacoes> entidadesOrdenadas = new List<OrdenarLigacoes>();
            List<LigacaoVisual> ligacoesTemaPossiveis = new List<LigacaoVisual>();
            List<EntidadeVisual> temasSelecionados = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema).ToList();
            // Both out values are zero when the board has no theme lines.
            if (!temasSelecionados.Any())
            {
                ligacoesSemConfiguracaoDataHora = 0;
                ligacoesSemDataHora = 0;
                return entidadesOrdenadas;
            }

            // Each link is listed once even when it touches two theme lines.
            foreach (var tema in temasSelecionados)
            {
                foreach (var lig in tema.LigacoesVisuais)
                {
                    if (!ligacoesTemaPossiveis.Contains(lig))
                        ligacoesTemaPossiveis.Add(lig);
                }
            }

            // A single helper is reused, with AtributoModelo and NomeObjeto overwritten for each
            // link before every read.
            AtributoHelperGetParametros helperGetValorNoParametro = new AtributoHelperGetParametros();
            helperGetValorNoParametro.AplicarMascara = false;
            helperGetValorNoParametro.RetornarComoString = false;

            ligacoesSemConfiguracaoDataHora = 0;
            ligacoesSemDataHora = 0;
            foreach (var ligacaoVisual in ligacoesTemaPossiveis)
            {
                OrdenarLigacoes ligacao = new OrdenarLigacoes();
                ligacao.ligacao = ligacaoVisual;

                if (ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    // The configuration is the selected DataHoraItens entry whose NomeObjeto
                    // matches the link model's name.
                    ParametrosDataHora parametrosDaLigacao = App.ParametrosDistribuicao.DataHoraItens.FirstOrDefault(par => par.NomeObjeto == ligacaoVisual.Ligacao.LigacaoModelo.Nome && par.Selecionado == true);
                    if (parametrosDaLigacao != null)
                    {
                        helperGetValorNoParametro.AtributoModelo = ligacaoVisual.Ligacao.LigacaoModelo.Atributos.FirstOrDefault(atr => atr.Nome == parametrosDaLigacao.NomeAtributo);
                        helperGetValorNoParametro.NomeObjeto = parametrosDaLigacao.NomeObjeto;

                        // An empty attribute name counts in neither total and sets no date, but
                        // the item is still listed.
                        if (!String.IsNullOrEmpty(parametrosDaLigacao.NomeAtributo))
                        {
                            Object valor = AtributoHelper.GetValorAtributo(ligacaoVisual.Ligacao.GetJAtributos(), helperGetValorNoParametro);
                            // A missing value counts as an item without a date; any non-null value
                            // is unboxed as DateTime.
                            if (valor != null)
                                ligacao.dataHora = (DateTime)valor;
                            else
                                ligacoesSemDataHora++;
                        }                            
                    }
                    else
                        ligacoesSemConfiguracaoDataHora++;

                    entidadesOrdenadas.Add(ligacao);
                }
                else if (ligacaoVisual.EntidadeVisualA.TipoDeEntidade == TipoEntidade.LinhaDeTema && ligacaoVisual.EntidadeVisualB.TipoDeEntidade != TipoEntidade.LinhaDeTema)
                {
                    // For a theme-to-entity link, the configuration and value come from entity B's
                    // model and attributes.
                    ParametrosDataHora parametrosDaLigacao = App.ParametrosDistribuicao.DataHoraItens.FirstOrDefault(par => par.NomeObjeto == ligacaoVisual.EntidadeVisualB.Entidade.EntidadeModelo.Nome && par.Selecionado == true);
                    if (parametrosDaLigacao != null)
                    {
                        helperGetValorNoParametro.AtributoModelo = ligacaoVisual.EntidadeVisualB.Entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == parametrosDaLigacao.NomeAtributo);
                        helperGetValorNoParametro.NomeObjeto = parametrosDaLigacao.NomeObjeto;
                        if (!String.IsNullOrEmpty(parametrosDaLigacao.NomeAtributo))
                        {
                            Object valor = AtributoHelper.GetValorAtributo(ligacaoVisual.EntidadeVisualB.Entidade.GetJAtributos(), helperGetValorNoParametro);
                            if (valor != null)
                                ligacao.dataHora = (DateTime)valor;
                            else
                                ligacoesSemDataHora++;
                        }   
                    }
                    else
                        ligacoesSemConfiguracaoDataHora++;

                    entidadesOrdenadas.Add(ligacao);
                }
                else if (ligacaoVisual.EntidadeVisualA.TipoDeEntidade != TipoEntidade.LinhaDeTema && ligacaoVisual.EntidadeVisualB.TipoDeEntidade == TipoEntidade.LinhaDeTema)
                {
                    // For an entity-to-theme link, they come from entity A.
                    ParametrosDataHora parametrosDaLigacao = App.ParametrosDistribuicao.DataHoraItens.FirstOrDefault(par => par.NomeObjeto == ligacaoVisual.EntidadeVisualA.Entidade.EntidadeModelo.Nome && par.Selecionado == true);
                    if (parametrosDaLigacao != null)
                    {
                        helperGetValorNoParametro.AtributoModelo = ligacaoVisual.EntidadeVisualA.Entidade.EntidadeModelo.Atributos.FirstOrDefault(atr => atr.Nome == parametrosDaLigacao.NomeAtributo);
                        helperGetValorNoParametro.NomeObjeto = parametrosDaLigacao.NomeObjeto;
                        if (!String.IsNullOrEmpty(parametrosDaLigacao.NomeAtributo))
                        {
                            Object valor = AtributoHelper.GetValorAtributo(ligacaoVisual.EntidadeVisualA.Entidade.GetJAtributos(), helperGetValorNoParametro);
                            if (valor != null)
                                ligacao.dataHora = (DateTime)valor;
                            else
                                ligacoesSemDataHora++;
                        }
                    }   
                    else
                        ligacoesSemConfiguracaoDataHora++;

                    entidadesOrdenadas.Add(ligacao);
                }
            }
            return entidadesOrdenadas;
        }
        #endregion

        #region +OrganizarAlinharAEsquerda
        /// <summary>
        /// Moves the selected entities so the left edge of each one's visible part sits on the
        /// smallest left among them.
        /// </summary>
        public static void AlinharAEsquerda(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas();
            // Needs at least two selected entities; otherwise nothing moves.
            if (entidadesVisuais.Count() > 1)
            {
                Double minX = entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X);

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    // The visible part is the event box, the highlight rectangle, the label when
                    // shown and wider, or the image.
                    if (entidade.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        movimentarX = minX - entidade.RectCaixaDeEvento.TopLeft.X;
                    }
                    else if (entidade.Destacado)
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectDestaque.Width)
                        {
                            movimentarX = minX - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        }
                        else
                        {
                            movimentarX = minX - entidade.RectDestaque.TopLeft.X;
                        }
                    }
                    else
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectImagemExibicao.Width)
                            movimentarX = minX - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        else
                            movimentarX = minX - entidade.RectImagemExibicao.TopLeft.X;
                    }

                    // Only entities that actually move get Movimentar and a link redraw.
                    if (movimentarX != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }
                }
            }
        }
        #endregion

        #region +OrganizarAlinharACentralizar
        /// <summary>
        /// Centres each selected entity's visible part on the midpoint between the selection's
        /// leftmost and rightmost edges.
        /// </summary>
        public static void AlinharCentralizar(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas();
            if (entidadesVisuais.Count() > 1)
            {
                Double minX = entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.X);
                Double maxX = entidadesVisuais.Max(ent => ent.PosicaoTopRightAbsoluto.X);

                // Example: minX 100 and maxX 300 give 200, so a 40-wide image gets its left at
                // 180.
                Double meioItens = (minX + maxX) / 2;

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    if (entidade.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        movimentarX = meioItens - entidade.RectCaixaDeEvento.Width / 2 - entidade.RectCaixaDeEvento.X;
                    }
                    else if (entidade.Destacado)
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectDestaque.Width)
                        {
                            movimentarX = meioItens - (entidade.EtiquetaVisual.TextoFormatado.Width / 2) - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        }
                        else
                        {
                            movimentarX = meioItens - (entidade.RectDestaque.Width / 2) - entidade.RectDestaque.X;
                        }
                    }
                    else
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectImagemExibicao.Width)
                            movimentarX = meioItens - (entidade.EtiquetaVisual.TextoFormatado.Width / 2) - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        else
                            movimentarX = meioItens - (entidade.RectImagemExibicao.Width / 2) - entidade.RectImagemExibicao.X;
                    }

                    // Entities already centred are skipped.
                    if (movimentarX != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }
                }
            }
        }
        #endregion

        #region +OrganizarAlinharADireita
        /// <summary>
        /// Moves each selected entity so the right edge of its visible part meets the selection's
        /// largest right edge.
        /// </summary>
        public static void AlinharADireita(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas();
            if (entidadesVisuais.Count() > 1)
            {
                Double maxX = entidadesVisuais.Max(ent => ent.PosicaoTopRightAbsoluto.X);

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    if (entidade.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        // Example: maxX 300 with an event box 60 wide puts the box's left at 240.
                        movimentarX = maxX - entidade.RectCaixaDeEvento.Width - entidade.RectCaixaDeEvento.X;
                    }
                    else if (entidade.Destacado)
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectDestaque.Width)
                        {
                            movimentarX = maxX - entidade.EtiquetaVisual.TextoFormatado.Width - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        }
                        else
                        {
                            movimentarX = maxX - entidade.RectDestaque.Width - entidade.RectDestaque.X;
                        }
                    }
                    else
                    {
                        if (entidade.ExibirEtiqueta && entidade.EtiquetaVisual.TextoFormatado.Width > entidade.RectImagemExibicao.Width)
                            movimentarX = maxX - entidade.EtiquetaVisual.TextoFormatado.Width - entidade.EtiquetaVisual.PosicaoTopLeft.X;
                        else
                            movimentarX = maxX - entidade.RectImagemExibicao.Width - entidade.RectImagemExibicao.X;
                    }

                    if (movimentarX != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }
                }
            }
        }
        #endregion

        #region +OrganizarAlinharAcima
        /// <summary>
        /// Moves each selected entity so the top of its visible rectangle meets the smallest top in
        /// the selection.
        /// </summary>
        public static void AlinharAcima(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().ToList();
            // At least two selected entities are needed.
            if (entidadesVisuais.Count() > 1)
            {
                Double minY = entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.Y);

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    if (entidade.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        movimentarY = minY - entidade.RectCaixaDeEvento.TopLeft.Y;
                    }
                    else if (entidade.Destacado)
                    {
                        movimentarY = minY - entidade.RectDestaque.TopLeft.Y;
                    }
                    else
                    {
                        movimentarY = minY - entidade.RectImagemExibicao.TopLeft.Y;
                    }


                    if (movimentarY != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }

                }
            }
        }
        #endregion

        #region +OrganizarAlinharAoMeio
        /// <summary>
        /// Centres each selected entity vertically on the midpoint of the selection's top and
        /// bottom.
        /// </summary>
        public static void AlinharAoMeio(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().ToList();
            if (entidadesVisuais.Count() > 1)
            {
                Double minY = entidadesVisuais.Min(ent => ent.PosicaoTopLeftAbsoluto.Y);
                Double maxY = entidadesVisuais.Max(ent => ent.PosicaoBottonRightAbsoluto.Y);

                Double ymeio = (minY + maxY) / 2;

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    // Uses the absolute top plus half of Altura. With minY 100 and maxY 300, an
                    // entity of height 40 gets top 180.
                    movimentarY = ymeio - (entidade.PosicaoTopLeftAbsoluto.Y + entidade.Altura / 2);

                    if (movimentarY != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }
                }
            }
        }
        #endregion

        #region +OrganizarAlinharAbaixo
        /// <summary>
        /// Moves each selected entity so its bottom meets the selection's largest bottom.
        /// </summary>
        public static void AlinharAbaixo(Board board)
        {
            List<EntidadeVisual> entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().ToList();
            if (entidadesVisuais.Count() > 1)
            {
                Double maxY = entidadesVisuais.Max(ent => ent.PosicaoBottonRightAbsoluto.Y);

                Double movimentarX = 0;
                Double movimentarY = 0;

                foreach (var entidade in entidadesVisuais)
                {
                    // The move is the difference between bottom-right y values, so only y changes.
                    movimentarY = maxY - entidade.PosicaoBottonRightAbsoluto.Y;

                    if (movimentarY != 0)
                    {
                        entidade.Movimentar(movimentarX, movimentarY);
                        entidade.RedesenharLigacoes();
                    }
                }
            }
        }
        #endregion

        #region +OrganizarEspacarHorizontalmente
        /// <summary>
        /// Puts the selected entities in a row by their left edges, each 25 units after the
        /// previous one's right edge; the leftmost stays put.
        /// </summary>
        public static void EspacarHorizontalmente(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.X);
            if (!entidadesVisuais.Any())
                return;

            Double left = entidadesVisuais.First().PosicaoTopLeftAbsoluto.X;

            foreach (var entidade in entidadesVisuais)
            {
                Double movimentarX = left - entidade.PosicaoTopLeftAbsoluto.X;
                Double movimentarY = 0;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                // The next left = this left + width + 25; left 100 with width 40 gives 165.
                left = entidade.PosicaoTopLeftAbsoluto.X + entidade.Largura + 25;
            }
        }
        #endregion

        #region +OrganizarEspacarHorizontalmenteMais
        /// <summary>
        /// Pushes selected entities right by 0, 5, 10 and so on in x order, widening each gap by 5.
        /// </summary>
        public static void EspacarHorizontalmenteMais(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.X);
            if (!entidadesVisuais.Any())
                return;

            Double distanciaAdicionar = 0;

            foreach (var entidade in entidadesVisuais)
            {
                Double movimentarX = distanciaAdicionar;
                Double movimentarY = 0;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                distanciaAdicionar += 5;
            }
        }
        #endregion

        #region +OrganizarEspacarHorizontalmenteMenos
        /// <summary>
        /// Pulls selected entities left by 0, 5, 10 and so on in x order, but never lets a centre
        /// come closer than 10 to the previous centre.
        /// </summary>
        public static void EspacarHorizontalmenteMenos(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.X);
            if (!entidadesVisuais.Any())
                return;

            double distanciaRemover = 0;
            double meioItemAjustado = 0;
            double meioAntigoItem = 0;

            foreach (var entidade in entidadesVisuais)
            {
                // Centres 100, 112 and 200: the first stays; the second would reach 107, within 10
                // of 100, so it moves by 2 to 110; the third moves 10 to 190.
                if ((entidade.PosicaoTopLeftAbsoluto.X + (entidade.Largura / 2) - distanciaRemover) <= meioAntigoItem + 10)
                    meioItemAjustado = (entidade.PosicaoTopLeftAbsoluto.X + (entidade.Largura / 2) - meioAntigoItem) - 10;
                else
                    meioItemAjustado = distanciaRemover;

                Double movimentarX = -meioItemAjustado;
                Double movimentarY = 0;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                // Records the centre after the move for the next comparison.
                meioAntigoItem = (entidade.PosicaoTopLeftAbsoluto.X + (entidade.Largura / 2));

                distanciaRemover += 5;
            }
        }
        #endregion

        #region +OrganizarEspacarVerticalmente
        /// <summary>
        /// Stacks the selected entities by top, each 15 below the previous one's bottom; the
        /// topmost stays put.
        /// </summary>
        public static void EspacarVerticalmente(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.Y);
            if (!entidadesVisuais.Any())
                return;

            Double top = entidadesVisuais.First().PosicaoTopLeftAbsoluto.Y;

            foreach (var entidade in entidadesVisuais)
            {
                Double movimentarX = 0;
                Double movimentarY = top - entidade.PosicaoTopLeftAbsoluto.Y;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                // The next top = this top + Altura + 15.
                top = entidade.PosicaoTopLeftAbsoluto.Y + entidade.Altura + 15;
            }
        }
        #endregion

        #region +OrganizarEspacarVerticalmenteMais
        /// <summary>
        /// Pushes selected entities down by 0, 5, 10 and so on in y order, widening each gap by 5.
        /// </summary>
        public static void EspacarVerticalmenteMais(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.Y);
            if (!entidadesVisuais.Any())
                return;

            Double distanciaAdicionar = 0;

            foreach (var entidade in entidadesVisuais)
            {
                Double movimentarX = 0;
                Double movimentarY = distanciaAdicionar;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                distanciaAdicionar += 5;
            }
        }
        #endregion

        #region +OrganizarEspacarVerticalmenteMenos
        /// <summary>
        /// Pulls selected entities up by 0, 5, 10 and so on, keeping each image's vertical centre
        /// at least 10 below the previous one.
        /// </summary>
        public static void EspacarVerticalmenteMenos(Board board)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.Y);
            if (!entidadesVisuais.Any())
                return;

            double distanciaRemover = 0;
            double meioItemAjustado = 0;
            double meioAntigoItem = 0;

            foreach (var entidade in entidadesVisuais)
            {
                // This uses the image rectangle's centre, unlike the horizontal version, which
                // uses the absolute position and Largura.
                if ((entidade.RectImagemExibicao.Y + (entidade.RectImagemExibicao.Height / 2) - distanciaRemover) <= meioAntigoItem + 10)
                    meioItemAjustado = (entidade.RectImagemExibicao.Y + (entidade.RectImagemExibicao.Height / 2) - meioAntigoItem) - 10;
                else
                    meioItemAjustado = distanciaRemover;

                Double movimentarX = 0;
                Double movimentarY = -meioItemAjustado;

                entidade.Movimentar(movimentarX, movimentarY);

                entidade.RedesenharLigacoes();

                meioAntigoItem = (entidade.RectImagemExibicao.Y + (entidade.RectImagemExibicao.Height / 2));

                distanciaRemover += 5;
            }
        }
        #endregion

        #region +OrganizarAlinharLinhaDeTemaAEsquerda
        /// <summary>
        /// Centres the selected theme lines, or all of them when none is selected, on the board's
        /// leftmost x, then redraws them.
        /// </summary>
        public static void AlinharLinhaDeTemaEsquerda(Board board)
        {
            var linhasDeTemaSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);
            var linhasDeTemaNoBoard = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);

            //Move as linhas de temas selecionadas
            if (linhasDeTemaSelecionadas.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaSelecionadas, board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda());
            else if (linhasDeTemaNoBoard.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaNoBoard, board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda());

            AtulizarDesenhosLinhaDetema(board);
        }
        #endregion

        #region +OrganizarAlinharLinhaDeTemaPorCentro
        /// <summary>
        /// Centres the theme lines on the midpoint between the board's leftmost and rightmost x.
        /// </summary>
        public static void AlinharLinhaDeTemaCentro(Board board)
        {
            var linhasDeTemaSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);
            var linhasDeTemaNoBoard = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);

            Double x = (board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita() + board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda()) / 2;

            //Move as linhas de temas selecionadas
            if (linhasDeTemaSelecionadas.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaSelecionadas, x);
            else if (linhasDeTemaNoBoard.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaNoBoard, x);

            AtulizarDesenhosLinhaDetema(board);
        }
        #endregion

        #region +OrganizarAlinharLinhaDeemaADireita
        /// <summary>
        /// Centres the theme lines on the board's rightmost x.
        /// </summary>
        public static void AlinharLinhaDeTemaDireita(Board board)
        {
            var linhasDeTemaSelecionadas = board.GetEntidadesVisuaisSelecionadas().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);
            var linhasDeTemaNoBoard = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == Caseboard.Entities.TipoEntidade.LinhaDeTema);

            //Move as linhas de temas selecionadas
            if (linhasDeTemaSelecionadas.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaSelecionadas, board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita());
            else if (linhasDeTemaNoBoard.Count() > 0)
                AlinharLinhasDeTema(board, linhasDeTemaNoBoard, board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita());

            AtulizarDesenhosLinhaDetema(board);
        }
        #endregion

        #region +OrganizarAlinharLinhaDeTemaPelaSelecao
        /// <summary>
        /// Centres every theme line on the PosicaoTopLeft.X of the first selected theme line, so
        /// that line's centre moves onto its own earlier x.
        /// </summary>
        public static void AlinharLinhaDeTemaPelaSelecao(Board board)
        {
            var linhasDeTemaSelecionada = board.GetEntidadesVisuaisSelecionadas().FirstOrDefault(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema);
            var linhasDeTemaNoBoard = board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema);

            // Without a selected theme line nothing moves, but the lines are still redrawn.
            if (linhasDeTemaSelecionada != null)
                AlinharLinhasDeTema(board, linhasDeTemaNoBoard, linhasDeTemaSelecionada.PosicaoTopLeft.X);

            AtulizarDesenhosLinhaDetema(board);
        }
        #endregion

        /// <summary>
        /// Moves each line so its horizontal centre (absolute left + half of Largura) sits on the
        /// given x; target 500 with width 20 puts its left at 490.
        /// </summary>
        private static void AlinharLinhasDeTema(Board board, IEnumerable<EntidadeVisual> linhasDeTema, Double left)
        {
            foreach (var linhaDeTema in linhasDeTema)
            {
                Double movimentarX = left - (linhaDeTema.Largura / 2) - linhaDeTema.PosicaoTopLeftAbsoluto.X;

                if (movimentarX != 0)
                    linhaDeTema.Movimentar(movimentarX, 0);
            }
        }

        //Redesenha as Linhas de Tema considerando suas Ligações
        public static void AtulizarDesenhosLinhaDetema(Board board)
        {
            // Extents are read once, before any line is redrawn.
            Double menorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
            Double maiorX = board.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();
            foreach (var linhaDeTema in board.GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema))
                linhaDeTema.Desenhar(menorX, maiorX);
        }

        /// <summary>
        /// Redraws only the links with either end equal to the entity, found by scanning every
        /// board link.
        /// </summary>
        public static void AtualizarLigacoesAoAlinhar(Board board, EntidadeVisual entidade)
        {
            var ligacoes = board.GetLigacoesVisuais();
            foreach (var lig in ligacoes.Where(lig => lig.EntidadeVisualA.Equals(entidade) || lig.EntidadeVisualB.Equals(entidade)))
                lig.Desenhar();
        }

        #region +OrganizarEntidadesSelecionadas
        /// <summary>
        /// Moves every selected entity by the same delta, redraws its links and marks the board as
        /// edited.
        /// </summary>
        public static void MovimentarSelecionados(Board board, Double deltaX, Double deltaY)
        {
            var entidadesVisuais = board.GetEntidadesVisuaisSelecionadas().OrderBy(ent => ent.PosicaoTopLeftAbsoluto.X);
            // With nothing selected, the board is not marked as edited.
            if (!entidadesVisuais.Any())
                return;

            foreach (var entidade in entidadesVisuais)
            {
                entidade.Movimentar(deltaX, deltaY);

                entidade.LigacoesVisuais.ForEach(lig => lig.Desenhar());

            }

            board.Editado = true;
        }
        #endregion
    }
}
