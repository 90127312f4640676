/*
 * Keeps the board's undo and redo history as two stacks of recorded actions and replays them
 * against the board. The Add methods snapshot what an edit needs in order to be reversed and push
 * it onto the undo stack: inserted or deleted objects, start positions and deltas, previous
 * attribute values, previous multiplicity, or serialised formatting. Every Add method except
 * AddAcaoLayoutFinal and the AddAcaoCopiarFormatacao overloads also empties the redo stack.
 * Desfazer pops the newest action, applies its inverse and moves it to the redo stack, and Refazer
 * makes the reverse trip. Insertions, deletions, layouts and moves have separate undo and redo
 * routines; attribute, multiplicity and formatting actions use one routine that swaps the stored
 * value with the live one, so the same record serves both directions. Layout actions need two
 * calls, AddAcaoLayoutInicial before the layout runs and AddAcaoLayoutFinal after it.
 */
using _solrezo.Caseboard.Entities;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Every entry on either stack is an AcaoDesfazerRefazer, and its Acao kind fixes the runtime
    /// type of ItensDaAcao. Inserir, Excluir and Movimentar use DRObjetosVisuais, and Layout uses
    /// DRMovimentarObjetos. Visual, Multiplicidade and CopiarFormatacao use lists of
    /// DRAlteracaoVisual, DRAlteracaoMultiplicidade or DRAlteracaoCopiaFormatacao. The undo and
    /// redo routines cast ItensDaAcao back to that type and do nothing when the cast fails. A new
    /// action kind must therefore use the same type where it is recorded and where it is replayed.
    /// </summary>
    public class DesfazerRefazer
    {
        /// <summary>
        /// Undo history, with the newest action on top. The Add methods push here. Desfazer pops
        /// from here, and Refazer pushes each replayed action back here. The setter is public, so
        /// assigning a new stack replaces the whole undo history at once.
        /// </summary>
        public Stack<AcaoDesfazerRefazer> AcoesParaDesfazer { get; set; } = new Stack<AcaoDesfazerRefazer>();

        /// <summary>
        /// Redo history. Only Desfazer and Refazer push here, and Refazer pops from here. Each
        /// entry describes how to move forward from the state Desfazer left behind. For that reason
        /// the Add methods that record a fresh edit clear this stack first.
        /// </summary>
        public Stack<AcaoDesfazerRefazer> AcoesParaRefazer { get; set; } = new Stack<AcaoDesfazerRefazer>();

        #region Adiciona ação

        /// <summary>
        /// Records an insertion: undo deletes the given objects and redo inserts them again. The
        /// lists are stored by reference and not copied, so a caller that later changes them
        /// changes what undo and redo act on. A null link or corner list becomes an empty list
        /// here. A null entity list stays null; DesfazerInserir skips it and RefazerInserir
        /// replaces it with an empty list on the record.
        /// </summary>
        public void AddAcaoInserir(List<EntidadeVisual> EntidadesVisuais, List<LigacaoVisual> LigacoesVisuais = null, List<CantoVisual> CantosVisuais = null)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            // Adiciona ação de inserir na stack de desfazer
            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.Inserir,
                ItensDaAcao = new DRObjetosVisuais
                {
                    EntidadesVisuais = EntidadesVisuais,
                    LigacoesVisuais = LigacoesVisuais ?? new List<LigacaoVisual>(),
                    CantosVisuais = CantosVisuais ?? new List<CantoVisual>()
                }
            });
        }

        /// <summary>
        /// Records a deletion: undo reinserts the objects through Board.InserirDados and reattaches
        /// the corners to their links, and redo deletes them again. Unlike AddAcaoInserir, the
        /// lists are stored exactly as given, null included. DesfazerExcluir later replaces null
        /// entity and link lists with empty ones, and both undo and redo skip a null corner list.
        /// The lists are held by reference, so they must still contain the deleted objects when
        /// undo runs.
        /// </summary>
        public void AddAcaoExcluir(List<EntidadeVisual> EntidadesVisuais, List<LigacaoVisual> LigacoesVisuais, List<CantoVisual> CantosVisuais)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            // Adiciona ação de excluir na stack de desfazer
            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.Excluir,
                ItensDaAcao = new DRObjetosVisuais
                {
                    EntidadesVisuais = EntidadesVisuais,
                    LigacoesVisuais = LigacoesVisuais,
                    CantosVisuais = CantosVisuais
                }
            });
        }

        /// <summary>
        /// First half of a layout record. It snapshots the position of every entity on the board,
        /// of every link between two icon entities, and of every link corner, then pushes a Layout
        /// action whose deltas are not yet filled in. AddAcaoLayoutFinal must be called after the
        /// layout has moved the objects, while this action is still on top of the undo stack. That
        /// call turns the snapshots into deltas, and DesfazerLayout and RefazerLayout read only the
        /// deltas, never the start positions.
        /// </summary>
        public void AddAcaoLayoutInicial(Board board)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            // One record per entity on the board. PosicaoInicial is built as a new Point from the
            // X and Y values, so it keeps the start coordinates after the entity's PosicaoTopLeft
            // changes.
            var MovimentarEntidadesVisuais = new List<DRMovimentarEntidadeVisual>();

            // Every entity that board.GetEntidadesVisuais returns is recorded, not just a
            // selection, so undoing a layout moves the whole board back.
            foreach (var ent in board.GetEntidadesVisuais())
            {
                MovimentarEntidadesVisuais.Add(new DRMovimentarEntidadeVisual
                {
                    EntidadeVisual = ent,
                    PosicaoInicial = new Point(ent.PosicaoTopLeft.X, ent.PosicaoTopLeft.Y)
                });
            }

            var MovimentarLigacoesVisuais = new List<DRMovimentarLigacaoVisual>();
            // Only links whose two ends are both of type Icone are recorded. DesfazerMovimentar
            // and RefazerMovimentar use the same filter. Other links get no position record and
            // are not moved directly by undo or redo of the layout. The first drawing point is the
            // reference for measuring how far the link moved.
            foreach (var lig in board.GetLigacoesVisuais().Where(lig => lig.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone && lig.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone))
            {
                // The reference point is the link's first drawing point, PontosParaDesenhar[0], so
                // the link must already have at least one point to draw when the snapshot is
                // taken.
                MovimentarLigacoesVisuais.Add(new DRMovimentarLigacaoVisual
                {
                    LigacaoVisual = lig,
                    PosicaoInicial = lig.PontosParaDesenhar[0]
                });
            }

            var MovimentarCantosVisuais = new List<DRMovimentarCantoVisual>();
            // Corners are gathered from every link on the board, with no Icone filter. Each link's
            // CantosVisuais list is flattened into one list of records, each keyed on the corner's
            // PontoDeReferencia.
            foreach (var canX in board.GetLigacoesVisuais().Select(lig => lig.CantosVisuais))
            {
                foreach (var can in canX)
                {
                    MovimentarCantosVisuais.Add(new DRMovimentarCantoVisual
                    {
                        CantoVisual = can,
                        PosicaoInicial = new Point(can.PontoDeReferencia.X, can.PontoDeReferencia.Y)
                    });
                }
            }

            // Adiciona ação de layout na stack de desfazer
            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.Layout,
                ItensDaAcao = new DRMovimentarObjetos
                {
                    MovimentarEntidadesVisuais = MovimentarEntidadesVisuais,
                    MovimentarLigacoesVisuais = MovimentarLigacoesVisuais,
                    MovimentarCantosVisuais = MovimentarCantosVisuais
                }
            });
        }

        /// <summary>
        /// Second half of a layout record. It pops the Layout action pushed by
        /// AddAcaoLayoutInicial, turns each stored start position into a displacement (final
        /// position minus initial), and pushes the same action back on top. The redo stack is not
        /// touched here, because AddAcaoLayoutInicial already cleared it.
        /// </summary>
        public void AddAcaoLayoutFinal(Board board)
        {
            // With an empty undo history there is no start snapshot to complete, so the method
            // returns before popping.
            if (!AcoesParaDesfazer.Any())
                return;

            // Busca ação de Layout Inicial dentro da pilha de Desfazer
            var acao = AcoesParaDesfazer.Pop();
            // The top action is expected to be the Layout record. For any other ItensDaAcao type,
            // the as-cast gives null and the method returns at the next check.
            var itensAcao = acao.ItensDaAcao as DRMovimentarObjetos;
            if (itensAcao == null)
                return;

            // Delta = current position minus snapshot. Example: an entity recorded at (100, 50)
            // that the layout left at (160, 20) gets the delta (60, -30). DesfazerLayout later
            // moves it by (-60, 30), and RefazerLayout moves it by (60, -30).
            foreach (var dr in itensAcao.MovimentarEntidadesVisuais)
                // Calcula o delta que movimenta os objetos para a posição final
                dr.DeltaMovimentacao = new Point(dr.EntidadeVisual.PosicaoTopLeft.X - dr.PosicaoInicial.X, dr.EntidadeVisual.PosicaoTopLeft.Y - dr.PosicaoInicial.Y);

            // Links get only a horizontal delta, with Y fixed at 0, because undo and redo move
            // links with MovimentarHorizontalmente, which takes only an X offset. Example: a first
            // drawing point that moved from X 40 to X 90 gets the delta (50, 0).
            foreach (var dr in itensAcao.MovimentarLigacoesVisuais)
                dr.DeltaMovimentacao = new Point(dr.LigacaoVisual.PontosParaDesenhar[0].X - dr.PosicaoInicial.X, 0);

            // Corners get a delta on both axes, measured on PontoDeReferencia. DesfazerLayout
            // subtracts it and RefazerLayout adds it, and each then redraws the corner's link.
            foreach (var dr in itensAcao.MovimentarCantosVisuais)
                dr.DeltaMovimentacao = new Point(dr.CantoVisual.PontoDeReferencia.X - dr.PosicaoInicial.X, dr.CantoVisual.PontoDeReferencia.Y - dr.PosicaoInicial.Y);

            // Atualiza ação de Layout Inicial na pilha de Desfazer
            acao.ItensDaAcao = itensAcao;
            // The same action object goes back on top, now holding the deltas. The assignment to
            // ItensDaAcao above writes back the same instance that was read, so the deltas are
            // already stored in it.
            AcoesParaDesfazer.Push(acao);
        }

        /// <summary>
        /// Records a drag of a set of objects by one shared displacement. Undo moves every entity
        /// and corner by the negated delta, and every icon-to-icon link horizontally by the negated
        /// X; redo applies the delta again. Example: the delta (25, -10) is undone with
        /// Movimentar(-25, 10) on each entity. Any of the three lists may be null, and undo and
        /// redo skip a null list.
        /// </summary>
        public void AddAcaoMovimentar(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais, List<CantoVisual> cantosVisuais, Point deltaMovimentacao)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            // Adiciona ação de movimentar na stack de desfazer
            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.Movimentar,
                ItensDaAcao = new DRObjetosVisuais
                {
                    EntidadesVisuais = entidadesVisuais,
                    LigacoesVisuais = ligacoesVisuais,
                    CantosVisuais = cantosVisuais,
                    DeltaMovimentacao = deltaMovimentacao
                }
            });
        }

        /// <summary>
        /// Records the current value of one visual attribute on each given entity or link. It has
        /// to be called before the new value is applied, because DesfazerVisual writes the stored
        /// value back and keeps the live value in its place. All records from one call form a
        /// single Visual action, so one undo reverts the whole selection. Entity attributes read
        /// only entidadesVisuais, link attributes read only ligacoesVisuais, and label text
        /// attributes read both; a list that is read must not be null. An attribute with no case
        /// below pushes nothing, although the redo stack has already been emptied.
        /// </summary>
        public void AddAcaoVisual(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais, AtributoVisual atributoVisual)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            // Each case builds a new list of DRAlteracaoVisual with the attribute, the target
            // object and the live value, then pushes it as one Visual action. The cases differ
            // only in which property is read and which list is walked.
            switch (atributoVisual)
            {
                // The entity type is stored as its enum value. On undo it is cast back to
                // TipoEntidade, the visual is rebuilt, and the entity's links are redrawn too.
                case AtributoVisual.TipoEntidade:
                    var treTipoEntidade = new List<DRAlteracaoVisual>();
                    // foreach para add um DRAlteracaoVisual por objeto visual

                    foreach (var ent in entidadesVisuais)
                    {
                        treTipoEntidade.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.TipoDeEntidade,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treTipoEntidade
                    });
                    break;

                // The icon path is read from the underlying Entidade, not from the visual. Undo
                // writes it back through ToString, so the stored value has to be non-null for that
                // call.
                case AtributoVisual.IconeEntidade:
                    var treIconeVisual = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treIconeVisual.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.Entidade.Icone,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treIconeVisual
                    });
                    break;

                // The display image is stored as a JObject from ToJObject, or as null when the
                // entity has none. Undo rebuilds the image from that JObject with FromJObject, or
                // removes it when the stored value is null.
                case AtributoVisual.ImagemExibicaoEntidade:
                    var treImagemVisual = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treImagemVisual.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.Entidade.ImagemExibicao != null ? ent.Entidade.ImagemExibicao.ToJObject() : null,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treImagemVisual
                    });
                    break;

                // Despite the attribute name, the stored value is ProporcaoImagemExibicao, a
                // double. Undo unboxes it as a double and redraws the entity's links as well.
                case AtributoVisual.TamanhoIconeEntidade:
                    var treProporcaoImagemVisual = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treProporcaoImagemVisual.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.ProporcaoImagemExibicao,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treProporcaoImagemVisual
                    });
                    break;

                // Stores EstiloDeIcone. Undo casts it back to EstiloIcone and rebuilds only the
                // entity, without redrawing its links.
                case AtributoVisual.EstiloIconeEntidade:
                    var treEstiloDeIcone = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEstiloDeIcone.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EstiloDeIcone,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEstiloDeIcone
                    });
                    break;

                // Stores the ExibirEtiqueta flag that lives on the entity. MostrarEtiquetaLigacao,
                // further down, reads the flag that lives on links instead.
                case AtributoVisual.MostrarEtiquetaEntidade:
                    var treExibirEtiqueta = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treExibirEtiqueta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.ExibirEtiqueta,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treExibirEtiqueta
                    });
                    break;

                // Icon fill colour and icon outline colour both record the same CorIcone brush.
                // DesfazerVisual handles both labels in one shared case that writes CorIcone back,
                // so no separate outline property is read or restored.
                case AtributoVisual.CorIconeEntidade:
                case AtributoVisual.CorContornoIconeEntidade:
                    var treCorIcone = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCorIcone.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorIcone,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorIcone
                    });
                    break;

                // For an entity that is already highlighted, the previous highlight name is
                // stored. For an entity that is not highlighted, the record is relabelled
                // DestacarEntidade and holds the current Destacado value, false, so undo turns the
                // highlight off instead of restoring a name. The choice is made per entity, so one
                // action can hold both kinds of record.
                case AtributoVisual.EstiloDestaqueEntidade:
                    var treNomeDestaque = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        // Se destaque está desligado, temos que forçar o remover do quadro de destaques antes de ligar o campo NomeDestaque 
                        if (ent.Destacado)
                        {
                            treNomeDestaque.Add(new DRAlteracaoVisual
                            {
                                AtributoVisual = atributoVisual,
                                EntidadeVisual = ent,
                                ValorObjeto = ent.NomeDestaque,
                            });
                        }
                        else
                        {
                            treNomeDestaque.Add(new DRAlteracaoVisual
                            {
                                AtributoVisual = AtributoVisual.DestacarEntidade,
                                EntidadeVisual = ent,
                                ValorObjeto = ent.Destacado,
                            });
                        }
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treNomeDestaque
                    });
                    break;

                // Stores the highlight brush CorDestaque. Undo casts it back to Brush and rebuilds
                // only the entity.
                case AtributoVisual.CorDestaqueEntidade:
                    var treCorDestaque = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCorDestaque.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorDestaque,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorDestaque
                    });
                    break;

                // Stores the constant true rather than reading the entity. Undo therefore sets
                // Destacado to true on every entity in the list and saves each entity's Destacado
                // value at that moment for redo.
                case AtributoVisual.RemoverDestaqueEntidade:
                    var treRemoverDaCorDestaque = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treRemoverDaCorDestaque.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = true,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treRemoverDaCorDestaque
                    });
                    break;

                // Stores FormaGeometrica. It is restored as FormaSimplificada, and only the entity
                // is redrawn.
                case AtributoVisual.FormaGeometrica:
                    var treFormaGeometrica = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treFormaGeometrica.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.FormaGeometrica,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treFormaGeometrica
                    });
                    break;

                // Stores the shape outline thickness as an int. Undo unboxes it as an int and,
                // unlike the shape colour cases, also redraws the entity's links.
                case AtributoVisual.EspessuraContornoFormaGeometrica:
                    var treEspessuraLinhaForma = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEspessuraLinhaForma.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EspessuraLinhaFormaGeometrica,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEspessuraLinhaForma
                    });
                    break;

                // The outline brush of the shape is stored as-is, and undo casts it back to Brush.
                case AtributoVisual.CorContornoFormaGeometrica:
                    var treContornoFormaGeometrica = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treContornoFormaGeometrica.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorContornoFormaGeometrica,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treContornoFormaGeometrica
                    });
                    break;

                // The attribute is named CorFundo, but the value is read from
                // CorCentroFormaGeometrica, the same property undo writes back.
                case AtributoVisual.CorFundoFormaGeometrica:
                    var treCentroFormaGeometrica = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCentroFormaGeometrica.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorCentroFormaGeometrica,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCentroFormaGeometrica
                    });
                    break;

                // The left terminal maps to FormaInicioLinhaDeTema, and in the next case the right
                // terminal maps to FormaFimLinhaDeTema. Both are restored as
                // FormaTerminacaoLinhaDeTema.
                case AtributoVisual.FormaTerminalEsquerdoLinhaDeTema:
                    var treFormaInicioLinhaTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treFormaInicioLinhaTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.FormaInicioLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treFormaInicioLinhaTema
                    });
                    break;

                case AtributoVisual.FormaTerminalDireitoLinhaDeTema:
                    var treFormaFimLinhaDeTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treFormaFimLinhaDeTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.FormaFimLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treFormaFimLinhaDeTema
                    });
                    break;

                // The theme line style is stored as an EstiloLinha value, the same enum used for
                // event box lines and for links.
                case AtributoVisual.EstiloLinhaDeTema:
                    var treEstiloLinhaDeTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEstiloLinhaDeTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EstiloLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEstiloLinhaDeTema
                    });
                    break;

                // The theme line colour is stored as a Brush. Undo rebuilds only the entity.
                case AtributoVisual.CorLinhaDeTema:
                    var treCorLinhaDeTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCorLinhaDeTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorLinhaDeTema
                    });
                    break;

                // Theme line thickness and scope, in the next case, are the two theme line
                // attributes whose undo also redraws the entity's links.
                case AtributoVisual.EspessuraLinhaDeTema:
                    var treEspessuraLinhaDeTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEspessuraLinhaDeTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EspessuraLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEspessuraLinhaDeTema
                    });
                    break;

                // The scope is stored as an AbrangenciaLinhaDeTema value and cast back to that
                // enum on undo.
                case AtributoVisual.AbrangenciaLinhaDeTema:
                    var treAbrangenciaDaLinhaDeTema = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treAbrangenciaDaLinhaDeTema.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.AbrangenciaDaLinhaDeTema,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treAbrangenciaDaLinhaDeTema
                    });
                    break;

                // The four event box attributes store the line style, line colour, background
                // colour and line thickness found on the entity. Only the thickness case redraws
                // links on undo.
                case AtributoVisual.EstiloLinhaCaixaDeEvento:
                    var treEstiloLinhaCaixaDeEvento = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEstiloLinhaCaixaDeEvento.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EstiloLinhaCaixaDeEvento,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEstiloLinhaCaixaDeEvento
                    });
                    break;

                case AtributoVisual.CorLinhaCaixaDeEvento:
                    var treCorLinhaCaixaDeEvento = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCorLinhaCaixaDeEvento.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorLinhaCaixaDeEvento,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorLinhaCaixaDeEvento
                    });
                    break;

                // The attribute is named CorFundo, but the value is read from
                // CorBackgroundCaixaDeEvento, the property undo restores.
                case AtributoVisual.CorFundoCaixaDeEvento:
                    var treCorBackgruoudCaixaDeEvento = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCorBackgruoudCaixaDeEvento.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.CorBackgroundCaixaDeEvento,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorBackgruoudCaixaDeEvento
                    });
                    break;

                // The event box line thickness is stored as an int, so the undo cast requires
                // EspessuraLinhaCaixaDeEvento to be an int.
                case AtributoVisual.EspessuraLinhaCaixaDeEvento:
                    var treEspessuraLinhaCaixaDeEvento = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEspessuraLinhaCaixaDeEvento.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EspessuraLinhaCaixaDeEvento,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEspessuraLinhaCaixaDeEvento
                    });
                    break;

                // From here on, link attributes walk ligacoesVisuais and set LigacaoVisual on each
                // record, leaving EntidadeVisual null. Style, direction, thickness and the three
                // colours live on the underlying Ligacao. The label flag and the two distances
                // live on the LigacaoVisual itself.
                case AtributoVisual.EstiloLinhaLigacao:
                    var treEstiloDaLigacao = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treEstiloDaLigacao.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.EstiloDaLinha,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEstiloDaLigacao
                    });
                    break;

                // The arrow direction is stored as read from Ligacao.Direcao and written back on
                // undo through ToString, so it must not be null when undone.
                case AtributoVisual.DirecaoLigacao:
                    var treDirecaoDaSeta = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treDirecaoDaSeta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.Direcao,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treDirecaoDaSeta
                    });
                    break;

                // Link thickness is stored as an int. Undo redraws only the link, with
                // Desenhar(false).
                case AtributoVisual.EspessuraLigacao:
                    var treEspessuraDaLinha = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treEspessuraDaLinha.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.Espessura,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEspessuraDaLinha
                    });
                    break;

                // The line colour, and the arrow outline and fill colours in the next two cases,
                // are stored as Brush references and cast back to Brush on undo.
                case AtributoVisual.CorLigacao:
                    var treCorDaLinha = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treCorDaLinha.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.Cor,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorDaLinha
                    });
                    break;

                case AtributoVisual.CorContornoSetaLigacao:
                    var treCorContornoSeta = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treCorContornoSeta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.CorContornoSetas,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorContornoSeta
                    });
                    break;

                case AtributoVisual.CorFundoSetaLigacao:
                    var treCorPreenchimentoSeta = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treCorPreenchimentoSeta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.Ligacao.CorPreenchimentoSetas,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCorPreenchimentoSeta
                    });
                    break;

                // Only the ExibirEtiqueta flag on the LigacaoVisual is recorded. The entity flag
                // is handled by MostrarEtiquetaEntidade.
                case AtributoVisual.MostrarEtiquetaLigacao:
                    var treExibirEtiquetaL = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treExibirEtiquetaL.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.ExibirEtiqueta,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treExibirEtiquetaL
                    });
                    break;

                // Both distance values, between entities and between parallel lines, are stored as
                // ints on the LigacaoVisual and restored with an int unboxing cast.
                case AtributoVisual.DistanciaEntidadesLigacao:
                    var treDistanciaEntreAsEntidades = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treDistanciaEntreAsEntidades.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.DistanciaDasEntidades,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treDistanciaEntreAsEntidades
                    });
                    break;

                case AtributoVisual.DistanciaEntreLigacoesLigacao:
                    var treDistanciaEntreAsLinhas = new List<DRAlteracaoVisual>();
                    foreach (var lig in ligacoesVisuais)
                    {
                        treDistanciaEntreAsLinhas.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.DistanciaEntreAsLinhas,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treDistanciaEntreAsLinhas
                    });
                    break;

                // Label text attributes apply to entities and links together. One record is added
                // per entity, then one per link, all in the same action. DesfazerVisual tells them
                // apart by checking whether EntidadeVisual is set before looking at LigacaoVisual.
                case AtributoVisual.NomeFonteTextoEtiqueta:
                    var treFonte = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treFonte.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Fonte,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treFonte.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Fonte,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treFonte
                    });
                    break;

                // Font size is read from EtiquetaVisual.TamanhoFonte on both entities and links.
                // Undo unboxes it as an int on both paths.
                case AtributoVisual.TamanhoFonteTextoEtiqueta:
                    var treTamanho = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treTamanho.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.TamanhoFonte,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treTamanho.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.TamanhoFonte,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treTamanho
                    });
                    break;

                // The label colour is stored as a Brush for both entities and links. Only the link
                // path of the undo redraws anything beyond the object itself.
                case AtributoVisual.CorFonteTextoEtiqueta:
                    var treCor = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treCor.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Cor,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treCor.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Cor,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treCor
                    });
                    break;

                // Bold and italic, in the next case, are stored as booleans. On undo a null stored
                // value counts as false.
                case AtributoVisual.NegritoTextoEtiqueta:
                    var treNegrito = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treNegrito.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Negrito,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treNegrito.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Negrito,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treNegrito
                    });
                    break;

                case AtributoVisual.ItalicoTextoEtiqueta:
                    var treItalico = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treItalico.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Italico,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treItalico.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Italico,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treItalico
                    });
                    break;

                // Underline and strikethrough are recorded independently here, but undo keeps them
                // exclusive: restoring either one as true clears the other on the same label.
                case AtributoVisual.SublinhadoTextoEtiqueta:
                    var treSublinhado = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treSublinhado.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Sublinhado,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treSublinhado.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Sublinhado,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treSublinhado
                    });
                    break;

                case AtributoVisual.TachadoTextoEtiqueta:
                    var treTachado = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treTachado.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Tachado,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treTachado.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Tachado,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treTachado
                    });
                    break;

                // All three alignment commands record the current Alinhamento value, so undo
                // restores whatever alignment was in place, whichever of the three was chosen.
                case AtributoVisual.AlinhamentoEsquedaTextoEtiqueta:
                case AtributoVisual.AlinhamentoCentroTextoEtiqueta:
                case AtributoVisual.AlinhamentoDireitaTextoEtiqueta:
                    var treEtiqueta = new List<DRAlteracaoVisual>();
                    foreach (var ent in entidadesVisuais)
                    {
                        treEtiqueta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            EntidadeVisual = ent,
                            ValorObjeto = ent.EtiquetaVisual.Alinhamento,
                        });
                    }
                    foreach (var lig in ligacoesVisuais)
                    {
                        treEtiqueta.Add(new DRAlteracaoVisual
                        {
                            AtributoVisual = atributoVisual,
                            LigacaoVisual = lig,
                            ValorObjeto = lig.EtiquetaVisual.Alinhamento,
                        });
                    }

                    // Adiciona ação de Alterar na stack de desfazer
                    AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
                    {
                        Acao = AcoesDesfazerRefazer.Visual,
                        ItensDaAcao = treEtiqueta
                    });
                    break;
            }
        }

        /// <summary>
        /// Records one entity's formatting, serialised by Serializador.SerializarEntidadeVisual,
        /// before a paste-formatting operation overwrites it. Unlike most Add methods, it leaves
        /// the redo stack as it is. DesfazerCopiarFormatacao pastes the stored JObject back and
        /// keeps the formatting that was live in its place, so the same record works for undo and
        /// redo.
        /// </summary>
        public void AddAcaoCopiarFormatacao(EntidadeVisual entidadeVisual)
        {
            // Adiciona ação de CopiarFormatacao na stack de desfazer
            var alteracoesCopiarFormatacao = new List<DRAlteracaoCopiaFormatacao>
            {
                new DRAlteracaoCopiaFormatacao
                {
                    EntidadeVisual = entidadeVisual,
                    JFormatacao = Serializador.SerializarEntidadeVisual(entidadeVisual)
                }
            };

            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.CopiarFormatacao,
                ItensDaAcao = alteracoesCopiarFormatacao
            });
        }

        /// <summary>
        /// The link counterpart of the single-entity overload. It serialises with
        /// SerializarLigacaoVisual and sets LigacaoVisual instead of EntidadeVisual.
        /// </summary>
        public void AddAcaoCopiarFormatacao(LigacaoVisual ligacaoVisual)
        {
            // Adiciona ação de CopiarFormatacao na stack de desfazer
            var alteracoesCopiarFormatacao = new List<DRAlteracaoCopiaFormatacao>
            {
                new DRAlteracaoCopiaFormatacao
                {
                    LigacaoVisual = ligacaoVisual,
                    JFormatacao = Serializador.SerializarLigacaoVisual(ligacaoVisual)
                }
            };

            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.CopiarFormatacao,
                ItensDaAcao = alteracoesCopiarFormatacao
            });
        }

        /// <summary>
        /// Serialises each entity on its own, so one undo restores every entity to its own former
        /// formatting. An empty list still pushes an action, with no records, and undoing that
        /// action changes nothing.
        /// </summary>
        public void AddAcaoCopiarFormatacao(List<EntidadeVisual> entidadesVisuais)
        {
            // Adiciona ação de CopiarFormatacao na stack de desfazer
            var alteracoesCopiarFormatacao = new List<DRAlteracaoCopiaFormatacao>();

            foreach (var ent in entidadesVisuais)
            {
                alteracoesCopiarFormatacao.Add(new DRAlteracaoCopiaFormatacao
                {
                    EntidadeVisual = ent,
                    JFormatacao = Serializador.SerializarEntidadeVisual(ent)
                });
            }

            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.CopiarFormatacao,
                ItensDaAcao = alteracoesCopiarFormatacao
            });
        }

        /// <summary>
        /// The same as the entity list overload, for links. Each record holds one link's own
        /// serialised formatting.
        /// </summary>
        public void AddAcaoCopiarFormatacao(List<LigacaoVisual> ligacoesVisuais)
        {
            // Adiciona ação de CopiarFormatacao na stack de desfazer
            var alteracoesCopiarFormatacao = new List<DRAlteracaoCopiaFormatacao>();

            foreach (var lig in ligacoesVisuais)
            {
                alteracoesCopiarFormatacao.Add(new DRAlteracaoCopiaFormatacao
                {
                    LigacaoVisual = lig,
                    JFormatacao = Serializador.SerializarLigacaoVisual(lig)
                });
            }

            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.CopiarFormatacao,
                ItensDaAcao = alteracoesCopiarFormatacao
            });
        }

        /// <summary>
        /// Records multiplicity changes per pair of entities rather than per link. Links between
        /// the same two entities, in either direction, are handled together, and only the first
        /// link of each pair in the given list produces a record. Each record names the pair's
        /// Multipla link, the multiplicity to return to, and the parameters of the link from the
        /// input list. DesfazerMultiplicidade reads these records and swaps their values on each
        /// call.
        /// </summary>
        public void AddAcaoMultiplicidade(List<LigacaoVisual> ligacoesVisuais)
        {
            // Limpa stack de refazer
            if (AcoesParaRefazer.Any())
                AcoesParaRefazer.Clear();

            var alteracoesMultiplicidade = new List<DRAlteracaoMultiplicidade>();
            foreach (var lig in ligacoesVisuais)
            {
                // Skips a link when a record already exists for the same two entities, whichever
                // of them is A and whichever is B.
                if (!VerificaSeLigacaoIrmaJaFoiAdicionada(alteracoesMultiplicidade, lig))
                {
                    // Busca caso ela exista a ligação do par que esta multiplicidade multipla e retorna a multiplicidade (pois teoricamente ele desejase aplicar as mesmas propiredades de multiplicidade)
                    var ligacoesIrmas = LigacaoVisualHelper.GetLigacoesMesmasEntidades(lig).Where(lig => lig.Multiplicidade != Multiplicidade.Multipla).ToList();
                    // If no link between the two entities is found with a multiplicity other than
                    // Multipla, the recorded multiplicity is Multipla. Otherwise it is taken from
                    // the first such sibling.
                    var multiplicidade = Multiplicidade.Multipla;
                    if (ligacoesIrmas.Any())
                        multiplicidade = ligacoesIrmas.First().Multiplicidade;

                    // If the link passed in is not Multipla itself, the record points at the
                    // sibling that is. First throws InvalidOperationException when the helper
                    // returns no Multipla link for the pair.
                    var ligacaoParaAddNaLista = lig;
                    // Pode ter caso em que todas as ligações serão multiplas. logo, pegamos o objeto pertencente a esse par onde essa multiplicidade está única
                    if (lig.Multiplicidade != Multiplicidade.Multipla)
                        ligacaoParaAddNaLista = LigacaoVisualHelper.GetLigacoesMesmasEntidades(lig).First(lig => lig.Multiplicidade == Multiplicidade.Multipla);

                    // MultiplicidadeParametros comes from the link in the input list, not from
                    // ligacaoParaAddNaLista, so the parameters kept are those of the link the
                    // caller passed.
                    alteracoesMultiplicidade.Add(new DRAlteracaoMultiplicidade()
                    {
                        LigacaoVisual = ligacaoParaAddNaLista,
                        Multiplicidade = multiplicidade,
                        MultiplicidadeParametros = lig.MultiplicidadeParametros
                    });
                }
            }

            // One Multiplicidade action is pushed even when every link was skipped or the list was
            // empty. Undoing such an action changes nothing.
            AcoesParaDesfazer.Push(new AcaoDesfazerRefazer()
            {
                Acao = AcoesDesfazerRefazer.Multiplicidade,
                ItensDaAcao = alteracoesMultiplicidade
            });
        }
        /// <summary>
        /// A linear scan over the records built so far, so n input links cost at most about n²/2
        /// comparisons. Endpoints are compared with ==, which for these class types is reference
        /// equality unless EntidadeVisual overloads the operator.
        /// </summary>
        private bool VerificaSeLigacaoIrmaJaFoiAdicionada(List<DRAlteracaoMultiplicidade> alteracoesMultiplicidade, LigacaoVisual ligacaoVisual)
        {
            if (alteracoesMultiplicidade.FirstOrDefault(lig => (lig.LigacaoVisual.EntidadeVisualA == ligacaoVisual.EntidadeVisualA && lig.LigacaoVisual.EntidadeVisualB == ligacaoVisual.EntidadeVisualB) ||
                                                                (lig.LigacaoVisual.EntidadeVisualA == ligacaoVisual.EntidadeVisualB && lig.LigacaoVisual.EntidadeVisualB == ligacaoVisual.EntidadeVisualA)) != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Desfazer Ação

        /// <summary>
        /// Undoes the newest action. Inserir, Excluir, Layout and Movimentar are pushed onto the
        /// redo stack first and then reversed. Visual is reversed first and pushed afterwards, so
        /// if DesfazerVisual throws, that action is on neither stack. Multiplicidade and
        /// CopiarFormatacao need analiseDeVinculos; when it is null, the popped action is not
        /// pushed onto either stack. An Acao value with no case is likewise popped and not kept.
        /// </summary>
        public void Desfazer(Board board, AnaliseDeVinculos analiseDeVinculos = null)
        {
            // With an empty undo history there is nothing to do, and the redo stack is left as it
            // is.
            if (!AcoesParaDesfazer.Any())
                return;

            // Busca Ação de ser desfeita e salva na memória
            var acao = AcoesParaDesfazer.Pop();

            // Realiza a operação inversa da Ação passada como parâmetro
            switch (acao.Acao)
            {
                // The action object moves between stacks unchanged. Its DRObjetosVisuais lists are
                // what RefazerInserir reinserts later.
                case AcoesDesfazerRefazer.Inserir:
                    AcoesParaRefazer.Push(acao);
                    DesfazerInserir(board, acao);
                    break;
                case AcoesDesfazerRefazer.Excluir:
                    AcoesParaRefazer.Push(acao);
                    DesfazerExcluir(board, acao);
                    break;
                // Undoing a layout depends on the deltas that AddAcaoLayoutFinal filled in. The
                // start positions are not used here.
                case AcoesDesfazerRefazer.Layout:
                    AcoesParaRefazer.Push(acao);
                    DesfazerLayout(board, acao);
                    break;
                case AcoesDesfazerRefazer.Movimentar:
                    AcoesParaRefazer.Push(acao);
                    DesfazerMovimentar(board, acao);
                    break;
                // Visual undo is a swap. DesfazerVisual writes the stored values and keeps the
                // live values in their place, so the action pushed onto the redo stack already
                // holds what Refazer needs to apply the change again.
                case AcoesDesfazerRefazer.Visual:
                    DesfazerVisual(board, acao);
                    AcoesParaRefazer.Push(acao);
                    break;
                // AlterandoSelecaoBoard is true only while the multiplicity change runs. If
                // DesfazerMultiplicidade throws, the flag stays true and the action is pushed
                // nowhere.
                case AcoesDesfazerRefazer.Multiplicidade:
                    if (analiseDeVinculos != null)
                    {
                        analiseDeVinculos.AlterandoSelecaoBoard = true; // Existe alguns eventos que ocorrem dentro de um SelecionarLigacaoVisual e como a alteração de multiplicidade refaz ela, os eventos comprometem o processo. Logo, quando trabalhar com objetos dentro da alterarMultiplicidade ou copiarFormatacao, ou seja, qdo for refazer/desfazer ação, forçamos o troca da flag AlterarSelecaoBoard para true para que objetos não sejam desselecionados.
                        DesfazerMultiplicidade(analiseDeVinculos, acao);
                        AcoesParaRefazer.Push(acao);
                        analiseDeVinculos.AlterandoSelecaoBoard = false;
                    }
                    break;
                // Unlike the multiplicity case, no AlterandoSelecaoBoard flag is set here.
                // DesfazerCopiarFormatacao switches ColarFormatacaoAtivada itself.
                case AcoesDesfazerRefazer.CopiarFormatacao:
                    if (analiseDeVinculos != null)
                    {
                        DesfazerCopiarFormatacao(analiseDeVinculos, acao);
                        AcoesParaRefazer.Push(acao);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reverses an insertion by deleting the recorded objects through the board, skipping any
        /// null list, then refreshing the board's layout. The DRObjetosVisuais lists are not
        /// changed, so RefazerInserir can reinsert the same objects.
        /// </summary>
        private void DesfazerInserir(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;

            // Exclui itens na ordem EntidadesVisuais > LigacoesVisuais > CantosVisuais
            if (itensAcao.EntidadesVisuais != null)
            {
                // Entities are deleted through ExcluirEntidadeVisual with true as the second
                // argument, the same call RefazerExcluir uses.
                foreach (var ent in itensAcao.EntidadesVisuais)
                    board.ExcluirEntidadeVisual(ent, true);
            }

            if (itensAcao.LigacoesVisuais != null)
            {
                foreach (var lig in itensAcao.LigacoesVisuais)
                    board.ExcluirLigacaoVisual(lig, true);
            }

            // Corners are removed one by one with ExcluirCantoVisual, after their links have gone
            // through ExcluirLigacaoVisual.
            if (itensAcao.CantosVisuais != null)
            {
                foreach (var can in itensAcao.CantosVisuais)
                    board.ExcluirCantoVisual(can);
            }

            // The three refresh calls run once, after all deletions. They recalculate the measure
            // pass, the board position and object placement, and the imaginary square and scroll
            // for the final set of objects. Every undo and redo routine for insertions, deletions,
            // layouts and moves ends with this same sequence.
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Reverses a deletion. The recorded entities and links are reinserted with
        /// Board.InserirDados, then each corner is registered again on its own link through
        /// AdicionarCanto. Missing entity or link lists are replaced with empty lists on the record
        /// itself, so a later redo finds non-null lists.
        /// </summary>
        private void DesfazerExcluir(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;
            // InserirDados receives both lists directly, so neither may be null at the call. These
            // two checks guarantee that.
            if (itensAcao.EntidadesVisuais == null)
                itensAcao.EntidadesVisuais = new List<EntidadeVisual>();
            if (itensAcao.LigacoesVisuais == null)
                itensAcao.LigacoesVisuais = new List<LigacaoVisual>();

            // Nenhum dos objetos do DR devem estar selecionados
            itensAcao.EntidadesVisuais.ForEach(ent => ent.Selecionado = false);
            // Selection is cleared before reinsertion, so the restored objects come back
            // unselected.
            itensAcao.LigacoesVisuais.ForEach(lig => lig.Selecionado = false);

            // Entities and links are reinserted before the corners, so each corner is added
            // through AdicionarCanto on a link that is already back on the board.
            board.InserirDados(itensAcao.EntidadesVisuais, itensAcao.LigacoesVisuais, false, true);
            if (itensAcao.CantosVisuais != null)
            {
                itensAcao.CantosVisuais.ForEach(can => can.Selecionado = false);
                // A null corner list is skipped. Otherwise every corner is deselected and re-added
                // to the link it stores in can.LigacaoVisual.
                foreach (var can in itensAcao.CantosVisuais)
                {
                    // Quando estudamos o caso do cantos objetos ligação irmã não estão mais na lista, logo o metod buscaligacaoirma ficaria null. Optamos por add a relação para resolver esse problema na mão
                    can.LigacaoVisual.AdicionarCanto(board, can);
                }
            }

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Moves everything the layout moved back by the deltas from AddAcaoLayoutFinal. Entities
        /// move on both axes, icon-to-icon links move on X only, and corners move on both axes,
        /// followed by a redraw of their link.
        /// </summary>
        private void DesfazerLayout(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRMovimentarObjetos;
            if (itensAcao == null)
                return;

            // Subtracting the recorded delta returns each entity to its snapshot position, as long
            // as nothing else has moved it since the layout.
            foreach (var dr in itensAcao.MovimentarEntidadesVisuais)
                dr.EntidadeVisual.Movimentar(-dr.DeltaMovimentacao.X, -dr.DeltaMovimentacao.Y);

            // A link moves by -X only. Its recorded Y delta is always 0.
            foreach (var dr in itensAcao.MovimentarLigacoesVisuais)
                dr.LigacaoVisual.MovimentarHorizontalmente(-dr.DeltaMovimentacao.X);

            foreach (var dr in itensAcao.MovimentarCantosVisuais)
            {
                // A corner is moved by rewriting its PontoDeReferencia and then redrawing the link
                // that owns it. Example: a corner at (300, 120) with the delta (60, -30) goes back
                // to (240, 150).
                dr.CantoVisual.PontoDeReferencia = new Point(dr.CantoVisual.PontoDeReferencia.X - dr.DeltaMovimentacao.X, dr.CantoVisual.PontoDeReferencia.Y - dr.DeltaMovimentacao.Y);
                dr.CantoVisual.LigacaoVisual.Desenhar(false);
            }

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Reverses a Movimentar action using its one shared delta. Entities move by (-dx, -dy),
        /// icon-to-icon links by -dx, and corners by (-dx, -dy).
        /// </summary>
        private void DesfazerMovimentar(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;

            if (itensAcao.EntidadesVisuais != null)
            {
                foreach (var ent in itensAcao.EntidadesVisuais)
                {
                    // All entities share the single DeltaMovimentacao on the record. There is no
                    // per-object displacement for moves.
                    ent.Movimentar(-itensAcao.DeltaMovimentacao.X, -itensAcao.DeltaMovimentacao.Y);
                }
            }

            if (itensAcao.LigacoesVisuais != null)
            {
                // The Icone filter is evaluated now, against the entity types at undo time, and
                // matches the filter used when layouts are recorded. Links that touch any other
                // entity type are not shifted here.
                foreach (var lig in itensAcao.LigacoesVisuais.Where(lig => lig.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone && lig.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone))
                {
                    lig.MovimentarHorizontalmente(-itensAcao.DeltaMovimentacao.X);
                }
            }

            if (itensAcao.CantosVisuais != null)
            {
                foreach (var can in itensAcao.CantosVisuais)
                {
                    // Example: with the delta (25, -10), a corner at (200, 80) goes back to (175,
                    // 90), and then its link is redrawn.
                    can.PontoDeReferencia = new Point(can.PontoDeReferencia.X - itensAcao.DeltaMovimentacao.X, can.PontoDeReferencia.Y - itensAcao.DeltaMovimentacao.Y);
                    can.LigacaoVisual.Desenhar(false);
                }
            }
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Applies a Visual action by swapping values. For each record it saves the live value,
        /// writes the stored one, rebuilds and redraws what depends on it, and puts the saved value
        /// into ValorObjeto. Running it twice on the same action returns to the state in between,
        /// which is why Refazer calls this same method. Each case casts ValorObjeto back to the
        /// type AddAcaoVisual stored, and a different boxed type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private void DesfazerVisual(Board board, AcaoDesfazerRefazer acao)
        {
            // Any other ItensDaAcao type leaves the board unchanged.
            if (!(acao.ItensDaAcao is List<DRAlteracaoVisual> itensAcao))
                return;

            foreach (var ia in itensAcao)
            {
                switch (ia.AtributoVisual)
                {
                    // Worked swap: if a record holds type X while the entity is type Y, this call
                    // sets the entity to X and the record to Y. The next call sets the entity back
                    // to Y and the record to X.
                    case AtributoVisual.TipoEntidade:
                        var tipoEntidade = ia.EntidadeVisual.TipoDeEntidade;
                        ia.EntidadeVisual.TipoDeEntidade = (TipoEntidade)ia.ValorObjeto;
                        // IniciarVisual rebuilds the entity's visual before Desenhar draws it.
                        // Every entity case below uses the same two steps in this order.
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = tipoEntidade;
                        break;

                    // The icon path is written back to the Entidade. Only the entity is rebuilt
                    // and redrawn; its links are not.
                    case AtributoVisual.IconeEntidade:
                        var caminhoIcone = ia.EntidadeVisual.Entidade.Icone;
                        ia.EntidadeVisual.Entidade.Icone = ia.ValorObjeto.ToString(); ;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = caminhoIcone;
                        break;

                    case AtributoVisual.ImagemExibicaoEntidade:
                        // Convertemos o valor que está na lista de alterações para jobject. Este objeto no momento da invocação e inserido na lista do DR já será o registro em JObject do arquivo de imagem atual. 
                        var imagemVisual = ia.EntidadeVisual.Entidade.ImagemExibicao != null ? ia.EntidadeVisual.Entidade.ImagemExibicao.ToJObject() : null;
                        // A null stored value removes the image. A non-null value reuses the
                        // existing Arquivo, or creates an empty one, before loading the JObject
                        // into it.
                        if (ia.ValorObjeto != null)
                        {
                            if (ia.EntidadeVisual.Entidade.ImagemExibicao == null)
                                ia.EntidadeVisual.Entidade.ImagemExibicao = new Arquivo();
                            ia.EntidadeVisual.Entidade.ImagemExibicao.FromJObject((Newtonsoft.Json.Linq.JObject)ia.ValorObjeto);
                        }
                        else
                            ia.EntidadeVisual.Entidade.ImagemExibicao = null;

                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        // The value taken at the top of this case, before the image was replaced,
                        // becomes what the next swap restores.
                        ia.ValorObjeto = imagemVisual;
                        break;

                    // The size value is unboxed as a double. Because the entity's size changes,
                    // its links are redrawn too.
                    case AtributoVisual.TamanhoIconeEntidade:
                        var proporcaoImagemVisual = ia.EntidadeVisual.ProporcaoImagemExibicao;
                        ia.EntidadeVisual.ProporcaoImagemExibicao = (double)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = proporcaoImagemVisual;
                        break;

                    // The icon style is cast back to EstiloIcone. Only the entity is rebuilt.
                    case AtributoVisual.EstiloIconeEntidade:
                        var estiloDeIcone = ia.EntidadeVisual.EstiloDeIcone;
                        ia.EntidadeVisual.EstiloDeIcone = (EstiloIcone)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = estiloDeIcone;
                        break;

                    case AtributoVisual.MostrarEtiquetaEntidade: //Caso do icone é diferente do caso da ligação.
                        var exibirEtiqueta = ia.EntidadeVisual.ExibirEtiqueta;
                        ia.EntidadeVisual.ExibirEtiqueta = (bool)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = exibirEtiqueta;
                        break;

                    // Both colour attributes restore CorIcone, matching the shared case in
                    // AddAcaoVisual.
                    case AtributoVisual.CorIconeEntidade:
                    case AtributoVisual.CorContornoIconeEntidade:
                        var corIcone = ia.EntidadeVisual.CorIcone;
                        ia.EntidadeVisual.CorIcone = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corIcone;
                        break;

                    // Records with this attribute come from the EstiloDestaqueEntidade branch of
                    // AddAcaoVisual, for entities that were not highlighted. This case toggles
                    // Destacado instead of the highlight name.
                    case AtributoVisual.DestacarEntidade:
                        var destaque = ia.EntidadeVisual.Destacado;
                        ia.EntidadeVisual.Destacado = (bool)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = destaque;
                        ; break;

                    // Restores the highlight name through ToString, for entities that were
                    // highlighted when the action was recorded.
                    case AtributoVisual.EstiloDestaqueEntidade:
                        var nomeDestaque = ia.EntidadeVisual.NomeDestaque;
                        ia.EntidadeVisual.NomeDestaque = ia.ValorObjeto.ToString();
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = nomeDestaque;
                        break;

                    // The highlight colour is cast back to Brush. Only the entity is redrawn.
                    case AtributoVisual.CorDestaqueEntidade:
                        var corDestaque = ia.EntidadeVisual.CorDestaque;
                        ia.EntidadeVisual.CorDestaque = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corDestaque;
                        break;

                    // Destacado is set from the stored value, with null counting as false. The
                    // entity's Destacado value from just before the call is kept for the next
                    // swap, so redo puts back whatever highlight state the removal produced.
                    case AtributoVisual.RemoverDestaqueEntidade:
                        var removerDaCorDestaque = ia.EntidadeVisual.Destacado;
                        ia.EntidadeVisual.Destacado = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = removerDaCorDestaque;
                        break;

                    // The shape is cast back to FormaSimplificada. Only the entity is rebuilt and
                    // redrawn.
                    case AtributoVisual.FormaGeometrica:
                        var formaGeometrica = ia.EntidadeVisual.FormaGeometrica;
                        ia.EntidadeVisual.FormaGeometrica = (FormaSimplificada)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = formaGeometrica;
                        break;

                    // The cases that also redraw the entity's links are entity type, image, icon
                    // size, entity label display, highlight removal, shape outline thickness,
                    // theme line thickness and scope, and event box thickness. The other entity
                    // cases redraw only the entity.
                    case AtributoVisual.EspessuraContornoFormaGeometrica:
                        var espessuraLinhaFormaGeometrica = ia.EntidadeVisual.EspessuraLinhaFormaGeometrica;
                        ia.EntidadeVisual.EspessuraLinhaFormaGeometrica = (int)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = espessuraLinhaFormaGeometrica;
                        break;

                    // The shape outline brush and, in the next case, the centre brush are cast
                    // back to Brush and restored without touching links.
                    case AtributoVisual.CorContornoFormaGeometrica:
                        var corContornoFormaGeometrica = ia.EntidadeVisual.CorContornoFormaGeometrica;
                        ia.EntidadeVisual.CorContornoFormaGeometrica = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corContornoFormaGeometrica;
                        break;

                    case AtributoVisual.CorFundoFormaGeometrica:
                        var corCentroFormaGeometrica = ia.EntidadeVisual.CorCentroFormaGeometrica;
                        ia.EntidadeVisual.CorCentroFormaGeometrica = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corCentroFormaGeometrica;
                        break;

                    // The terminal shapes of the theme line are restored as
                    // FormaTerminacaoLinhaDeTema on the start or end property.
                    case AtributoVisual.FormaTerminalEsquerdoLinhaDeTema:
                        var formaInicioLinhaDeTema = ia.EntidadeVisual.FormaInicioLinhaDeTema;
                        ia.EntidadeVisual.FormaInicioLinhaDeTema = (FormaTerminacaoLinhaDeTema)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = formaInicioLinhaDeTema;
                        break;

                    case AtributoVisual.FormaTerminalDireitoLinhaDeTema:
                        var formaFimLinhaDeTema = ia.EntidadeVisual.FormaFimLinhaDeTema;
                        ia.EntidadeVisual.FormaFimLinhaDeTema = (FormaTerminacaoLinhaDeTema)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = formaFimLinhaDeTema;
                        break;

                    // The theme line style uses the same EstiloLinha cast as the event box and
                    // link style cases.
                    case AtributoVisual.EstiloLinhaDeTema:
                        var estiloLinhaDeTema = ia.EntidadeVisual.EstiloLinhaDeTema;
                        ia.EntidadeVisual.EstiloLinhaDeTema = (EstiloLinha)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = estiloLinhaDeTema;
                        break;

                    case AtributoVisual.CorLinhaDeTema:
                        var corLinhaDeTema = ia.EntidadeVisual.CorLinhaDeTema;
                        ia.EntidadeVisual.CorLinhaDeTema = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corLinhaDeTema;
                        break;

                    // The theme line thickness is unboxed as an int, so a value recorded as any
                    // other numeric type would throw here.
                    case AtributoVisual.EspessuraLinhaDeTema:
                        var espessuraLinhaDeTema = ia.EntidadeVisual.EspessuraLinhaDeTema;
                        ia.EntidadeVisual.EspessuraLinhaDeTema = (int)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = espessuraLinhaDeTema;
                        break;

                    // The scope is cast back to AbrangenciaLinhaDeTema, and the links attached to
                    // the entity are redrawn afterwards.
                    case AtributoVisual.AbrangenciaLinhaDeTema:
                        var abrangenciaDaLinhaDeTema = ia.EntidadeVisual.AbrangenciaDaLinhaDeTema;
                        ia.EntidadeVisual.AbrangenciaDaLinhaDeTema = (AbrangenciaLinhaDeTema)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = abrangenciaDaLinhaDeTema;
                        break;

                    // The event box line style, line colour and background are restored without
                    // redrawing links. The thickness case that follows does redraw them.
                    case AtributoVisual.EstiloLinhaCaixaDeEvento:
                        var estiloDaLinhaCaixaDeEvento = ia.EntidadeVisual.EstiloLinhaCaixaDeEvento;
                        ia.EntidadeVisual.EstiloLinhaCaixaDeEvento = (EstiloLinha)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = estiloDaLinhaCaixaDeEvento;
                        break;

                    case AtributoVisual.CorLinhaCaixaDeEvento:
                        var corLinhaCaixaDeEvento = ia.EntidadeVisual.CorLinhaCaixaDeEvento;
                        ia.EntidadeVisual.CorLinhaCaixaDeEvento = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corLinhaCaixaDeEvento;
                        break;

                    case AtributoVisual.CorFundoCaixaDeEvento:
                        var corBackgroundCaixaDeEvento = ia.EntidadeVisual.CorBackgroundCaixaDeEvento;
                        ia.EntidadeVisual.CorBackgroundCaixaDeEvento = (Brush)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();

                        ia.ValorObjeto = corBackgroundCaixaDeEvento;
                        break;

                    case AtributoVisual.EspessuraLinhaCaixaDeEvento:
                        var espessuraLinhaCaixaDeEvento = ia.EntidadeVisual.EspessuraLinhaCaixaDeEvento;
                        ia.EntidadeVisual.EspessuraLinhaCaixaDeEvento = (int)ia.ValorObjeto;
                        ia.EntidadeVisual.IniciarVisual();
                        ia.EntidadeVisual.Desenhar();
                        foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                            lv.Desenhar(false);

                        ia.ValorObjeto = espessuraLinhaCaixaDeEvento;
                        break;

                    // The link cases change a property on the LigacaoVisual or its Ligacao and
                    // redraw only that link with Desenhar(false). No entity is rebuilt.
                    case AtributoVisual.EstiloLinhaLigacao:
                        var estiloDaLigacao = ia.LigacaoVisual.Ligacao.EstiloDaLinha;
                        ia.LigacaoVisual.Ligacao.EstiloDaLinha = (EstiloLinha)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = estiloDaLigacao;
                        break;

                    // The direction is written back through ToString, so a null stored value would
                    // throw here.
                    case AtributoVisual.DirecaoLigacao:
                        var direcaoDaSeta = ia.LigacaoVisual.Ligacao.Direcao;
                        ia.LigacaoVisual.Ligacao.Direcao = ia.ValorObjeto.ToString();
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = direcaoDaSeta;
                        break;

                    // Example: the record holds 2 and the link has 5. After this call the link has
                    // 2 and the record holds 5; Refazer then gives the link 5 and the record 2.
                    case AtributoVisual.EspessuraLigacao:
                        var espessuraLinha = ia.LigacaoVisual.Ligacao.Espessura;
                        ia.LigacaoVisual.Ligacao.Espessura = (int)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = espessuraLinha;
                        break;

                    // The line colour and the arrow outline and fill colours are all cast back to
                    // Brush and followed by a redraw of the link.
                    case AtributoVisual.CorLigacao:
                        var corDaLinha = ia.LigacaoVisual.Ligacao.Cor;
                        ia.LigacaoVisual.Ligacao.Cor = (Brush)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = corDaLinha;
                        break;

                    case AtributoVisual.CorContornoSetaLigacao:
                        var corContorno = ia.LigacaoVisual.Ligacao.CorContornoSetas;
                        ia.LigacaoVisual.Ligacao.CorContornoSetas = (Brush)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = corContorno;
                        break;

                    case AtributoVisual.CorFundoSetaLigacao:
                        var corPreenchimentoSeta = ia.LigacaoVisual.Ligacao.CorPreenchimentoSetas;
                        ia.LigacaoVisual.Ligacao.CorPreenchimentoSetas = (Brush)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = corPreenchimentoSeta;
                        break;

                    // Unlike MostrarEtiquetaEntidade, this flag lives on the LigacaoVisual, and
                    // only the link is redrawn.
                    case AtributoVisual.MostrarEtiquetaLigacao:
                        var exibirEtiquetaL = ia.LigacaoVisual.ExibirEtiqueta;
                        ia.LigacaoVisual.ExibirEtiqueta = (bool)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = exibirEtiquetaL;
                        break;

                    // Both distance values are unboxed as ints and restored on the LigacaoVisual.
                    case AtributoVisual.DistanciaEntidadesLigacao:
                        var distanciaEntreAsEntidades = ia.LigacaoVisual.DistanciaDasEntidades;
                        ia.LigacaoVisual.DistanciaDasEntidades = (int)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = distanciaEntreAsEntidades;
                        break;

                    case AtributoVisual.DistanciaEntreLigacoesLigacao:
                        var distanciaEntreAsLinhas = ia.LigacaoVisual.DistanciaEntreAsLinhas;
                        ia.LigacaoVisual.DistanciaEntreAsLinhas = (int)ia.ValorObjeto;
                        ia.LigacaoVisual.Desenhar(false);

                        ia.ValorObjeto = distanciaEntreAsLinhas;
                        break;

                    // The label cases check EntidadeVisual first, then LigacaoVisual. A record
                    // with neither set is passed over unchanged. After a font change,
                    // FormatarTexto runs again on the current text before the visual is rebuilt
                    // and drawn.
                    case AtributoVisual.NomeFonteTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var fonte2 = ia.EntidadeVisual.EtiquetaVisual.Fonte;
                            ia.EntidadeVisual.EtiquetaVisual.Fonte = (Typeface)ia.ValorObjeto;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto(ia.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();
                            foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                                lv.Desenhar(false);

                            ia.ValorObjeto = fonte2;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var fonte2 = ia.LigacaoVisual.EtiquetaVisual.Fonte;
                            ia.LigacaoVisual.EtiquetaVisual.Fonte = (Typeface)ia.ValorObjeto;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto(ia.LigacaoVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = fonte2;
                        }
                        break;

                    // The font size is unboxed as an int on both paths. The entity path also
                    // redraws the entity's links.
                    case AtributoVisual.TamanhoFonteTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var tamanho = ia.EntidadeVisual.EtiquetaVisual.TamanhoFonte;
                            ia.EntidadeVisual.EtiquetaVisual.TamanhoFonte = (int)ia.ValorObjeto;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto(ia.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();
                            foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                                lv.Desenhar(false);

                            ia.ValorObjeto = tamanho;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var tamanho = ia.LigacaoVisual.EtiquetaVisual.TamanhoFonte;
                            ia.LigacaoVisual.EtiquetaVisual.TamanhoFonte = (int)ia.ValorObjeto;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto(ia.LigacaoVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = tamanho;
                        }
                        break;

                    // On the entity path, the label colour rebuilds and redraws only the entity.
                    // On the link path, the link is redrawn.
                    case AtributoVisual.CorFonteTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var cor = ia.EntidadeVisual.EtiquetaVisual.Cor;
                            ia.EntidadeVisual.EtiquetaVisual.Cor = (Brush)ia.ValorObjeto;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto(ia.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();

                            ia.ValorObjeto = cor;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var cor = ia.LigacaoVisual.EtiquetaVisual.Cor;
                            ia.LigacaoVisual.EtiquetaVisual.Cor = (Brush)ia.ValorObjeto;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto(ia.LigacaoVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = cor;
                        }
                        break;

                    // The style flags call FormatarTexto with no argument, while font, size,
                    // colour and alignment pass the current TextoFormatado.Text. A null stored
                    // flag is restored as false.
                    case AtributoVisual.NegritoTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var negrito = ia.EntidadeVisual.EtiquetaVisual.Negrito;
                            ia.EntidadeVisual.EtiquetaVisual.Negrito = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto();
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();
                            foreach (var lv in ia.EntidadeVisual.LigacoesVisuais)
                                lv.Desenhar(false);

                            ia.ValorObjeto = negrito;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var negrito = ia.LigacaoVisual.EtiquetaVisual.Negrito;
                            ia.LigacaoVisual.EtiquetaVisual.Negrito = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto();
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = negrito;
                        }
                        break;

                    // Italic follows the bold case, except that the entity path does not redraw
                    // the entity's links.
                    case AtributoVisual.ItalicoTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var italico = ia.EntidadeVisual.EtiquetaVisual.Italico;
                            ia.EntidadeVisual.EtiquetaVisual.Italico = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto();
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();

                            ia.ValorObjeto = italico;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var italico = ia.LigacaoVisual.EtiquetaVisual.Italico;
                            ia.LigacaoVisual.EtiquetaVisual.Italico = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto();
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = italico;
                        }
                        break;

                    case AtributoVisual.SublinhadoTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var sublinhado = ia.EntidadeVisual.EtiquetaVisual.Sublinhado;
                            // Restoring underline as true first clears strikethrough, keeping the
                            // two styles exclusive; restoring false leaves strikethrough as it is.
                            // The saved value is read before either change, so the record keeps
                            // only the underline flag, not the strikethrough that was cleared.
                            if ((bool)ia.ValorObjeto)
                                ia.EntidadeVisual.EtiquetaVisual.Tachado = false;
                            ia.EntidadeVisual.EtiquetaVisual.Sublinhado = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto();
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();

                            ia.ValorObjeto = sublinhado;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var sublinhado = ia.LigacaoVisual.EtiquetaVisual.Sublinhado;
                            if ((bool)ia.ValorObjeto)
                                ia.LigacaoVisual.EtiquetaVisual.Tachado = false;
                            ia.LigacaoVisual.EtiquetaVisual.Sublinhado = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto();
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = sublinhado;
                        }
                        break;

                    case AtributoVisual.TachadoTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var tachado = ia.EntidadeVisual.EtiquetaVisual.Tachado;
                            // The mirror of the underline case: restoring strikethrough as true
                            // first clears underline on the same label.
                            if ((bool)ia.ValorObjeto)
                                ia.EntidadeVisual.EtiquetaVisual.Sublinhado = false;
                            ia.EntidadeVisual.EtiquetaVisual.Tachado = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto();
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();

                            ia.ValorObjeto = tachado;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var tachado = ia.LigacaoVisual.EtiquetaVisual.Tachado;
                            if ((bool)ia.ValorObjeto)
                                ia.LigacaoVisual.EtiquetaVisual.Sublinhado = false;
                            ia.LigacaoVisual.EtiquetaVisual.Tachado = ia.ValorObjeto != null ? (bool)ia.ValorObjeto : false;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto();
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = tachado;
                        }
                        break;

                    // All three alignment attributes share one restore, which writes the stored
                    // Alinhamento whichever of the three the record names.
                    case AtributoVisual.AlinhamentoEsquedaTextoEtiqueta:
                    case AtributoVisual.AlinhamentoCentroTextoEtiqueta:
                    case AtributoVisual.AlinhamentoDireitaTextoEtiqueta:
                        if (ia.EntidadeVisual != null)
                        {
                            var etiquetaVisual = ia.EntidadeVisual.EtiquetaVisual.Alinhamento;
                            ia.EntidadeVisual.EtiquetaVisual.Alinhamento = (Alinhamento)ia.ValorObjeto;
                            ia.EntidadeVisual.EtiquetaVisual.FormatarTexto(ia.EntidadeVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.EntidadeVisual.IniciarVisual();
                            ia.EntidadeVisual.Desenhar();

                            ia.ValorObjeto = etiquetaVisual;
                        }
                        else if (ia.LigacaoVisual != null)
                        {
                            var etiquetaVisual = ia.LigacaoVisual.EtiquetaVisual.Alinhamento;
                            ia.LigacaoVisual.EtiquetaVisual.Alinhamento = (Alinhamento)ia.ValorObjeto;
                            ia.LigacaoVisual.EtiquetaVisual.FormatarTexto(ia.LigacaoVisual.EtiquetaVisual.TextoFormatado.Text);
                            ia.LigacaoVisual.Desenhar(false);

                            ia.ValorObjeto = etiquetaVisual;
                        }
                        break;

                    // Attributes without a case here, MostrarEtiquetaEntidade aside, leave both
                    // the object and the record unchanged.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Applies a Multiplicidade action as a swap, like DesfazerVisual, so Desfazer and Refazer
        /// both call it. For each record it finds the first non-Multipla link between the same two
        /// entities. It applies the recorded multiplicity through AnaliseDeVinculos to that link,
        /// or to the recorded link when there is none. It then stores in the record the
        /// multiplicity and parameters that were live, so the next call reverses this one.
        /// </summary>
        private void DesfazerMultiplicidade(AnaliseDeVinculos analiseDeVinculos, AcaoDesfazerRefazer acao)
        {
            if (!(acao.ItensDaAcao is List<DRAlteracaoMultiplicidade> itensAcao))
                return;

            // The records are processed in order, one pair of entities each, so each pair is
            // changed once per call.
            foreach (var alteracaoVisual in itensAcao)
            {
                // Criar uma variável que armazene a multiplicidade que será retirada.
                var multiplicidadeParametrosAtual = alteracaoVisual.LigacaoVisual.MultiplicidadeParametros;

                // Buscar ligação irmã. Com ela determinar que o processo de desfazer/refazer esta será feito em pares, pois analiticamente, par de ligação multipla está associada com par de ligação única. 
                // Se estamos desfazendo/refazendo uma tipo de multiplicidade o cenário á qual estávamos salva, já será o anterior.
                var ligacaoIrma = LigacaoVisualHelper.GetLigacoesMesmasEntidades(alteracaoVisual.LigacaoVisual).FirstOrDefault(lig => lig.Multiplicidade != Multiplicidade.Multipla);
                // When every link of the pair is Multipla and the record also holds Multipla,
                // nothing is applied and the record stays as it is.
                if (ligacaoIrma != null || alteracaoVisual.Multiplicidade != Multiplicidade.Multipla)
                {
                    // O processo esta aqui sendo feito em pares
                    var ligacaoParaAlterarMultiplicidade = alteracaoVisual.LigacaoVisual;
                    var multiplicidadeFutura = Multiplicidade.Multipla;
                    // Worked case: the pair has a Unica link, and the record holds Direcionada.
                    // The Unica link is switched to Direcionada, and the record becomes Unica,
                    // with the parameters read from the recorded link, so the next call switches
                    // that link back to Unica.
                    if (ligacaoIrma != null)
                    {
                        ligacaoParaAlterarMultiplicidade = ligacaoIrma;
                        multiplicidadeFutura = ligacaoIrma.Multiplicidade;
                    }

                    // Alterar entre os casos de acordo com a propriedade Multiplicidade do registro de alterarMultiplicidade
                    switch (alteracaoVisual.Multiplicidade)
                    {
                        // Each call wraps the single target link in a new list, because the
                        // AnaliseDeVinculos methods take a list of links.
                        case Multiplicidade.Multipla:
                            analiseDeVinculos.AlterarMultiplicidadeParaMultipla(new List<LigacaoVisual> { ligacaoParaAlterarMultiplicidade });
                            break;
                        case Multiplicidade.Direcionada:
                            analiseDeVinculos.AlterarMultiplicidadeParaDirecionada(new List<LigacaoVisual> { ligacaoParaAlterarMultiplicidade });
                            break;
                        case Multiplicidade.Unica:
                            analiseDeVinculos.AlterarMultiplicidadeParaUnica(new List<LigacaoVisual> { ligacaoParaAlterarMultiplicidade });
                            break;
                        case Multiplicidade.DirecionadaComSoma:
                            // The sum variants look up the summed attribute by name in the
                            // recorded link's LigacaoModelo.Atributos; First throws when no
                            // attribute has the stored AtributoSoma name. Prefixo, Sufixo,
                            // CasasDecimais and PontoDeMilhar are passed from the record's
                            // parameters.
                            analiseDeVinculos.AlterarMultiplicidadeParaDirecionadaComSoma(new List<LigacaoVisual> { ligacaoParaAlterarMultiplicidade }, alteracaoVisual.LigacaoVisual.Ligacao.LigacaoModelo.Atributos.First(atr => atr.Nome == alteracaoVisual.MultiplicidadeParametros.AtributoSoma),
                                                                                                alteracaoVisual.MultiplicidadeParametros.Prefixo, alteracaoVisual.MultiplicidadeParametros.Sufixo, alteracaoVisual.MultiplicidadeParametros.CasasDecimais, alteracaoVisual.MultiplicidadeParametros.PontoDeMilhar);
                            break;
                        case Multiplicidade.UnicaComSoma:
                            analiseDeVinculos.AlterarMultiplicidadeParaUnicaComSoma(new List<LigacaoVisual> { ligacaoParaAlterarMultiplicidade }, alteracaoVisual.LigacaoVisual.Ligacao.LigacaoModelo.Atributos.First(atr => atr.Nome == alteracaoVisual.MultiplicidadeParametros.AtributoSoma),
                                                                                                alteracaoVisual.MultiplicidadeParametros.Prefixo, alteracaoVisual.MultiplicidadeParametros.Sufixo, alteracaoVisual.MultiplicidadeParametros.CasasDecimais, alteracaoVisual.MultiplicidadeParametros.PontoDeMilhar);
                            break;
                    }

                    // These are written only after the switch, so the record now describes the
                    // state before this call, ready for the opposite direction.
                    alteracaoVisual.Multiplicidade = multiplicidadeFutura;
                    alteracaoVisual.MultiplicidadeParametros = multiplicidadeParametrosAtual;
                }
            }
        }
        /// <summary>
        /// Applies a CopiarFormatacao action as a swap by driving the paste-formatting feature of
        /// AnaliseDeVinculos. For each record, the object's current formatting is serialised, then
        /// the record's JObject is placed in JFormatacaoCopiada and pasted onto the object. The
        /// serialised formatting then replaces the record's JObject. Desfazer and Refazer both call
        /// this method for that reason.
        /// </summary>
        private void DesfazerCopiarFormatacao(AnaliseDeVinculos analiseDeVinculos, AcaoDesfazerRefazer acao)
        {
            if (!(acao.ItensDaAcao is List<DRAlteracaoCopiaFormatacao> itensAcao))
                return;

            // ColarFormatacaoAtivada stays true for the whole loop and returns to false only after
            // it. If ColarFormatacao throws, the flag and JFormatacaoCopiada keep their values
            // from inside the loop.
            analiseDeVinculos.ColarFormatacaoAtivada = true;
            foreach (var ia in itensAcao)
            {
                // Salva formatação que esta sendo sobescrita atualmente
                analiseDeVinculos.JFormatacaoCopiada = ia.JFormatacao;

                // This starts as an empty JObject. A record with neither an entity nor a link
                // keeps this empty object as its formatting after the swap.
                var jLigacaoVigente = new Newtonsoft.Json.Linq.JObject();

                // Serialisation happens before ColarFormatacao, so the saved JObject holds the
                // formatting the paste is about to overwrite. ObjetoFormatacaoCopiada is set to
                // the target's kind before each paste.
                if (ia.EntidadeVisual != null)
                {
                    //Serializar entidade vigente
                    jLigacaoVigente = Serializador.SerializarEntidadeVisual(ia.EntidadeVisual);

                    // Ajusta tipo da formatação que vai o objeto e chama método de copia formatação
                    analiseDeVinculos.ObjetoFormatacaoCopiada = TipoObjeto.Entidade;
                    analiseDeVinculos.ColarFormatacao(ia.EntidadeVisual);
                }
                else if (ia.LigacaoVisual != null)
                {
                    //Serializar ligação vigente
                    jLigacaoVigente = Serializador.SerializarLigacaoVisual(ia.LigacaoVisual);

                    // Ajusta tipo da formatação que vai o objeto e chama método de copia formatação
                    analiseDeVinculos.ObjetoFormatacaoCopiada = TipoObjeto.Ligacao;
                    analiseDeVinculos.ColarFormatacao(ia.LigacaoVisual);
                }

                // Sobreescreve a informação guardada com a formatação que estava vigente antes
                ia.JFormatacao = jLigacaoVigente;
            }

            // Reseta variáveis para sua formatação default
            analiseDeVinculos.ColarFormatacaoAtivada = false;
            // JFormatacaoCopiada is left as a new empty JObject rather than the last record's
            // formatting.
            analiseDeVinculos.JFormatacaoCopiada = new Newtonsoft.Json.Linq.JObject();
        }

        #endregion

        #region Refazer Ação

        /// <summary>
        /// Redoes the newest undone action, mirroring Desfazer. Insertions, deletions, layouts and
        /// moves are pushed back onto the undo stack and replayed by their Refazer routine. Visual,
        /// Multiplicidade and CopiarFormatacao reuse the swap routines from the undo side, since
        /// each swap reverses the one before. When analiseDeVinculos is null, a Multiplicidade or
        /// CopiarFormatacao action is popped and not pushed onto either stack.
        /// </summary>
        public void Refazer(Board board, AnaliseDeVinculos analiseDeVinculos = null)
        {
            if (!AcoesParaRefazer.Any())
                return;

            // Refazer never clears either stack, so after a redo the rest of the redo history is
            // still available.
            var acao = AcoesParaRefazer.Pop();
            switch (acao.Acao)
            {
                case AcoesDesfazerRefazer.Inserir:
                    AcoesParaDesfazer.Push(acao);
                    RefazerInserir(board, acao);
                    break;
                case AcoesDesfazerRefazer.Excluir:
                    AcoesParaDesfazer.Push(acao);
                    RefazerExcluir(board, acao);
                    break;
                // Replaying a layout adds the same deltas that DesfazerLayout subtracted.
                case AcoesDesfazerRefazer.Layout:
                    AcoesParaDesfazer.Push(acao);
                    RefazerLayout(board, acao);
                    break;
                case AcoesDesfazerRefazer.Movimentar:
                    AcoesParaDesfazer.Push(acao);
                    RefazerMovimentar(board, acao);
                    break;

                // DesfazerVisual swaps values, so running it on an action that has already been
                // undone applies the original edit again.
                case AcoesDesfazerRefazer.Visual:
                    DesfazerVisual(board, acao);
                    AcoesParaDesfazer.Push(acao);
                    break;
                // Same flag handling as in Desfazer: the flag is true only around the swap, and
                // the action goes back onto the undo stack only when analiseDeVinculos is given.
                case AcoesDesfazerRefazer.Multiplicidade:
                    if (analiseDeVinculos != null)
                    {
                        analiseDeVinculos.AlterandoSelecaoBoard = true; // Existe alguns eventos que ocorrem dentro de um SelecionarLigacaoVisual e como a alteração de multiplicidade refaz ela, os eventos comprometem o processo. Logo, quando trabalhar com objetos dentro da alterarMultiplicidade ou copiarFormatacao, ou seja, qdo for refazer/desfazer ação, forçamos o troca da flag AlterarSelecaoBoard para true para que objetos não sejam desselecionados.
                        DesfazerMultiplicidade(analiseDeVinculos, acao);
                        AcoesParaDesfazer.Push(acao);
                        analiseDeVinculos.AlterandoSelecaoBoard = false;
                    }
                    break;
                case AcoesDesfazerRefazer.CopiarFormatacao:
                    if (analiseDeVinculos != null)
                    {
                        DesfazerCopiarFormatacao(analiseDeVinculos, acao);
                        AcoesParaDesfazer.Push(acao);
                    }
                    break;
            }
        }

        /// <summary>
        /// Reinserts the objects that an undone insertion removed, in the same way DesfazerExcluir
        /// restores deleted ones. Null lists are replaced on the record, selection is cleared,
        /// entities and links go through InserirDados, corners are reattached to their links with
        /// AdicionarCanto, and the board is refreshed.
        /// </summary>
        private void RefazerInserir(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;
            if (itensAcao.EntidadesVisuais == null)
                itensAcao.EntidadesVisuais = new List<EntidadeVisual>();
            if (itensAcao.LigacoesVisuais == null)
                itensAcao.LigacoesVisuais = new List<LigacaoVisual>();

            // Nenhum dos objetos do DR devem estar selecionados
            itensAcao.EntidadesVisuais.ForEach(ent => ent.Selecionado = false);
            itensAcao.LigacoesVisuais.ForEach(lig => lig.Selecionado = false);


            // Same arguments as the reinsertion in DesfazerExcluir, so undone insertions and
            // undone deletions come back the same way.
            board.InserirDados(itensAcao.EntidadesVisuais, itensAcao.LigacoesVisuais, false, true);
            if (itensAcao.CantosVisuais != null)
            {
                itensAcao.CantosVisuais.ForEach(can => can.Selecionado = false);
                foreach (var can in itensAcao.CantosVisuais)
                {
                    // Quando estudamos o caso dos cantos, vimos que as ligações irmãs não estão mais dentro da listagem EntidadesVisuais metod buscaLigaçãoIrma ficaria null. Optamos por add a relação para resolver esse problema na mão
                    can.LigacaoVisual.AdicionarCanto(board, can);
                }
            }

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Deletes again the objects that an undone deletion restored, in the same order as
        /// DesfazerInserir. Each entity is marked Selecionado before ExcluirEntidadeVisual is
        /// called, which DesfazerInserir does not do. Links and corners are removed without that
        /// step.
        /// </summary>
        private void RefazerExcluir(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;

            // Exclui itens na ordem EntidadesVisuais > LigacoesVisuais > CantosVisuais
            if (itensAcao.EntidadesVisuais != null)
            {
                foreach (var ent in itensAcao.EntidadesVisuais)
                {
                    ent.Selecionado = true;
                    board.ExcluirEntidadeVisual(ent, true);
                }
            }

            // Links and corners are removed after the entities, as in DesfazerInserir, and a null
            // list is skipped.
            if (itensAcao.LigacoesVisuais != null)
            {
                foreach (var lig in itensAcao.LigacoesVisuais)
                    board.ExcluirLigacaoVisual(lig, true);
            }
            if (itensAcao.CantosVisuais != null)
            {
                foreach (var can in itensAcao.CantosVisuais)
                    board.ExcluirCantoVisual(can);
            }

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Replays a layout by adding the stored deltas back. Entities move on both axes,
        /// icon-to-icon links on X, and corners on both axes, followed by a redraw of their link.
        /// Example: the delta (60, -30) takes an entity from (100, 50) back to (160, 20).
        /// </summary>
        private void RefazerLayout(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRMovimentarObjetos;
            if (itensAcao == null)
                return;

            foreach (var dr in itensAcao.MovimentarEntidadesVisuais)
                dr.EntidadeVisual.Movimentar(dr.DeltaMovimentacao.X, dr.DeltaMovimentacao.Y);

            foreach (var dr in itensAcao.MovimentarLigacoesVisuais)
                dr.LigacaoVisual.MovimentarHorizontalmente(dr.DeltaMovimentacao.X);

            // Example: the delta (60, -30) takes a corner from (240, 150) back to (300, 120),
            // after which its link is redrawn.
            foreach (var dr in itensAcao.MovimentarCantosVisuais)
            {
                dr.CantoVisual.PontoDeReferencia = new Point(dr.CantoVisual.PontoDeReferencia.X + dr.DeltaMovimentacao.X, dr.CantoVisual.PontoDeReferencia.Y + dr.DeltaMovimentacao.Y);
                dr.CantoVisual.LigacaoVisual.Desenhar(false);
            }

            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Replays a drag with the positive shared delta, the exact opposite of DesfazerMovimentar.
        /// After one undo and one redo, every object is back where the drag left it, as long as
        /// nothing else moved it in between.
        /// </summary>
        private void RefazerMovimentar(Board board, AcaoDesfazerRefazer acao)
        {
            var itensAcao = acao.ItensDaAcao as DRObjetosVisuais;
            if (itensAcao == null)
                return;

            if (itensAcao.EntidadesVisuais != null)
            {
                foreach (var ent in itensAcao.EntidadesVisuais)
                {
                    ent.Movimentar(itensAcao.DeltaMovimentacao.X, itensAcao.DeltaMovimentacao.Y);
                }
            }

            if (itensAcao.LigacoesVisuais != null)
            {
                // The same Icone-to-Icone filter as in undo, evaluated against the entity types at
                // redo time.
                foreach (var lig in itensAcao.LigacoesVisuais.Where(lig => lig.EntidadeVisualA.TipoDeEntidade == TipoEntidade.Icone && lig.EntidadeVisualB.TipoDeEntidade == TipoEntidade.Icone))
                {
                    lig.MovimentarHorizontalmente(itensAcao.DeltaMovimentacao.X);
                }
            }

            if (itensAcao.CantosVisuais != null)
            {
                foreach (var can in itensAcao.CantosVisuais)
                {
                    // Example: with the delta (25, -10), a corner at (175, 90) returns to (200,
                    // 80), and then its link is redrawn.
                    can.PontoDeReferencia = new Point(can.PontoDeReferencia.X + itensAcao.DeltaMovimentacao.X, can.PontoDeReferencia.Y + itensAcao.DeltaMovimentacao.Y);
                    can.LigacaoVisual.Desenhar(false);
                }
            }
            board.BoardVisual.InvalidateMeasure();
            board.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            board.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        #endregion
    }
}
