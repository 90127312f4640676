/*
 * Implements the interactive link-analysis canvas as a WPF Canvas. It holds a BoardVisual, whose
 * BoardVirtual stores entities, links, link corners and the three selection lists, and one shared
 * MatrixTransform maps board coordinates to the screen as board × M11 + Offset. The mouse
 * overrides turn presses, drags and releases into selection, moving, link creation, area selection
 * and panning, record each finished action in DesfazerRefazer, and notify the host window when it
 * is an AnaliseDeVinculos. The insert and delete methods keep entity link lists, BoardVirtual
 * dictionaries and selection lists in step, and after geometry changes callers run
 * CalcularPosicaoDoBoardVisualEReposicionaObjetos and then
 * CalcularQuadradoImaginarioEInvalidaScroll so that IScrollInfo reports the new extent. Graph
 * helpers compute distances, diameters and paths over the links, and the zoom methods keep the
 * scale between 0.01 and 8.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.Entities;
    using _solrezo.Caseboard.UI;
    using _solrezo.Languages;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    /// <summary>
    /// Board definition
    /// </summary>
    /// <seealso cref="System.Windows.Controls.Canvas" />
    /// <seealso cref="System.Windows.Controls.Primitives.IScrollInfo" />
    public class Board : Canvas, IScrollInfo
    {
        #region Atributos

        /// <summary>
        /// Logical scroll extent reported to the ScrollViewer through ExtentWidth and ExtentHeight.
        /// Only CalcularQuadradoImaginarioEInvalidaScroll writes it, so it is stale until that
        /// method runs after a zoom, pan, insert, delete or move.
        /// </summary>
        private Size _quadradoImaginario;

        /// <summary>
        /// Host window. Every notification to the properties panel, zoom slider, special tabs and
        /// formatting paste is guarded by a type test for AnaliseDeVinculos. With any other host,
        /// or none, the board still edits itself but tells nobody, and some duplicate checks in the
        /// insert methods are skipped too.
        /// </summary>
        public Object JanelaPai;

        // Desfazer e refazer
        public DesfazerRefazer DesfazerRefazer { get; set; } = new();

        /// <summary>
        /// Variáveis que de ambiente
        /// </summary>
        private Point PontoAtualMouse;

        /// <summary>
        /// Pointer position seen on the previous tooltip timer tick. Timer_Elapsed compares it with
        /// PontoAtualMouse to detect that the pointer has rested for a full 500 ms interval before
        /// it opens a tooltip.
        /// </summary>
        private Point PontoAnteriorMouse;

        /// <summary>
        /// Result of the last hover hit test in OnMouseMove, possibly replaced by a nearby link
        /// found by the small probe around the pointer. The tooltip timer chooses between the
        /// entity tooltip and the link tooltip from its runtime type, and shows nothing for other
        /// visuals.
        /// </summary>
        private Object ItemPosicionadoMouse;

        /// <summary>
        /// Variáveis que auxiliam no mouse quando desenhado a partir da entidade visual
        /// </summary>
        private Point _pontoMouseLeftButtonDown = new Point();

        /// <summary>
        /// Last sampled pointer position during a drag, in screen pixels. OnMouseMove moves items
        /// by the difference to this point and then overwrites it, so each event applies only the
        /// increment since the previous one. Panning uses it the same way, and a press resets it to
        /// the press point.
        /// </summary>
        private Point _pontoInicialMovimentacao;
        /// <summary>
        /// Rubber-band rectangle drawn while dragging on empty canvas. It is a child of this Canvas
        /// and not of BoardVisual, so its rectangle is in screen pixels and must be converted with
        /// the matrix before it is compared with board positions.
        /// </summary>
        private readonly SelectionDrawing _rectParaSelecaoEmArea = new SelectionDrawing();
        /// <summary>
        /// Drag-state flags. A left press sets at most one of the area-selection, link-creation and
        /// three moving flags, OnMouseMove acts on whichever is set, and OnMouseLeftButtonUp
        /// consumes and clears it. Timer_Elapsed also reads all five to keep tooltips closed while
        /// any drag is in progress.
        /// </summary>
        private bool _estouFazendoSelecaoEmArea = false;
        /// <summary>
        /// Temporary line from the press point to the pointer while a link is being created. It is
        /// erased on release whether or not a link was actually made.
        /// </summary>
        private readonly ConnectionDrawing _linhaQueIniciaCriacaoDeUmaLigacao = new ConnectionDrawing();
        private bool _estouCriandoUmaLigacao = false;
        private bool _estouMovendoEntidadesVisuaisSelecionadas = false;
        private bool _estouMovendoLigacoesVisuaisSelecionadas = false;
        private bool _estouMovendoCantosVisuaisSelecionados = false;
        /// <summary>
        /// Backing field for MouseHandlingMode. The mouse overrides branch on this field directly,
        /// so writing the field instead of the property would change behaviour without changing the
        /// cursor.
        /// </summary>
        private MouseHandlingMode _mouseHandlingMode = MouseHandlingMode.Arrow;

        /// <summary>
        /// Entity under the pointer when link creation began. On release it is compared with the
        /// entity under the release point, so dragging back onto the same entity creates nothing.
        /// </summary>
        private EntidadeVisual _entidadeVisualOrigem = null;

        /// <summary>
        /// Shared render transform of BoardVisual. M11 is read as the uniform scale (M22 is never
        /// read here) and OffsetX/OffsetY as the pan in screen pixels. A board point p therefore
        /// appears at p × M11 + Offset, and a screen point s maps back to (s − Offset) / M11.
        /// Example: M11 = 2 and OffsetX = 100 map screen x 300 to board x 100.
        /// </summary>
        public MatrixTransform MatrixTransform { get; set; } = new MatrixTransform();
        /// <summary>
        /// Visual host of the drawn content. Its BoardVirtual owns the entity, link and corner
        /// dictionaries and the three selection lists that nearly every method in this class reads
        /// and writes.
        /// </summary>
        public BoardVisual BoardVisual = new BoardVisual();

        // Controla o Tooltip
        private ToolTip ToolTipObjetoVisual = new ToolTip();

        /// <summary>
        /// Cleared while a double-click edit event or a context-menu event is being raised and set
        /// again afterwards, so a timer tick in that time does not open the single shared tooltip
        /// over the dialog or menu.
        /// </summary>
        private Boolean AbrirTooltip = true;

        /// <summary>
        /// Created on each mouse enter with a 500 ms interval and dropped on leave. Its Elapsed
        /// event is raised on a thread-pool thread, which is why Timer_Elapsed goes through the
        /// dispatcher before it touches the tooltip.
        /// </summary>
        private System.Timers.Timer ToolTipTimer;

        private List<Brush> cores = new List<Brush>() { Brushes.Green, Brushes.Red, Brushes.Blue, Brushes.Yellow, Brushes.Orange, Brushes.Violet };

        private Random rand = new Random();

        /// <summary>
        /// Document metadata. The constructor and ZerarBoard fill it from App.Modelo and the
        /// logged-in user. Editado is set by most insert, delete and highlight paths below, and
        /// within this class it is cleared only by ZerarBoard.
        /// </summary>
        public string IdModelo { get; set; }
        public int VersaoModelo { get; set; }
        public string Nome { get; set; }
        public string Path { get; set; }
        public int IdBanco { get; set; }
        public string PasswordCriptografia { get; set; }
        public DateTime DataHoraCriacao { get; set; }
        public int UsuarioIdCriacao { get; set; }
        public DateTime DataHoraAlteracao { get; set; }
        public int UsuarioIdAlteracao { get; set; }
        public Modelo? ModeloSalvo { get; set; }
        public bool Editado { get; set; }
        #endregion Atributos

        #region class

        /// <summary>
        /// Switching the mode also sets the cursor: Arrow gives the arrow cursor and Panning the
        /// hand. Any other enum value changes only the stored mode. The mouse overrides choose
        /// their whole branch from this mode.
        /// </summary>
        public MouseHandlingMode MouseHandlingMode
        {
            get { return _mouseHandlingMode; }
            set
            {
                _mouseHandlingMode = value;
                switch (_mouseHandlingMode)
                {
                    case MouseHandlingMode.Arrow:
                        this.Cursor = Cursors.Arrow;
                        break;
                    case MouseHandlingMode.Panning:
                        this.Cursor = Cursors.Hand;
                        break;
                }
            }
        }

        #endregion class

        #region Construtores

        public Board() : base()
        {
            IniciaBoard();
        }

        /// <summary>
        /// Adds the link-creation line and the selection rectangle before BoardVisual. With equal
        /// ZIndex, later Canvas children render above earlier ones. It then attaches
        /// MatrixTransform as BoardVisual's render transform and stamps creation metadata from
        /// App.Modelo and the logged-in user, using −1 when nobody is logged in. AllowDrop is what
        /// lets OnDrop receive palette drags.
        /// </summary>
        private void IniciaBoard()
        {
            this.Children.Add(_linhaQueIniciaCriacaoDeUmaLigacao);
            this.Children.Add(_rectParaSelecaoEmArea);
            this.AllowDrop = true;
            this.BoardVisual.RenderTransform = MatrixTransform;
            DataHoraCriacao = DateTime.Now;
            UsuarioIdCriacao = App.UsuarioLogado is not null ? App.UsuarioLogado.UsuarioID : -1;
            IdModelo = App.Modelo.GuID.ToString();
            VersaoModelo = App.Modelo.Versao;
            this.Children.Add(this.BoardVisual);
        }

        #endregion Construtores

        #region Métodos Públicos

        /// <summary>
        /// Returns the top-most visual under a point given in this Canvas's coordinates, or null
        /// when nothing is hit. The mouse handlers treat a result that is the Board itself as empty
        /// canvas, and then probe nearby points for a thin link.
        /// </summary>
        public Object GetItemVisual(Point ponto)
        {
            var result = VisualTreeHelper.HitTest(this, ponto);
            if (result is null)
            {
                return null;
            }
            else
            {
                return result.VisualHit;
            }
        }

        #region Seleção
        /// <summary>
        /// Marks every entity, link and corner and appends only those not yet flagged, so the
        /// selection lists stay free of duplicates as long as each Selecionado flag mirrors list
        /// membership. The host is refreshed once at the end rather than per item.
        /// </summary>
        public void SelecionarTodos(bool executarVisualizacaoAbasEspeciais = true)
        {
            foreach (EntidadeVisual entidadeVisual in BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                if (!entidadeVisual.Selecionado)
                {
                    entidadeVisual.Selecionado = true;
                    BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Add(entidadeVisual);
                }
            }
            foreach (LigacaoVisual ligacaoVisual in BoardVisual.BoardVirtual.LigacoesVisuais.Values)
            {
                if (!ligacaoVisual.Selecionado)
                {
                    ligacaoVisual.Selecionado = true;
                    BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Add(ligacaoVisual);
                }
            }
            foreach (CantoVisual cantoVisual in BoardVisual.BoardVirtual.CantosVisuais.Values)
            {
                if (!cantoVisual.Selecionado)
                {
                    cantoVisual.Selecionado = true;
                    BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Add(cantoVisual);
                }
            }

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Clears the flag on each selected item and then empties all three lists. The two flags
        /// let a caller skip host refresh steps, as the click handlers do when they select
        /// something else right away. If the properties panel currently shows
        /// SBBuscarSemelhantesBasesIntegradas, its attributes are reloaded and its result grid
        /// emptied.
        /// </summary>
        public void RetirarSelecaoTodos(bool executarSelecaoAlterada = true, bool executarVisualizarAbasEspeciais = true)
        {
            BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Where(ent => ent.Selecionado).ToList().ForEach(ent =>
            {
                if (ent.Selecionado)
                {
                    ent.Selecionado = false;
                }
            });
            // The list is emptied after the flags are reset, so an entry that sits in the list
            // without its flag is dropped as well.
            BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Clear();
            BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Where(lig => lig.Selecionado).ToList().ForEach(lig =>
            {
                if (lig.Selecionado)
                {
                    lig.Selecionado = false;
                }
            });
            BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Clear();
            BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Where(canto => canto.Selecionado).ToList().ForEach(canto =>
            {
                if (canto.Selecionado)
                {
                    canto.Selecionado = false;
                }
            });
            BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Clear();

            if (JanelaPai is AnaliseDeVinculos)
            {
                if (executarVisualizarAbasEspeciais)
                {
                    ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                }
                if (executarSelecaoAlterada)
                {
                    ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
                }
                if (((AnaliseDeVinculos)JanelaPai).gbPropriedades.Content is not null && ((AnaliseDeVinculos)JanelaPai).gbPropriedades.Content is SBBuscarSemelhantesBasesIntegradas)
                {
                    ((SBBuscarSemelhantesBasesIntegradas)(((AnaliseDeVinculos)JanelaPai).gbPropriedades.Content)).CarregarAtributos();
                    ((SBBuscarSemelhantesBasesIntegradas)(((AnaliseDeVinculos)JanelaPai).gbPropriedades.Content)).dgResultados.ItemsSource = null;
                }
            }
        }

        /// <summary>
        /// Unlike the list overload, this appends without checking Selecionado, so passing an
        /// already selected entity puts it in the list a second time. The click handlers call it
        /// only after toggling the flag on, or when the entity was not selected.
        /// </summary>
        public void AdicionarASelecao(EntidadeVisual entidadeVisual)
        {
            entidadeVisual.Selecionado = true;
            BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Add(entidadeVisual);

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Skips entities already flagged, so the list stays duplicate-free, and refreshes the host
        /// once after the whole batch. Area selection uses this overload.
        /// </summary>
        public void AdicionarASelecao(List<EntidadeVisual> entidadesVisuais)
        {
            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                if (!entidadeVisual.Selecionado)
                {
                    entidadeVisual.Selecionado = true;
                    BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Add(entidadeVisual);
                }
            }

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// List.Remove takes out one occurrence and does nothing for an entity that is not in the
        /// list. The host is refreshed even when nothing changed.
        /// </summary>
        public void RemoverDaSelecao(EntidadeVisual entidadeVisual)
        {
            entidadeVisual.Selecionado = false;
            BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Remove(entidadeVisual);

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Only entities currently flagged are touched, and the host is then refreshed once for the
        /// batch.
        /// </summary>
        public void RemoverDaSelecao(List<EntidadeVisual> entidadesVisuais)
        {
            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                if (entidadeVisual.Selecionado)
                {
                    entidadeVisual.Selecionado = false;
                    BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Remove(entidadeVisual);
                }
            }

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Same unchecked append as the single-entity version. Passing acionarSelecaoalterada false
        /// skips the host refresh, for callers that batch several changes.
        /// </summary>
        public void AdicionarASelecao(LigacaoVisual ligacaoVisual, bool acionarSelecaoalterada = true)
        {
            ligacaoVisual.Selecionado = true;
            BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Add(ligacaoVisual);

            if (acionarSelecaoalterada && JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Skips links already flagged and refreshes the host once; area selection passes the
        /// enclosed links here.
        /// </summary>
        public void AdicionarASelecao(List<LigacaoVisual> ligacoesVisuais)
        {
            foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
            {
                if (!ligacaoVisual.Selecionado)
                {
                    ligacaoVisual.Selecionado = true;
                    BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Add(ligacaoVisual);
                }
            }

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Removes one occurrence of the link and clears its flag, then refreshes the host.
        /// </summary>
        public void RemoverDaSelecao(LigacaoVisual ligacaoVisual)
        {
            ligacaoVisual.Selecionado = false;
            BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Remove(ligacaoVisual);

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Only links currently flagged are removed, and the host is refreshed once afterwards.
        /// </summary>
        public void RemoverDaSelecao(List<LigacaoVisual> ligacoesVisuais)
        {
            foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
            {
                if (ligacaoVisual.Selecionado)
                {
                    ligacaoVisual.Selecionado = false;
                    BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Remove(ligacaoVisual);
                }
            }

            if (JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
            }
        }

        /// <summary>
        /// Selecting a corner also selects the corner at the same index on each link returned by
        /// LigacaoVisualHelper.GetLigacoesMesmasEntidades, so parallel links between one pair of
        /// entities bend together. Example: picking corner 1 of one link flags corner 1 of each of
        /// those links. Each of them must have at least indiceDoCanto + 1 corners, or the indexer
        /// throws. Corners send no host notification.
        /// </summary>
        public void AdicionarASelecao(CantoVisual cantoVisual)
        {
            cantoVisual.Selecionado = true;
            BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Add(cantoVisual);

            int indiceDoCanto = cantoVisual.LigacaoVisual.CantosVisuais.IndexOf(cantoVisual);
            List<LigacaoVisual> ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(cantoVisual.LigacaoVisual);
            foreach (LigacaoVisual ligacaoVisual in ligacoesMesmasEntidades)
            {
                if (!ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado)
                {
                    ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado = true;
                    BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Add(ligacaoVisual.CantosVisuais[indiceDoCanto]);
                }
            }
        }

        /// <summary>
        /// Mirror of the corner add: it clears the corner and its counterparts at the same index on
        /// the parallel links, and removes each of them from the selected-corner list.
        /// </summary>
        public void RemoverDaSelecao(CantoVisual cantoVisual)
        {
            cantoVisual.Selecionado = false;
            BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Remove(cantoVisual);
            int indiceDoCanto = cantoVisual.LigacaoVisual.CantosVisuais.IndexOf(cantoVisual);
            List<LigacaoVisual> ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(cantoVisual.LigacaoVisual);
            foreach (LigacaoVisual ligacaoVisual in ligacoesMesmasEntidades)
            {
                if (ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado)
                {
                    ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado = false;
                    BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Remove(ligacaoVisual.CantosVisuais[indiceDoCanto]);
                }
            }
        }

        /// <summary>
        /// Each corner is handled like in the single overload. The flag is cleared unconditionally,
        /// so corners that are already unselected are still looked up along with their
        /// counterparts.
        /// </summary>
        public void RemoverDaSelecao(List<CantoVisual> cantosVisuais)
        {
            foreach (CantoVisual cantoVisual in cantosVisuais)
            {
                cantoVisual.Selecionado = false;
                BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Remove(cantoVisual);
                int indiceDoCanto = cantoVisual.LigacaoVisual.CantosVisuais.IndexOf(cantoVisual);
                List<LigacaoVisual> ligacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(cantoVisual.LigacaoVisual);
                foreach (LigacaoVisual ligacaoVisual in ligacoesMesmasEntidades)
                {
                    if (ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado)
                    {
                        ligacaoVisual.CantosVisuais[indiceDoCanto].Selecionado = false;
                        BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Remove(ligacaoVisual.CantosVisuais[indiceDoCanto]);
                    }
                }
            }
        }
        #endregion Seleção

        #region Inserir

        /// <summary>
        /// Imports plain model objects. Entities are matched against the board by
        /// HashDiscriminadores, or by reference when the hash is empty, and a match merges the
        /// incoming fields into the board's Entidade instead of adding a duplicate. New entities
        /// start at (0, 0) and endpoints missing from the entity list at (10, 10), so by default
        /// OrganizarCircularGrupos lays everything out afterwards. Only new items go into the
        /// single undo entry, and App.VerificaCancelamentoDeTarefa is called before every entity
        /// and every link.
        /// </summary>
        public void InserirDados(List<Entidade> entidades, List<Ligacao> ligacoes, Boolean aplicarFormatoAoFinal = true)
        {
            // The WaitCursor object lives for the whole import and is disposed when the block
            // exits, including when it exits through an exception.
            using (new WaitCursor())
            {
                List<EntidadeVisual> entidadesVisuais = new List<EntidadeVisual>();
                List<LigacaoVisual> ligacoesVisuais = new List<LigacaoVisual>();
                foreach (Entidade entidade in entidades)
                {
                    App.VerificaCancelamentoDeTarefa();
                    // The lookup runs against the board as it grows during this loop, so two
                    // incoming entities with equal hashes collapse into the first one, and the
                    // second only merges its fields.
                    EntidadeVisual entidadeVisual = GetEntidadeVisual(entidade, true);

                    if (entidadeVisual == null)
                    {
                        entidadeVisual = new EntidadeVisual(entidade, new Point(0, 0), TipoEntidade.Icone, true);
                        InserirEntidadeVisual(entidadeVisual);
                        entidadesVisuais.Add(entidadeVisual);
                    }
                    else
                    {
                        EntidadeHelper.MesclarCamposEntidade(entidadeVisual.Entidade, entidade);
                    }
                }

                foreach (Ligacao ligacao in ligacoes)
                {
                    App.VerificaCancelamentoDeTarefa();
                    EntidadeVisual entidadeA = GetEntidadeVisual(ligacao.EntidadeA, true);
                    EntidadeVisual entidadeB = GetEntidadeVisual(ligacao.EntidadeB, true);

                    if (entidadeA == null)
                    {
                        entidadeA = new EntidadeVisual(ligacao.EntidadeA, new Point(10, 10), TipoEntidade.Icone, true);

                        InserirEntidadeVisual(entidadeA);
                        entidadesVisuais.Add(entidadeA);
                    }

                    if (entidadeB == null)
                    {
                        entidadeB = new EntidadeVisual(ligacao.EntidadeB, new Point(10, 10), TipoEntidade.Icone, true);
                        InserirEntidadeVisual(entidadeB);
                        entidadesVisuais.Add(entidadeB);
                    }

                    // The link is skipped when GetLigacaoVisual already finds it by Guid, hash or
                    // proxy keys. Endpoints created just above for that link still stay on the
                    // board and in the undo entry.
                    if (GetLigacaoVisual(ligacao) == null)
                    {
                        LigacaoVisual ligacaoVisual = new LigacaoVisual(ligacao, entidadeA, entidadeB, true);
                        InserirLigacaoVisual(ligacaoVisual);
                        ligacoesVisuais.Add(ligacaoVisual);
                    }
                }

                // IniciarVisual runs only for entities this call created, and only after every
                // link has been inserted. Merged entities are not reinitialised.
                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    App.VerificaCancelamentoDeTarefa();
                    entidadeVisual.IniciarVisual();
                }

                // One undo entry covers the whole import, even when both lists are empty because
                // everything already existed.
                this.DesfazerRefazer.AddAcaoInserir(entidadesVisuais, ligacoesVisuais);

                if (aplicarFormatoAoFinal)
                {
                    OrganizarItens.OrganizarCircularGrupos(this);
                }
            }
        }

        /// <summary>
        /// Copies visuals from another source, or replays them. With aplicarDesfazerRefazer false,
        /// each item missing from the board is cloned and the clone is inserted and recorded. With
        /// true, the given instances themselves are inserted and no new undo entry is made. Items
        /// already present are skipped: entities by hash and links through GetLigacaoVisual. Layout
        /// defaults to off here.
        /// </summary>
        public void InserirDados(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais, Boolean aplicarFormatoAoFinal = false, Boolean aplicarDesfazerRefazer = false)
        {
            using (new WaitCursor())
            {
                List<EntidadeVisual> entidadesInseridas = new List<EntidadeVisual>();
                List<LigacaoVisual> ligacoesInseridas = new List<LigacaoVisual>();

                foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
                {
                    if (GetEntidadeVisual(entidadeVisual.Entidade, true) == null)
                    {
                        EntidadeVisual entidadeVisualInserida = entidadeVisual;
                        if (!aplicarDesfazerRefazer)
                        {
                            entidadeVisualInserida = new EntidadeVisual(entidadeVisual, true);
                            InserirEntidadeVisual(entidadeVisualInserida);
                        }
                        else
                        {
                            InserirEntidadeVisual(entidadeVisual);
                        }
                        // The instance actually placed on the board is recorded.
                        // IniciarVisual, Desenhar and the undo entry below therefore act on the
                        // instances in this list.
                        entidadesInseridas.Add(entidadeVisualInserida);
                    }
                }

                foreach (LigacaoVisual ligacaoVisual in ligacoesVisuais)
                {
                    if (GetLigacaoVisual(ligacaoVisual.Ligacao) == null)
                    {
                        // Endpoints are resolved to the instances now on the board, which may be
                        // clones made in the loop above, so the new link attaches to them and not
                        // to the source entities.
                        EntidadeVisual entidadeVisualA = GetEntidadeVisual(ligacaoVisual.EntidadeVisualA.Entidade, true);
                        EntidadeVisual entidadeVisualB = GetEntidadeVisual(ligacaoVisual.EntidadeVisualB.Entidade, true);

                        // An endpoint absent both from the board and from entidadesVisuais is
                        // cloned with the one-argument constructor and recorded as inserted.
                        if (entidadeVisualA == null)
                        {
                            entidadeVisualA = new EntidadeVisual(ligacaoVisual.EntidadeVisualA);
                            InserirEntidadeVisual(entidadeVisualA);
                            entidadesInseridas.Add(entidadeVisualA);
                        }

                        if (entidadeVisualB == null)
                        {
                            entidadeVisualB = new EntidadeVisual(ligacaoVisual.EntidadeVisualB);
                            InserirEntidadeVisual(entidadeVisualB);
                            entidadesInseridas.Add(entidadeVisualB);
                        }

                        LigacaoVisual ligacaoVisualInserida = ligacaoVisual;
                        // When replaying, the original link goes through InserirLigacaoVisual with
                        // verificarSemelhantes left at true, which rebinds its endpoints to the
                        // on-board instances by hash before it is added.
                        if (!aplicarDesfazerRefazer)
                        {
                            ligacaoVisualInserida = new LigacaoVisual(ligacaoVisual, entidadeVisualA, entidadeVisualB, true);
                            InserirLigacaoVisual(ligacaoVisualInserida);
                        }
                        else
                        {
                            InserirLigacaoVisual(ligacaoVisual);
                        }
                        ligacoesInseridas.Add(ligacaoVisualInserida);
                    }
                }

                // Both IniciarVisual and Desenhar run here for every inserted entity, including
                // endpoints created in the link loop. The Entidade overload only initialises.
                foreach (EntidadeVisual entidadeVisual in entidadesInseridas)
                {
                    entidadeVisual.IniciarVisual();
                    entidadeVisual.Desenhar();
                }

                if (!aplicarDesfazerRefazer)
                {
                    this.DesfazerRefazer.AddAcaoInserir(entidadesInseridas, ligacoesInseridas);
                }
                if (aplicarFormatoAoFinal)
                {
                    OrganizarItens.OrganizarCircularGrupos(this);
                }
            }
        }

        /// <summary>
        /// Outside bulk mode, an entity already keyed on the board is returned as is, and Editado
        /// is still set. Icone creates and inserts a new visual at posicaoObjeto. LinhaDeTema
        /// passes true as the extra constructor argument and leaves Editado unchanged. Any other
        /// type inserts nothing and returns null. With inserirChildren false the visual children
        /// are deferred, as InserirLote does before it calls InserirEntidadeVisualChildren itself.
        /// </summary>
        public EntidadeVisual InserirEntidadeVisual(Entidade entidade, Point posicaoObjeto, Boolean destacado, TipoEntidade tipoEntidade = TipoEntidade.Icone, Boolean dadosEmMassa = false, Boolean inserirChildren = true)
        {
            if (!dadosEmMassa)
            {
                // This is the direct key lookup, without the hash comparison that the import
                // methods use.
                EntidadeVisual entidadeVisualReferencia = GetEntidadeVisual(entidade);

                if (entidadeVisualReferencia != null)
                {
                    Editado = true;
                    return entidadeVisualReferencia;
                }
            }

            if (tipoEntidade == TipoEntidade.Icone || tipoEntidade == TipoEntidade.Icone)
            {
                EntidadeVisual entidadeVisualNova = new EntidadeVisual(entidade, posicaoObjeto, tipoEntidade);
                BoardVisual.BoardVirtual.InserirEntidadeVisual(entidadeVisualNova, inserirChildren);
                Editado = true;
                return entidadeVisualNova;
            }
            else if (tipoEntidade == TipoEntidade.LinhaDeTema)
            {
                EntidadeVisual entidadeVisualNova = new EntidadeVisual(entidade, posicaoObjeto, tipoEntidade, true);
                BoardVisual.BoardVirtual.InserirEntidadeVisual(entidadeVisualNova, inserirChildren);

                return entidadeVisualNova;
            }
            return null;
        }

        /// <summary>
        /// Skips an entity whose hash already matches one on the board, but only when the host is
        /// AnaliseDeVinculos. With other hosts the entity is inserted without that check and
        /// Editado is left unchanged. With iniciarVisual true the entity is initialised and drawn
        /// at once; InserirLote passes false.
        /// </summary>
        public void InserirEntidadeVisual(EntidadeVisual entidadeVisual, Boolean iniciarVisual = false)
        {
            if (JanelaPai is AnaliseDeVinculos)
            {
                if (GetEntidadeVisual(entidadeVisual.Entidade, true) != null)
                {
                    return;
                }
                Editado = true;
            }
            BoardVisual.BoardVirtual.InserirEntidadeVisual(entidadeVisual);
            if (iniciarVisual)
            {
                entidadeVisual.IniciarVisual();
                entidadeVisual.Desenhar();
            }
        }

        /// <summary>
        /// Both endpoints must already be on the board, matched by hash; otherwise entidadeVisualA
        /// or entidadeVisualB is null and adding to its link list throws. Outside bulk mode, an
        /// existing link found by GetLigacaoVisual is returned untouched. In bulk mode a new visual
        /// is always built. Either way, a new link joins both endpoints' lists and is inserted into
        /// BoardVirtual with 0 as the second argument.
        /// </summary>
        public LigacaoVisual InserirLigacaoVisual(Ligacao ligacao, Boolean dadosEmMassa = false, Boolean inserirChildren = true)
        {
            EntidadeVisual entidadeVisualA = GetEntidadeVisual(ligacao.EntidadeA, true);
            EntidadeVisual entidadeVisualB = GetEntidadeVisual(ligacao.EntidadeB, true);
            if (!dadosEmMassa)
            {
                LigacaoVisual ligacaoVisualReferencia = GetLigacaoVisual(ligacao);

                if (ligacaoVisualReferencia == null)
                {
                    ligacaoVisualReferencia = new LigacaoVisual(ligacao, entidadeVisualA, entidadeVisualB);
                    entidadeVisualA.LigacoesVisuais.Add(ligacaoVisualReferencia);
                    entidadeVisualB.LigacoesVisuais.Add(ligacaoVisualReferencia);
                    BoardVisual.BoardVirtual.InserirLigacaoVisual(ligacaoVisualReferencia, 0, inserirChildren);
                    Editado = true;
                }
                return ligacaoVisualReferencia;
            }
            else
            {
                LigacaoVisual ligacaoVisualNova = new LigacaoVisual(ligacao, entidadeVisualA, entidadeVisualB);
                entidadeVisualA.LigacoesVisuais.Add(ligacaoVisualNova);
                entidadeVisualB.LigacoesVisuais.Add(ligacaoVisualNova);
                BoardVisual.BoardVirtual.InserirLigacaoVisual(ligacaoVisualNova, 0, inserirChildren);
                Editado = true;
                return ligacaoVisualNova;
            }
        }

        /// <summary>
        /// With verificarSemelhantes, a link already on the board makes the call a no-op, and each
        /// endpoint is rebound to the board's instance when one with the same hash exists, so a
        /// link built against copies attaches to what is drawn. The Guid checks below keep each
        /// endpoint's list from getting the link twice, and Editado is set.
        /// </summary>
        public void InserirLigacaoVisual(LigacaoVisual ligacaoVisual, bool verificarSemelhantes = true)
        {
            if (verificarSemelhantes)
            {
                if (GetLigacaoVisual(ligacaoVisual.Ligacao) != null)
                {
                    return;
                }

                EntidadeVisual entidadeVisualA = GetEntidadeVisual(ligacaoVisual.EntidadeVisualA.Entidade, true);
                if (entidadeVisualA != null)
                {
                    ligacaoVisual.EntidadeVisualA = entidadeVisualA;
                }

                EntidadeVisual entidadeVisualB = GetEntidadeVisual(ligacaoVisual.EntidadeVisualB.Entidade, true);
                if (entidadeVisualB != null)
                {
                    ligacaoVisual.EntidadeVisualB = entidadeVisualB;
                }
            }

            if (!ligacaoVisual.EntidadeVisualA.LigacoesVisuais.Any(lig => (lig.Ligacao).Guid == (ligacaoVisual.Ligacao).Guid))
            {
                ligacaoVisual.EntidadeVisualA.LigacoesVisuais.Add(ligacaoVisual);
            }
            if (!ligacaoVisual.EntidadeVisualB.LigacoesVisuais.Any(lig => (lig.Ligacao).Guid == (ligacaoVisual.Ligacao).Guid))
            {
                ligacaoVisual.EntidadeVisualB.LigacoesVisuais.Add(ligacaoVisual);
            }
            BoardVisual.BoardVirtual.InserirLigacaoVisual(ligacaoVisual, 0);
            Editado = true;
        }

        /// <summary>
        /// Picks the link model from those allowed between the two entity types. With several, a
        /// LigacaoSelecionar dialog owned by the main window asks, and cancelling or choosing
        /// nothing returns null. With one, it is used directly. With none, the model's generic link
        /// is used, or a blank LigacaoModelo if that is null. The new visual joins both entities'
        /// link lists but not BoardVirtual; OnMouseLeftButtonUp inserts it after the drop event
        /// allows it.
        /// </summary>
        public LigacaoVisual CriarNovaLigacaoVisual(EntidadeVisual entidadeVisualOrigem, EntidadeVisual entidadeVisualDestino)
        {
            Ligacao ligacao = null;
            LigacaoModelo ligacaoModelo = null;

            List<LigacaoModelo> relacionamento = LigacaoVisualHelper.GetLigacoesPossiveisEntreDoisObjetos(entidadeVisualOrigem.Entidade, entidadeVisualDestino.Entidade);

            if (relacionamento.Count > 1)
            {
                LigacaoSelecionar dlg = new LigacaoSelecionar(relacionamento)
                {
                    Owner = Application.Current.MainWindow
                };
                bool? DialogResult = dlg.ShowDialog();

                if (DialogResult == true && dlg.LigacaoSelecionada is not null)
                {
                    ligacaoModelo = dlg.LigacaoSelecionada;
                }
                else
                {
                    return null;
                }
            }
            else if (relacionamento.Count == 1)
            {
                ligacaoModelo = relacionamento[0];
            }
            else
            {
                ligacaoModelo = App.Modelo.LigacaoGenerica;
            }

            if (ligacaoModelo is not null)
            {
                ligacao = new Ligacao(ligacaoModelo, entidadeVisualOrigem.Entidade, entidadeVisualDestino.Entidade, App.UsuarioLogado?.UsuarioID);
            }
            else
            {
                ligacao = new Ligacao(new LigacaoModelo(), entidadeVisualOrigem.Entidade, entidadeVisualDestino.Entidade, App.UsuarioLogado?.UsuarioID);
            }

            if (ligacao is null)
            {
                return null;
            }
            else
            {
                LigacaoVisual ligacaoVisualNova = new LigacaoVisual(ligacao, entidadeVisualOrigem, entidadeVisualDestino, true);

                entidadeVisualOrigem.LigacoesVisuais.Add(ligacaoVisualNova);
                entidadeVisualDestino.LigacoesVisuais.Add(ligacaoVisualNova);
                return ligacaoVisualNova;
            }
        }

        /// <summary>
        /// Bulk load without duplicate checks. Link endpoints missing from entidades, compared by
        /// Guid, are appended to the caller's own list. Every entity is then placed in one row at y
        /// = 150, starting at x = 50 and 60 units apart, so three entities land at x = 50, 110 and
        /// 170. Visual children are deferred with inserirChildren false, and are added with a
        /// redraw only after all links exist.
        /// </summary>
        public void InserirLote(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            List<EntidadeVisual> entidadesVisuais = new List<EntidadeVisual>();

            if (ligacoes != null)
            {
                foreach (Ligacao ligacao in ligacoes)
                {
                    if (!entidades.Any(ent => ent.Guid == ligacao.EntidadeA.Guid))
                    {
                        entidades.Add(ligacao.EntidadeA);
                    }
                    if (!entidades.Any(ent => ent.Guid == ligacao.EntidadeB.Guid))
                    {
                        entidades.Add(ligacao.EntidadeB);
                    }
                }
            }

            // posicaoX carries on across both loops, so any endpoint created later in the link
            // loop goes to the right end of the same row.
            double posicaoX = 50;

            if (entidades != null)
            {
                entidades.ForEach(ent =>
                {
                    entidadesVisuais.Add(InserirEntidadeVisual(ent, new Point(posicaoX, 150), false, TipoEntidade.Icone, true, false));
                    posicaoX += 60;
                });
            }

            if (ligacoes != null)
            {
                foreach (Ligacao ligacao in ligacoes)
                {
                    // Direct key lookup. The endpoints were appended to entidades above and
                    // inserted in the row; the null branches place any endpoint not found at the
                    // end of the row.
                    EntidadeVisual entidadeReferenciaA = GetEntidadeVisual(ligacao.EntidadeA, false);
                    EntidadeVisual entidadeReferenciaB = GetEntidadeVisual(ligacao.EntidadeB, false);

                    if (entidadeReferenciaA is null)
                    {
                        entidadeReferenciaA = InserirEntidadeVisual(ligacao.EntidadeA, new Point(posicaoX, 150), false, TipoEntidade.Icone, true, false);
                        posicaoX += 60;
                    }
                    if (entidadeReferenciaB is null)
                    {
                        entidadeReferenciaB = InserirEntidadeVisual(ligacao.EntidadeB, new Point(posicaoX, 150), false, TipoEntidade.Icone, true, false);
                        posicaoX += 60;
                    }

                    LigacaoVisual ligacaoNova = new LigacaoVisual(ligacao, entidadeReferenciaA, entidadeReferenciaB, true);

                    // verificarSemelhantes false: the endpoints are the instances just resolved,
                    // and no duplicate search is done for the link.
                    InserirLigacaoVisual(ligacaoNova, false);
                }
            }

            foreach (EntidadeVisual entidadeVisual in entidadesVisuais)
            {
                this.BoardVisual.BoardVirtual.InserirEntidadeVisualChildren(entidadeVisual);
                entidadeVisual.Desenhar();
            }

            Editado = true;
        }

        /// <summary>
        /// Inserts ready-made visuals. Each entity is skipped only if the AnaliseDeVinculos host
        /// check in InserirEntidadeVisual finds its hash on the board, and links are checked for
        /// duplicates only when vericarSemelhes is true. Nothing is initialised or drawn here.
        /// </summary>
        public void InserirLote(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais, Boolean vericarSemelhes = false)
        {
            if (entidadesVisuais != null)
            {
                entidadesVisuais.ForEach(ent =>
                {
                    InserirEntidadeVisual(ent, false);
                });
            }
            if (ligacoesVisuais != null)
            {
                ligacoesVisuais.ForEach(lig =>
                {
                    InserirLigacaoVisual(lig, vericarSemelhes);
                });
            }

            Editado = true;
        }

        /// <summary>
        /// Scatters entities at random points with both coordinates in 15..1999, since Random.Next
        /// excludes its upper bound. Every link is added as a new visual in bulk mode, so its
        /// endpoints must be among the entities already on the board. The layout and the scroll
        /// extent are then refreshed.
        /// </summary>
        public void InserirLoteGeometrico(List<Entidade> entidades, List<Ligacao> ligacoes)
        {
            Random rand;
            if (entidades != null && entidades.Count > 0)
            {
                rand = new Random();
                entidades.ForEach(ent =>
                {
                    InserirEntidadeVisual(ent, new Point(rand.Next(15, 2000), rand.Next(15, 2000)), false, TipoEntidade.Icone, true);
                });
            }
            if (ligacoes != null && ligacoes.Count > 0)
            {
                foreach (Ligacao ligacao in ligacoes)
                {
                    InserirLigacaoVisual(ligacao, true);
                }
            }
            Editado = true;

            this.BoardVisual.InvalidateMeasure();
            CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        #endregion Inserir

        #region Excluir

        /// <summary>
        /// Deletes corners, then links, then entities, collecting everything removed into one undo
        /// entry. Each loop walks its selection list backwards because the Excluir methods remove
        /// items from that same list. Links and entities are deleted with the host refresh
        /// suppressed, and the host is refreshed once at the end. Layout runs with
        /// ignorarSemMovimento true, so the matrix is left alone when the remaining content still
        /// starts at the origin.
        /// </summary>
        public void ExcluirSelecionados()
        {
            //Apaga os cantos visuais que estiverem selecionados
            List<CantoVisual> cantosVisuaisSelecionados = BoardVisual.BoardVirtual.CantosVisuaisSelecionados.ToList();
            // The snapshot above keeps the deleted corners for undo, because ExcluirCantoVisual
            // removes each one from the live list.
            for (int i = BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Count - 1; i >= 0; i--)
            {
                this.ExcluirCantoVisual(BoardVisual.BoardVirtual.CantosVisuaisSelecionados[i]);
            }

            //Apaga as ligações visuais que estiverem selecionadas -> também apaga os cantos que estão inseridos em seus campos internos
            List<LigacaoVisual> ligacoesVisuaisSelecionadas = new List<LigacaoVisual>();
            for (int i = BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Count - 1; i >= 0; i--)
            {
                // An aggregated link (Direcionada, with or without sum) stands for several single links (Multipla) between the
                // same pair. Only single links running in the same direction are deleted with it,
                // with the direction string read reversed when A and B are swapped. So "->" from A
                // to B matches "<-" from B to A.
                if (BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Multiplicidade == Multiplicidade.Direcionada || BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Multiplicidade == Multiplicidade.DirecionadaComSoma)
                {
                    List<LigacaoVisual> ligacoesVisuaisAIncluir = BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla && (lig.EntidadeVisualA == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA && lig.EntidadeVisualB == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualB && lig.Ligacao.Direcao == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Ligacao.Direcao ||
                                                                                                                                                                                                                                     lig.EntidadeVisualA == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualB && lig.EntidadeVisualB == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA && lig.Ligacao.Direcao == new string(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Ligacao.Direcao.Reverse().ToArray()))).ToList();
                    for (int j = ligacoesVisuaisAIncluir.Count - 1; j >= 0; j--)
                    {
                        ligacoesVisuaisSelecionadas.Add(ligacoesVisuaisAIncluir[j]);
                        this.ExcluirLigacaoVisual(ligacoesVisuaisAIncluir[j], acionarSelecaoalterada: false);
                    }
                }
                else if (BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Multiplicidade == Multiplicidade.Unica || BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].Multiplicidade == Multiplicidade.UnicaComSoma)
                {
                    // Deleting a single summary link (Unica or UnicaComSoma) also deletes every
                    // Multipla link between the same two entities, in either direction and
                    // whatever its arrow.
                    List<LigacaoVisual> ligacoesVisuaisAIncluir = BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla && (lig.EntidadeVisualA == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA && lig.EntidadeVisualB == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualB ||
                                                                                                                                                                                                                                     lig.EntidadeVisualA == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualB && lig.EntidadeVisualB == BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i].EntidadeVisualA)).ToList();
                    for (int j = ligacoesVisuaisAIncluir.Count - 1; j >= 0; j--)
                    {
                        ligacoesVisuaisSelecionadas.Add(ligacoesVisuaisAIncluir[j]);
                        this.ExcluirLigacaoVisual(ligacoesVisuaisAIncluir[j], acionarSelecaoalterada: false);
                    }
                }

                // When exactly two links join the pair, the one left after this deletion is marked
                // as the only link between A and B and redrawn, provided its Posicao is 0.
                // Example: with two parallel links, deleting one leaves the other flagged
                // UnicaLigacaoEntreAeB.
                List<LigacaoVisual> contabilizacaoLigacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i]);
                if (contabilizacaoLigacoesMesmasEntidades.Count == 2)
                {
                    List<LigacaoVisual> outrasLigacoesMesmasEntidades = LigacaoVisualHelper.GetLigacoesMesmasEntidades(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i]);
                    outrasLigacoesMesmasEntidades.Remove(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i]);
                    ligacoesVisuaisSelecionadas.Add(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i]);
                    this.ExcluirLigacaoVisual(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i], acionarSelecaoalterada: false);
                    if (outrasLigacoesMesmasEntidades.First().Posicao == 0)
                    {
                        outrasLigacoesMesmasEntidades.First().UnicaLigacaoEntreAeB = true;
                        outrasLigacoesMesmasEntidades.First().Desenhar();
                    }
                }
                else
                {
                    ligacoesVisuaisSelecionadas.Add(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i]);
                    this.ExcluirLigacaoVisual(BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas[i], acionarSelecaoalterada: false);
                }
            }

            //Apaga as entidades visuais que estiverem selecionadas e pega todas as ligações que estejam presentes
            List<EntidadeVisual> entidadesVisuaisSelecionadas = BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.ToList();
            for (int i = BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Count - 1; i >= 0; i--)
            {
                // Links attached to the entity are collected before deletion, because
                // ExcluirEntidadeVisual removes them, and the undo entry must hold them as well;
                // links already collected are not added twice.
                foreach (LigacaoVisual ligacaoVisual in BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas[i].LigacoesVisuais)
                {
                    if (!ligacoesVisuaisSelecionadas.Contains(ligacaoVisual))
                    {
                        ligacoesVisuaisSelecionadas.Add(ligacaoVisual);
                    }
                }
                this.ExcluirEntidadeVisual(BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas[i], acionarSelecaoalterada: false);
            }

            if (this.JanelaPai is AnaliseDeVinculos)
            {
                ((AnaliseDeVinculos)this.JanelaPai).VisualizarAbasEspeciais();
                ((AnaliseDeVinculos)this.JanelaPai).SelecaoAlterada();
            }

            this.DesfazerRefazer.AddAcaoExcluir(entidadesVisuaisSelecionadas, ligacoesVisuaisSelecionadas, cantosVisuaisSelecionados);

            this.BoardVisual.InvalidateMeasure();
            this.CalcularPosicaoDoBoardVisualEReposicionaObjetos(true);
            this.CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Cascades: each attached link, with its corners, is deleted first, walking backwards
        /// because ExcluirLigacaoVisual removes the link from this entity's list.
        /// acionarSelecaoalterada is passed down, so the whole cascade follows one host-refresh
        /// setting.
        /// </summary>
        public void ExcluirEntidadeVisual(EntidadeVisual entidadeVisual, Boolean acionarSelecaoalterada = true)
        {
            for (int i = entidadeVisual.LigacoesVisuais.Count - 1; i >= 0; i--)
            {
                ExcluirLigacaoVisual(entidadeVisual.LigacoesVisuais[i], acionarSelecaoalterada);
            }

            BoardVisual.BoardVirtual.ExcluirObjetoVisual(entidadeVisual);

            if (entidadeVisual.Selecionado)
            {
                BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas.Remove(entidadeVisual);
            }

            if (acionarSelecaoalterada)
            {
                if (JanelaPai is AnaliseDeVinculos)
                {
                    ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                    ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
                }
            }
            Editado = true;
        }

        /// <summary>
        /// Deletes the corners first, walking backwards because ExcluirCantoVisual removes each
        /// from this list, then detaches the link from both endpoints. ReiniciarEntidadesLigadas
        /// runs on both endpoints only after the link is gone from their lists. The link is then
        /// removed from the board and from the selection list if flagged.
        /// </summary>
        public void ExcluirLigacaoVisual(LigacaoVisual ligacaoVisual, Boolean acionarSelecaoalterada = true)
        {
            for (int i = ligacaoVisual.CantosVisuais.Count - 1; i >= 0; i--)
            {
                ExcluirCantoVisual(ligacaoVisual.CantosVisuais[i]);
            }

            ligacaoVisual.EntidadeVisualA.LigacoesVisuais.Remove(ligacaoVisual);
            ligacaoVisual.EntidadeVisualB.LigacoesVisuais.Remove(ligacaoVisual);

            ligacaoVisual.EntidadeVisualA.ReiniciarEntidadesLigadas();
            ligacaoVisual.EntidadeVisualB.ReiniciarEntidadesLigadas();

            BoardVisual.BoardVirtual.ExcluirObjetoVisual(ligacaoVisual);

            if (ligacaoVisual.Selecionado)
            {
                BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas.Remove(ligacaoVisual);
            }

            if (acionarSelecaoalterada)
            {
                if (JanelaPai is AnaliseDeVinculos)
                {
                    ((AnaliseDeVinculos)JanelaPai).VisualizarAbasEspeciais();
                    ((AnaliseDeVinculos)JanelaPai).SelecaoAlterada();
                }
            }
            Editado = true;
        }

        /// <summary>
        /// Removes the corner from its link's list before any redraw, so a redraw no longer
        /// includes it. The owning link is redrawn only when it is not selected.
        /// </summary>
        public void ExcluirCantoVisual(CantoVisual cantoVisual)
        {
            cantoVisual.LigacaoVisual.CantosVisuais.Remove(cantoVisual);
            BoardVisual.BoardVirtual.ExcluirObjetoVisual(cantoVisual);

            if (!cantoVisual.LigacaoVisual.Selecionado)
            {
                cantoVisual.LigacaoVisual.Desenhar();
            }

            if (cantoVisual.Selecionado)
            {
                BoardVisual.BoardVirtual.CantosVisuaisSelecionados.Remove(cantoVisual);
            }
            Editado = true;
        }

        /// <summary>
        /// Empties the board, recomputes layout and scroll extent, and resets the metadata as for a
        /// new document. Name, path and password become empty strings, Editado false, creation is
        /// stamped now with the current user (−1 if none), and the alteration fields return to
        /// default(DateTime) and 0. The undo history in DesfazerRefazer is not touched here.
        /// </summary>
        public void ZerarBoard()
        {
            BoardVisual.BoardVirtual.ZerarBoard();
            this.BoardVisual.InvalidateMeasure();
            this.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
            this.CalcularQuadradoImaginarioEInvalidaScroll();

            this.IdModelo = App.Modelo.GuID.ToString();
            this.VersaoModelo = App.Modelo.Versao;
            this.Nome = String.Empty;
            this.Path = String.Empty;
            this.PasswordCriptografia = String.Empty;
            this.Editado = false;
            this.DataHoraCriacao = DateTime.Now;
            this.UsuarioIdCriacao = App.UsuarioLogado is not null ? App.UsuarioLogado.UsuarioID : -1;
            this.DataHoraAlteracao = new DateTime();
            this.UsuarioIdAlteracao = 0;
        }

        #endregion Excluir

        #region Menu cotext e janelas

        /// <summary>
        /// Raises EntidadeVisualDrop. The assignment only confirms the value the handlers left, so
        /// their final Prosseguir decides whether OnDrop inserts the entity.
        /// </summary>
        private void AbreJanelaInserirEntidade(EntidadeVisualEventArgs entidadeEventArg)
        {
            if (OnDropEntidadeVisual(entidadeEventArg))
            {
                entidadeEventArg.Prosseguir = true;
            }
        }

        /// <summary>
        /// Raises EntidadeVisualMouseDoubleClick. The handlers' final Prosseguir decides whether
        /// the click handler redraws and marks the event handled.
        /// </summary>
        private void AbreJanelaEditarEntidade(EntidadeVisualEventArgs entidadeEventArg)
        {
            if (OnEntidadeVisualMouseDoubleClick(entidadeEventArg))
            {
                entidadeEventArg.Prosseguir = true;
            }
        }

        private void AbreMenuDeContextoEntidade(EntidadeVisualEventArgs entidadeEventArg)
        {
            OnEntidadeVisualMouseRightButtonDown(entidadeEventArg);
        }

        /// <summary>
        /// Raises LigacaoVisualDrop. As with entities, the handlers' final Prosseguir decides
        /// whether the new link is inserted.
        /// </summary>
        private void AbreJanelaInserirLigacao(LigacaoVisualEventArgs ligacaoEventArg)
        {
            if (!OnDropLigacaoVisual(ligacaoEventArg))
            {
                ligacaoEventArg.Prosseguir = false;
            }
        }

        /// <summary>
        /// Raises LigacaoVisualMouseDoubleClick for a link or for the link that owns a
        /// double-clicked corner; the handlers' Prosseguir decides the redraw.
        /// </summary>
        private void AbreJanelaEditarLigacao(LigacaoVisualEventArgs ligacaoEventArg)
        {
            if (OnLigacaoVisualMouseDoubleClick(ligacaoEventArg))
            {
                ligacaoEventArg.Prosseguir = true;
            }
        }

        private void AbreMenuDeContextoLigacao(LigacaoVisualEventArgs ligacaoEventArg)
        {
            OnLigacaoVisualMouseRightButtonDown(ligacaoEventArg);
        }

        /// <summary>
        /// Tests a board-coordinate point against two square hot zones centred on the adorner's
        /// left and right markers, each reaching RaioMarcador divided by 1.5 on every side.
        /// Example: RaioMarcador 12 × 12 and left centre (100, 50) give x 92..108 and y 42..58.
        /// Returns false when no entity is hovered or it has no adorner. A true result makes
        /// OnMouseMove show the cross cursor, which OnMouseLeftButtonDown reads as the signal to
        /// start a link.
        /// </summary>
        private bool MouseEstaSobreAdornerLigacao(Point posicaoMouse)
        {
            if (this.BoardVisual.BoardVirtual.EntidadeComMouseOver is not null && this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao is not null)
            {
                double marcadorLeftXInicial = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoLeft.X - (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Width / 1.5);
                double marcadorLeftXFinal = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoLeft.X + (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Width / 1.5);
                double marcadorLeftYInicial = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoLeft.Y - (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Height / 1.5);
                double marcadorLeftYFinal = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoLeft.Y + (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Height / 1.5);

                double marcadorRightXInicial = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoRight.X - (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Width / 1.5);
                double marcadorRightXFinal = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoRight.X + (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Width / 1.5);
                double marcadorRightYInicial = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoRight.Y - (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Height / 1.5);
                double marcadorRightYFinal = this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.CentroAdornoRight.Y + (this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao.RaioMarcador.Height / 1.5);

                if (posicaoMouse.X >= marcadorLeftXInicial && posicaoMouse.X <= marcadorLeftXFinal && posicaoMouse.Y >= marcadorLeftYInicial && posicaoMouse.Y <= marcadorLeftYFinal)
                {
                    return true;
                }
                if (posicaoMouse.X >= marcadorRightXInicial && posicaoMouse.X <= marcadorRightXFinal && posicaoMouse.Y >= marcadorRightYInicial && posicaoMouse.Y <= marcadorRightYFinal)
                {
                    return true;
                }
            }
            return false;
        }

        private void AbreMenuDeContextoCanto(CantoVisualEventArgs cantoEventArg)
        {
            OnCantoVisualMouseRightButtonDown(cantoEventArg);
        }

        #endregion Menu cotext e janelas

        #region Metodos de Obtenção

        /// <summary>
        /// Without usarHashDiscriminadores this is a direct key lookup in EntidadesVisuais. With
        /// it, the keys are scanned linearly. Entities with an empty hash match only the same
        /// instance, and others match the first key with an equal HashDiscriminadores, so two
        /// distinct entities that share a hash resolve to one visual. Each scan costs O(n), and the
        /// insert loops repeat it for every item.
        /// </summary>
        public EntidadeVisual GetEntidadeVisual(Entidade entidade, Boolean usarHashDiscriminadores = false)
        {
            if (usarHashDiscriminadores)
            {
                if (entidade.HashDiscriminadores is null || String.IsNullOrEmpty(entidade.HashDiscriminadores))
                {
                    // Para entidades sem hash discriminador continua usando a comparação por referência
                    Entidade entidadeEncontrada = this.BoardVisual.BoardVirtual.EntidadesVisuais.Keys.OfType<Entidade>().FirstOrDefault(ent => ent == entidade);
                    if (entidadeEncontrada is not null)
                    {
                        return (EntidadeVisual)this.BoardVisual.BoardVirtual.EntidadesVisuais[entidadeEncontrada];
                    }
                    return null;
                }
                else
                {
                    Entidade entidadeEncontrada = this.BoardVisual.BoardVirtual.EntidadesVisuais.Keys.OfType<Entidade>().FirstOrDefault(ent => ent.HashDiscriminadores == entidade.HashDiscriminadores);
                    if (entidadeEncontrada is not null)
                    {
                        return (EntidadeVisual)this.BoardVisual.BoardVirtual.EntidadesVisuais[entidadeEncontrada];
                    }
                    return null;
                }
            }
            return (EntidadeVisual)this.BoardVisual.BoardVirtual.EntidadesVisuais[entidade];
        }

        /// <summary>
        /// Finds a board entity that shares any integrated-base identifier with entidade; both
        /// IdConfiguracaoProxy and ChavePrimariaProxyString must be equal. It returns null at once
        /// when entidade has no identifiers. If entidade itself is on the board with identifiers,
        /// it matches its own visual.
        /// </summary>
        public EntidadeVisual GetEntidadeVisualBaseIntegrada(Entidade entidade)
        {
            List<ProxyIdentificador> idsBases = entidade.GetIdsBasesIntegradas();
            if (!idsBases.Any())
            {
                return null;
            }

            //Para cada entidadeVisual de mesma base integrada para verificar se existe o mesmo identificador proxy
            foreach (EntidadeVisual entidadeVisual in GetEntidadesVisuais())
            {
                List<ProxyIdentificador> idsBasesEntidadeVisual = entidadeVisual.Entidade.GetIdsBasesIntegradas();
                if (idsBasesEntidadeVisual.Any())
                {
                    //Para cada identificador proxy da entidade para comparar com os identificadores proxy das entidadesVisuais
                    foreach (ProxyIdentificador identificadorProxy in idsBases)
                    {
                        if (idsBasesEntidadeVisual.FirstOrDefault(ide => ide.IdConfiguracaoProxy == identificadorProxy.IdConfiguracaoProxy && ide.ChavePrimariaProxyString == identificadorProxy.ChavePrimariaProxyString) is not null)
                        {
                            return entidadeVisual;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new list on each call, so callers can delete items while they iterate it.
        /// </summary>
        public List<EntidadeVisual> GetEntidadesVisuais()
        {
            return this.BoardVisual.BoardVirtual.EntidadesVisuais.Values.OfType<EntidadeVisual>().ToList();
        }

        /// <summary>
        /// Returns the live selection list itself, not a copy. Callers that delete or deselect
        /// while iterating must copy it first, as ExcluirSelecionados and OnMouseLeftButtonUp do
        /// with ToList.
        /// </summary>
        public List<EntidadeVisual> GetEntidadesVisuaisSelecionadas()
        {
            return this.BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas;
        }

        /// <summary>
        /// Resolves a link in three tiers. The first compares Guid. The second compares
        /// HashDiscriminadores, skipped when the link's model Nome is the literal "lGenerica" or
        /// its hash is empty. The third looks for any shared integrated-base identifier with equal
        /// IdConfiguracaoProxy and ChavePrimariaProxyString, skipped when the link has no
        /// identifier with a non-empty key. Returns null when all three miss.
        /// </summary>
        public LigacaoVisual GetLigacaoVisual(Ligacao ligacao)
        {
            List<LigacaoVisual> ligacoesReferencia = GetLigacoesVisuais();
            LigacaoVisual ligacaoReferencia = ligacoesReferencia.FirstOrDefault(lig => lig.Ligacao.Guid == ligacao.Guid);
            if (ligacaoReferencia is not null)
            {
                return ligacaoReferencia;
            }
            if (ligacao.LigacaoModelo.Nome != "lGenerica" && !String.IsNullOrEmpty(ligacao.HashDiscriminadores))
            {
                ligacaoReferencia = ligacoesReferencia.FirstOrDefault(lig => lig.Ligacao.HashDiscriminadores == ligacao.HashDiscriminadores);
            }
            if (ligacaoReferencia is not null)
            {
                return ligacaoReferencia;
            }
            List<ProxyIdentificador> identificadoresProxyLigacao = ligacao.GetIdsBasesIntegradas();
            if (!identificadoresProxyLigacao.Any() || identificadoresProxyLigacao.All(ident => String.IsNullOrEmpty(ident.ChavePrimariaProxyString)))
            {
                return null;
            }
            foreach (LigacaoVisual ligacaoVisual in ligacoesReferencia)
            {
                List<ProxyIdentificador> idsBasesLigacaoVisual = ligacaoVisual.Ligacao.GetIdsBasesIntegradas();
                if (idsBasesLigacaoVisual.Any())
                {
                    //Para cada identificador proxy da ligação para comparar com os identificadores proxy das entidadesVisuais
                    foreach (ProxyIdentificador identificadorProxy in identificadoresProxyLigacao)
                    {
                        if (idsBasesLigacaoVisual.FirstOrDefault(ide => ide.IdConfiguracaoProxy == identificadorProxy.IdConfiguracaoProxy && ide.ChavePrimariaProxyString == identificadorProxy.ChavePrimariaProxyString) is not null)
                        {
                            return ligacaoVisual;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first link between the two entities in either orientation, compared by Guid.
        /// With several parallel links, which one is returned depends on dictionary enumeration
        /// order.
        /// </summary>
        public LigacaoVisual GetLigacaoVisual(Entidade entidadeA, Entidade entidadeB)
        {
            return this.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().FirstOrDefault(lig => (lig.EntidadeVisualA.Entidade).Guid == entidadeA.Guid && (lig.EntidadeVisualB.Entidade).Guid == entidadeB.Guid ||
                                                                         lig.EntidadeVisualA.Entidade.Guid == entidadeB.Guid && lig.EntidadeVisualB.Entidade.Guid == entidadeA.Guid);
        }

        /// <summary>
        /// Same search as the Entidade overload, reading each Guid through the visual's Entidade.
        /// </summary>
        public LigacaoVisual GetLigacaoVisual(EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB)
        {
            return this.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().FirstOrDefault(lig => lig.EntidadeVisualA.Entidade.Guid == entidadeVisualA.Entidade.Guid && lig.EntidadeVisualB.Entidade.Guid == entidadeVisualB.Entidade.Guid ||
                                                                        lig.EntidadeVisualA.Entidade.Guid == entidadeVisualB.Entidade.Guid && lig.EntidadeVisualB.Entidade.Guid == entidadeVisualA.Entidade.Guid);
        }

        public List<LigacaoVisual> GetLigacoesVisuais()
        {
            return this.BoardVisual.BoardVirtual.LigacoesVisuais.Values.OfType<LigacaoVisual>().ToList();
        }

        /// <summary>
        /// With the default true, the live list is returned. With false, that same live list is
        /// extended in place: for every selected aggregated link (anything but Multipla), the
        /// Multipla links between its two entities, in either order, are appended unless a selected
        /// link already has the same IdBanco. The additions stay in the selection list after the
        /// call, without their Selecionado flag being set.
        /// </summary>
        public List<LigacaoVisual> GetLigacoesVisuaisSelecionadas(bool selecionarSomenteVisiveis = true)
        {
            if (selecionarSomenteVisiveis)
            {
                return this.BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas;
            }
            else
            {
                List<LigacaoVisual> BoardVirtualLigacoesVisuaisSelecionadas = this.BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas;
                // Indexed loop, so items appended during the loop are visited too; they are
                // Multipla, and the test skips them.
                for (int i = 0; i < BoardVirtualLigacoesVisuaisSelecionadas.Count; i++)
                {
                    if (BoardVirtualLigacoesVisuaisSelecionadas[i].Multiplicidade != Multiplicidade.Multipla)
                    {
                        foreach (LigacaoVisual ligacaoVisualRelacionada in BoardVirtualLigacoesVisuaisSelecionadas[i].EntidadeVisualA.LigacoesVisuais.Where(lig => lig.Multiplicidade == Multiplicidade.Multipla &&
                                                                         (lig.EntidadeVisualA == BoardVirtualLigacoesVisuaisSelecionadas[i].EntidadeVisualA && lig.EntidadeVisualB == BoardVirtualLigacoesVisuaisSelecionadas[i].EntidadeVisualB ||
                                                                         (lig.EntidadeVisualA == BoardVirtualLigacoesVisuaisSelecionadas[i].EntidadeVisualB && lig.EntidadeVisualB == BoardVirtualLigacoesVisuaisSelecionadas[i].EntidadeVisualA))).ToList())
                        {
                            if (!BoardVirtualLigacoesVisuaisSelecionadas.Any(lig => lig.Ligacao.IdBanco == ligacaoVisualRelacionada.Ligacao.IdBanco))
                            {
                                BoardVirtualLigacoesVisuaisSelecionadas.Add(ligacaoVisualRelacionada);
                            }
                        }
                    }
                }
                return BoardVirtualLigacoesVisuaisSelecionadas;
            }
        }

        /// <summary>
        /// Keeps one link per unordered entity pair. The key is the two Guids concatenated in
        /// String.Compare order, so A–B and B–A share a key, and the first link seen wins. The
        /// result follows Hashtable enumeration order, not board order.
        /// </summary>
        public List<LigacaoVisual> GetLigacoesVisuaisUnicasEntreEntidades()
        {
            Hashtable codigosUnicos = new Hashtable();
            foreach (LigacaoVisual ligacaoVisualReferencia in GetLigacoesVisuais())
            {
                string codigoUnico = String.Empty;
                // String.Compare is culture-aware. All that matters is that both orientations of a
                // pair produce the same key.
                if (String.Compare(ligacaoVisualReferencia.EntidadeVisualA.Entidade.Guid, ligacaoVisualReferencia.EntidadeVisualB.Entidade.Guid) < 0)
                {
                    codigoUnico = ligacaoVisualReferencia.EntidadeVisualA.Entidade.Guid + ligacaoVisualReferencia.EntidadeVisualB.Entidade.Guid;
                }
                else
                {
                    codigoUnico = ligacaoVisualReferencia.EntidadeVisualB.Entidade.Guid + ligacaoVisualReferencia.EntidadeVisualA.Entidade.Guid;
                }

                if (!codigosUnicos.ContainsKey(codigoUnico))
                {
                    codigosUnicos[codigoUnico] = ligacaoVisualReferencia;
                }
            }
            return codigosUnicos.Values.OfType<LigacaoVisual>().ToList();
        }

        public List<CantoVisual> GetCantosVisuaisSelecionadas()
        {
            return this.BoardVisual.BoardVirtual.CantosVisuaisSelecionados;
        }

        /// <summary>
        /// Bounding box of the selection in board coordinates. It covers the absolute bounds of
        /// each selected entity plus the label box of each selected link that shows a non-empty
        /// label. Unlabelled links and all corners are left out. contador seeds the box from the
        /// first contributing item instead of from (0, 0). With nothing contributing, the result is
        /// a zero-size Rect at (0, 0).
        /// </summary>
        private Rect GetRectSelecionados()
        {
            Point topLeft = new Point();
            Point bottonRight = new Point();

            topLeft.X = 0;
            topLeft.Y = 0;
            bottonRight.X = 0;
            bottonRight.Y = 0;

            int contador = 0;
            foreach (EntidadeVisual ent in GetEntidadesVisuaisSelecionadas())
            {
                if (contador == 0)
                {
                    topLeft = ent.PosicaoTopLeftAbsoluto;
                    bottonRight = ent.PosicaoBottonRightAbsoluto;
                }
                else
                {
                    Point pontoTopLeft = ent.PosicaoTopLeftAbsoluto;
                    Point pontoBottomRight = ent.PosicaoBottonRightAbsoluto;
                    topLeft.X = Math.Min(topLeft.X, pontoTopLeft.X);
                    topLeft.Y = Math.Min(topLeft.Y, pontoTopLeft.Y);
                    bottonRight.X = Math.Max(bottonRight.X, pontoBottomRight.X);
                    bottonRight.Y = Math.Max(bottonRight.Y, pontoBottomRight.Y);
                }
                contador++;
            }

            foreach (LigacaoVisual lig in GetLigacoesVisuaisSelecionadas())
            {
                if (lig.ExibirEtiqueta)
                {
                    if (!String.IsNullOrEmpty(lig.EtiquetaVisual.TextoFormatado.Text))
                    {
                        if (contador == 0)
                        {
                            topLeft = lig.EtiquetaVisual.PosicaoTopLeft;
                            // The label box runs from PosicaoTopLeft to PosicaoTopLeftSuperior
                            // plus the formatted text's width and height.
                            bottonRight = new Point(lig.EtiquetaVisual.PosicaoTopLeftSuperior.X + lig.EtiquetaVisual.TextoFormatado.Width, lig.EtiquetaVisual.PosicaoTopLeftSuperior.Y + lig.EtiquetaVisual.TextoFormatado.Height);
                        }
                        else
                        {
                            Point pontoTopLeft = lig.EtiquetaVisual.PosicaoTopLeft;
                            Point pontoBottomRight = new Point(lig.EtiquetaVisual.PosicaoTopLeftSuperior.X + lig.EtiquetaVisual.TextoFormatado.Width, lig.EtiquetaVisual.PosicaoTopLeftSuperior.Y + lig.EtiquetaVisual.TextoFormatado.Height);
                            topLeft.X = Math.Min(topLeft.X, pontoTopLeft.X);
                            topLeft.Y = Math.Min(topLeft.Y, pontoTopLeft.Y);
                            bottonRight.X = Math.Max(bottonRight.X, pontoBottomRight.X);
                            bottonRight.Y = Math.Max(bottonRight.Y, pontoBottomRight.Y);
                        }
                        contador++;
                    }
                }
            }

            // Size rejects negative dimensions, so the differences are taken as absolute values.
            Size size = new Size
            {
                Width = Math.Abs(bottonRight.X - topLeft.X),
                Height = Math.Abs(bottonRight.Y - topLeft.Y)
            };

            return new Rect(topLeft, size);
        }

        /// <summary>
        /// Same computation as GetRectSelecionados, over lists the caller supplies;
        /// ZoomNosIndicados uses it.
        /// </summary>
        private Rect GetRectListados(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais)
        {
            Point topLeft = new Point();
            Point bottonRight = new Point();

            topLeft.X = 0;
            topLeft.Y = 0;
            bottonRight.X = 0;
            bottonRight.Y = 0;

            int contador = 0;
            foreach (EntidadeVisual ent in entidadesVisuais)
            {
                if (contador == 0)
                {
                    topLeft = ent.PosicaoTopLeftAbsoluto;
                    bottonRight = ent.PosicaoBottonRightAbsoluto;
                }
                else
                {
                    Point pontoTopLeft = ent.PosicaoTopLeftAbsoluto;
                    Point pontoBottomRight = ent.PosicaoBottonRightAbsoluto;
                    topLeft.X = Math.Min(topLeft.X, pontoTopLeft.X);
                    topLeft.Y = Math.Min(topLeft.Y, pontoTopLeft.Y);
                    bottonRight.X = Math.Max(bottonRight.X, pontoBottomRight.X);
                    bottonRight.Y = Math.Max(bottonRight.Y, pontoBottomRight.Y);
                }
                contador++;
            }

            foreach (LigacaoVisual lig in ligacoesVisuais)
            {
                if (lig.ExibirEtiqueta)
                {
                    if (!String.IsNullOrEmpty(lig.EtiquetaVisual.TextoFormatado.Text))
                    {
                        if (contador == 0)
                        {
                            topLeft = lig.EtiquetaVisual.PosicaoTopLeft;
                            bottonRight = new Point(lig.EtiquetaVisual.PosicaoTopLeftSuperior.X + lig.EtiquetaVisual.TextoFormatado.Width, lig.EtiquetaVisual.PosicaoTopLeftSuperior.Y + lig.EtiquetaVisual.TextoFormatado.Height);
                        }
                        else
                        {
                            Point pontoTopLeft = lig.EtiquetaVisual.PosicaoTopLeft;
                            Point pontoBottomRight = new Point(lig.EtiquetaVisual.PosicaoTopLeftSuperior.X + lig.EtiquetaVisual.TextoFormatado.Width, lig.EtiquetaVisual.PosicaoTopLeftSuperior.Y + lig.EtiquetaVisual.TextoFormatado.Height);
                            topLeft.X = Math.Min(topLeft.X, pontoTopLeft.X);
                            topLeft.Y = Math.Min(topLeft.Y, pontoTopLeft.Y);
                            bottonRight.X = Math.Max(bottonRight.X, pontoBottomRight.X);
                            bottonRight.Y = Math.Max(bottonRight.Y, pontoBottomRight.Y);
                        }
                        contador++;
                    }
                }
            }

            Size size = new Size
            {
                Width = Math.Abs(bottonRight.X - topLeft.X),
                Height = Math.Abs(bottonRight.Y - topLeft.Y)
            };

            return new Rect(topLeft, size);
        }

        #region Diametro BFS
        /// <summary>
        /// Builds a symmetric 0/1 matrix indexed by each entity's position in entidadesVisuais.
        /// Only the upper triangle is tested and then mirrored, and the diagonal stays 0 from array
        /// initialisation. Adjacency is read from row i's EntidadesLigadas only, matched by Guid.
        /// Example: for [A, B, C] with links A–B and B–C, cells (0,1), (1,0), (1,2) and (2,1) are
        /// 1. Entities outside the list are ignored, so paths through them do not count.
        /// </summary>
        public Int32[,] GerarMatrizDeAdjacencia(List<EntidadeVisual> entidadesVisuais)
        {
            var size = entidadesVisuais.Count;
            var matrizDeAdjacencia = new Int32[size, size];

            for (int i = 0; i < size - 1; i++)
            {
                for (int j = i + 1; j < size; j++)
                {
                    if (entidadesVisuais[i].EntidadesLigadas.Any(cen => cen.Entidade.Guid == entidadesVisuais[j].Entidade.Guid))
                    {
                        matrizDeAdjacencia[i, j] = 1;
                        matrizDeAdjacencia[j, i] = 1;
                    }
                    else
                    {
                        matrizDeAdjacencia[i, j] = 0;
                        matrizDeAdjacencia[j, i] = 0;
                    }
                }
            }
            return matrizDeAdjacencia;
        }

        /// <summary>
        /// Returns the largest pairwise hop count together with the dictionary it came from.
        /// Unreachable pairs carry int.MaxValue (2147483647) from Dijkstra, so a disconnected set
        /// reports that number as its diameter. With an empty list the dictionary is empty and Max
        /// throws InvalidOperationException.
        /// </summary>
        public (double, Dictionary<(string, string), double>) GetDiametro(List<EntidadeVisual> entidadesVisuais)
        {
            var distanciasEntreEntidades = GetDistanciasEntreEntidades(entidadesVisuais);
            double maiorDistancia = distanciasEntreEntidades.Max(dis => dis.Value);
            return (maiorDistancia, distanciasEntreEntidades);
        }

        /// <summary>
        /// O(n²) Dijkstra over the adjacency matrix, where 0 means no edge. With the 0/1 matrix
        /// above, every distance is a hop count. Vertices that are never reached keep
        /// Int32.MaxValue.
        /// </summary>
        public int[] Dijkstra(int[,] matrizDeAdjacencia, Int32 indiceReferencia, Int32 tamanho)
        {
            Int32[] dist = new Int32[tamanho]; // The output array. dist[i] will hold the shortest
                                               // distance from src to i

            // `sptSet[i]` will be true if vertex i is included in shortest
            // path tree or shortest distance from src to i is finalized
            Boolean[] sptSet = new Boolean[tamanho];

            // Initialize all distances as INFINITE and stpSet[] as false
            for (Int32 i = 0; i < tamanho; i++)
            {
                // Int32.MaxValue stands for infinity. The dist[u] != Int32.MaxValue test in the
                // relaxation keeps dist[u] + weight from overflowing when the picked vertex was
                // never reached.
                dist[i] = Int32.MaxValue;
                sptSet[i] = false;
            }

            // Distance of source vertex from itself is always 0
            dist[indiceReferencia] = 0;

            // Find shortest path for all vertices
            for (Int32 contagem = 0; contagem < tamanho - 1; contagem++)
            {
                // Pick the minimum distance vertex from the set of vertices not
                // yet processed. u is always equal to src in first iteration.
                Int32 u = DistanciaMinima(dist, sptSet, tamanho);

                // Mark the picked vertex as processed
                sptSet[u] = true;

                // Update dist value of the adjacent vertices of the picked vertex.
                for (Int32 v = 0; v < tamanho; v++)

                    // Update dist[v] only if is not in sptSet, there is an edge from
                    // u to v, and total weight of path from src to v through u is
                    // smaller than current value of dist[v]
                    if (!sptSet[v] && matrizDeAdjacencia[u, v] != 0 && dist[u] != Int32.MaxValue && dist[u] + matrizDeAdjacencia[u, v] < dist[v])
                        dist[v] = dist[u] + matrizDeAdjacencia[u, v];
            }

            return dist;
        }

        /// <summary>
        /// Returns the unprocessed vertex with the smallest distance. Because the comparison is
        /// &lt;=, ties go to the highest index. Once only unreached vertices remain, one of them
        /// (dist = MaxValue) is still returned, so Dijkstra never receives −1. −1 comes back only
        /// when every vertex is processed, which Dijkstra's n − 1 iterations never reach.
        /// </summary>
        private int DistanciaMinima(int[] dist, bool[] sptSet, int tamanho)
        {
            // Initialize min value
            int min = int.MaxValue;
            int min_index = -1;

            for (int v = 0; v < tamanho; v++)
            {
                if (sptSet[v] == false && dist[v] <= min)
                {
                    min = dist[v];
                    min_index = v;
                }
            }
            return min_index;
        }

        /// <summary>
        /// Shows a vertex/distance table in a message box, one line per index. An unreachable
        /// vertex shows 2147483647.
        /// </summary>
        public void printSolution(int[] dist, int tamanho)
        {
            var solution = "Vertex     Distance from Source\n";
            for (int i = 0; i < tamanho; i++)
            {
                solution += $"{i} \t\t {dist[i]}" + "\n";
            }
            MessageBox.Show(solution);
        }

        /// <summary>
        /// Runs Dijkstra once per source, O(n³) overall. Each pair is stored under both the (a, b)
        /// and (b, a) Guid keys, plus (a, a) = 0. Example: the chain A–B–C gives (A, C) = (C, A) =
        /// 2. Unreachable pairs get 2147483647 converted to double.
        /// </summary>
        public Dictionary<(string, string), double> GetDistanciasEntreEntidades(List<EntidadeVisual> entidadesVisuais)
        {
            var size = entidadesVisuais.Count;
            var distancias = new Dictionary<(string, string), double>();
            int[,] matrizDeAdjacencia = GerarMatrizDeAdjacencia(entidadesVisuais);
            for (int contador = 0; contador < size; contador++)
            {
                var matrizDistancias = Dijkstra(matrizDeAdjacencia, contador, size);
                // Starting at i = contador reads only pairs not yet stored, because the earlier
                // sources already wrote both orientations of theirs.
                for (int i = contador; i < size; i++)
                {
                    if (contador == i)
                    {
                        distancias[(entidadesVisuais[contador].Entidade.Guid, entidadesVisuais[i].Entidade.Guid)] = 0;
                    }
                    else
                    {
                        distancias[(entidadesVisuais[contador].Entidade.Guid, entidadesVisuais[i].Entidade.Guid)] = matrizDistancias[i];
                        distancias[(entidadesVisuais[i].Entidade.Guid, entidadesVisuais[contador].Entidade.Guid)] = matrizDistancias[i];
                    }
                }
            }
            return distancias;
        }

        /// <summary>
        /// Same distances as GetDistanciasEntreEntidades, but indexed by list position in a dense
        /// matrix, and the largest value found is also returned. Any unreachable pair makes that
        /// maximum 2147483647, since Dijkstra's MaxValue is copied unchanged.
        /// </summary>
        public (double[,], double) GetDistanciasEntreEntidadesInt(List<EntidadeVisual> entidadesVisuais)
        {
            var size = entidadesVisuais.Count;
            var distancias = new double[size, size];
            int[,] matrizDeAdjacencia = GerarMatrizDeAdjacencia(entidadesVisuais);
            double maxDistanciaDesconexo = 0;

            for (int contador = 0; contador < size; contador++)
            {
                var matrizDistancias = Dijkstra(matrizDeAdjacencia, contador, size);
                for (int i = contador; i < size; i++)
                {
                    if (contador == i)
                    {
                        distancias[contador, i] = 0;
                    }
                    else
                    {
                        int novoDistancia = matrizDistancias[i];
                        {
                            distancias[contador, i] = novoDistancia;
                            distancias[i, contador] = novoDistancia;

                            if (novoDistancia > maxDistanciaDesconexo)
                            {
                                maxDistanciaDesconexo = novoDistancia;
                            }
                        }
                    }
                }
            }
            return (distancias, maxDistanciaDesconexo);
        }
        #endregion
        /// <summary>
        /// Diameter from the depth-first distances of GetDistanciasEntreEntidadesSemRepetir over
        /// every board entity. Each key's Guids are looked up in the current entity list with
        /// First, which throws if one is missing. A disconnected board yields +Infinity. A board
        /// with fewer than two entities gives an empty dictionary, and Max then throws.
        /// </summary>
        public (double, Dictionary<(string, string), double>) GetDiametroSemRepetir()
        {
            var distanciasEntreEntidades = GetDistanciasEntreEntidadesSemRepetir();
            var entidadesVisuais = this.GetEntidadesVisuais();
            foreach (var distancia in distanciasEntreEntidades)
            {
                var entidadeA = entidadesVisuais.First(ent => ent.Entidade.Guid == distancia.Key.Item1);
                var entidadeB = entidadesVisuais.First(ent => ent.Entidade.Guid == distancia.Key.Item2);
            }
            double maiorDistancia = distanciasEntreEntidades.Max(dis => dis.Value);
            return (maiorDistancia, distanciasEntreEntidades);
        }

        /// <summary>
        /// Lists each linked unordered pair once. All ordered pairs (i, j) are tested, and a key of
        /// the two Guids concatenated in String.Compare order filters out the second orientation.
        /// With links A–B and B–C it returns (A, B) and (B, C), each in the orientation met first.
        /// Cost is n² link-list scans.
        /// </summary>
        public List<(EntidadeVisual, EntidadeVisual)> GetTodosOsParesLigados()
        {
            var pares = new Hashtable();
            var todosOsPares = new List<(EntidadeVisual, EntidadeVisual)>();
            var todasAsEntidadesVisuais = GetEntidadesVisuais();
            var size = todasAsEntidadesVisuais.Count;

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (i != j && VerificarSeEntidadesEstaoLigadas(todasAsEntidadesVisuais[i], todasAsEntidadesVisuais[j]))
                    {
                        string chave = String.Empty;
                        // Greater Guid first here, the opposite of
                        // GetLigacoesVisuaisUnicasEntreEntidades; only consistency within this
                        // method matters.
                        if (String.Compare(todasAsEntidadesVisuais[i].Entidade.Guid, todasAsEntidadesVisuais[j].Entidade.Guid) > 0)
                        {
                            chave = todasAsEntidadesVisuais[i].Entidade.Guid + todasAsEntidadesVisuais[j].Entidade.Guid;
                        }
                        else
                        {
                            chave = todasAsEntidadesVisuais[j].Entidade.Guid + todasAsEntidadesVisuais[i].Entidade.Guid;
                        }
                        if (!pares.ContainsKey(chave))
                        {
                            pares[chave] = 1;
                            todosOsPares.Add((todasAsEntidadesVisuais[i], todasAsEntidadesVisuais[j]));
                        }
                    }
                }
            }
            return todosOsPares;
        }

        /// <summary>
        /// Counts the same unordered linked pairs as GetTodosOsParesLigados, with the same key,
        /// without building the list.
        /// </summary>
        public int GetNumeroDeParesLigados()
        {
            var pares = new Hashtable();
            int numeroDeParesLigados = 0;
            var todasAsEntidadesVisuais = GetEntidadesVisuais();
            var size = todasAsEntidadesVisuais.Count;

            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    if (i != j && VerificarSeEntidadesEstaoLigadas(todasAsEntidadesVisuais[i], todasAsEntidadesVisuais[j]))
                    {
                        string chave = String.Empty;
                        if (String.Compare(todasAsEntidadesVisuais[i].Entidade.Guid, todasAsEntidadesVisuais[j].Entidade.Guid) > 0)
                        {
                            chave = todasAsEntidadesVisuais[i].Entidade.Guid + todasAsEntidadesVisuais[j].Entidade.Guid;
                        }
                        else
                        {
                            chave = todasAsEntidadesVisuais[j].Entidade.Guid + todasAsEntidadesVisuais[i].Entidade.Guid;
                        }
                        if (!pares.ContainsKey(chave))
                        {
                            pares[chave] = 1;
                            numeroDeParesLigados++;
                        }
                    }
                }
            }
            return numeroDeParesLigados;
        }

        /// <summary>
        /// True when any link of A has B at either end, matched by Guid. Only A's list is scanned,
        /// which works because the insert methods register each link on both endpoints.
        /// </summary>
        public bool VerificarSeEntidadesEstaoLigadas(EntidadeVisual EntidadeVisualA, EntidadeVisual EntidadeVisualB)
        {
            return EntidadeVisualA.LigacoesVisuais.Any(lig => lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualB.Entidade.Guid || lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualB.Entidade.Guid);
        }

        /// <summary>
        /// Computes a depth-first distance for each unordered pair (i &lt; j) of board entities.
        /// Each pair gets a fresh visited table seeded with the source, so one search cannot block
        /// another. Unreachable pairs hold +Infinity. With fewer than two entities the result is
        /// empty.
        /// </summary>
        public Dictionary<(string, string), double> GetDistanciasEntreEntidadesSemRepetir()
        {
            var todasAsEntidadesVisuais = GetEntidadesVisuais();
            Dictionary<(string, string), double> distanciasEntreEntidades = new Dictionary<(string, string), double>();

            for (int entidadeVisualA = 0; entidadeVisualA < todasAsEntidadesVisuais.Count - 1; entidadeVisualA++)
            {
                for (int entidadeVisualB = entidadeVisualA + 1; entidadeVisualB < todasAsEntidadesVisuais.Count; entidadeVisualB++)
                {
                    var entidadesAvalidas = new System.Collections.Hashtable();
                    // The source is stored with depth 1, so a branch that comes back to it at any
                    // depth of 1 or more is never expanded again.
                    entidadesAvalidas[todasAsEntidadesVisuais[entidadeVisualA]] = 1;

                    var distancia = GetDistanciaEntreDuasEntidades(todasAsEntidadesVisuais[entidadeVisualA], todasAsEntidadesVisuais[entidadeVisualB], 0, entidadesAvalidas);
                    // Stored only as (A, B), with A earlier in the entity list; a lookup of (B, A)
                    // finds nothing.
                    distanciasEntreEntidades[(todasAsEntidadesVisuais[entidadeVisualA].Entidade.Guid, todasAsEntidadesVisuais[entidadeVisualB].Entidade.Guid)] = distancia;
                }
            }
            return distanciasEntreEntidades;
        }

        /// <summary>
        /// Depth-first search. It returns distanciaAtual + 1 as soon as a neighbour is the target,
        /// and +Infinity when no branch reaches it. The visited table keeps the depth each node
        /// was reached at, and a node is expanded again only when a shorter branch reaches it.
        /// </summary>
        public double GetDistanciaEntreDuasEntidades(EntidadeVisual entidadeVisuaA, EntidadeVisual entidadeVisualB, int distanciaAtual, Hashtable entidadesAvalidas)
        {
            // Checked before any neighbour is expanded: if the target is one hop away, the search
            // ends here with depth + 1. Example: for the chain A–B–C from A to C, A is not
            // adjacent to C, B is entered at depth 1, B is adjacent to C, and 2 is returned.
            if (entidadeVisuaA.LigacoesVisuais.Any(ent => ent.EntidadeVisualA.Entidade.Guid == entidadeVisualB.Entidade.Guid || ent.EntidadeVisualB.Entidade.Guid == entidadeVisualB.Entidade.Guid))
            {
                return distanciaAtual += 1;
            }

            List<double> distancias = new List<double>();

            foreach (var ligacao in entidadeVisuaA.LigacoesVisuais)
            {
                if (ligacao.EntidadeVisualA == entidadeVisuaA)
                {
                    // A neighbour is entered when unseen, or when this branch reaches it at a
                    // smaller depth than recorded. The table is shared across branches, so a
                    // later, shorter branch can revisit nodes that a longer one marked first.
                    if (!entidadesAvalidas.ContainsKey(ligacao.EntidadeVisualB) || (int)entidadesAvalidas[ligacao.EntidadeVisualB] > distanciaAtual + 1)
                    {
                        entidadesAvalidas[ligacao.EntidadeVisualB] = distanciaAtual + 1;
                        distancias.Add(GetDistanciaEntreDuasEntidades(ligacao.EntidadeVisualB, entidadeVisualB, distanciaAtual + 1, entidadesAvalidas));
                    }
                }
                else
                {
                    if (!entidadesAvalidas.ContainsKey(ligacao.EntidadeVisualA) || (int)entidadesAvalidas[ligacao.EntidadeVisualA] > distanciaAtual + 1)
                    {
                        entidadesAvalidas[ligacao.EntidadeVisualA] = distanciaAtual + 1;
                        distancias.Add(GetDistanciaEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, distanciaAtual + 1, entidadesAvalidas));
                    }
                }
            }

            // The minimum over all branches is the answer. A node with no expandable neighbour
            // reports +Infinity.
            return distancias.Any() ? distancias.Min(dis => dis) : double.PositiveInfinity;
        }

        /// <summary>
        /// Enumerates simple paths from entidadeVisuaA to entidadeVisualB into caminhos, as lists
        /// of links. Each branch works on its own copies of the path and visited lists, so siblings
        /// never see each other's steps. A branch stops as soon as the current entity has a link to
        /// the target: it appends one matching final link, records the path, and does not explore
        /// further from that entity. With direcao "Todas" any link is accepted. "-" and "&lt;-&gt;"
        /// need that exact Direcao. "-&gt;" and "&lt;-" need the link to point from the current
        /// entity to the next, read reversed when the current entity is endpoint B.
        /// </summary>
        public void GetCaminhosEntreDuasEntidades(EntidadeVisual entidadeVisuaA, EntidadeVisual entidadeVisualB, String direcao, List<EntidadeVisual> entidadesAvalidas, List<LigacaoVisual> caminhoAtual, List<List<LigacaoVisual>> caminhos)
        {
            if (entidadeVisuaA.LigacoesVisuais.Any(ent => ent.EntidadeVisualA.Entidade.Guid == entidadeVisualB.Entidade.Guid || ent.EntidadeVisualB.Entidade.Guid == entidadeVisualB.Entidade.Guid))
            {
                // The top-level call passes null, so a direct A–B link creates the path list here.
                if (caminhoAtual is null)
                {
                    caminhoAtual = new List<LigacaoVisual>();
                }
                if (direcao != "Todas")
                {
                    Boolean inserirCaminho = false;

                    // Only the first link to the target that satisfies the direction is appended.
                    // If none does, this branch records nothing and ends.
                    foreach (var ligacao in entidadeVisuaA.LigacoesVisuais.Where(ent => ent.EntidadeVisualA.Entidade.Guid == entidadeVisualB.Entidade.Guid || ent.EntidadeVisualB.Entidade.Guid == entidadeVisualB.Entidade.Guid))
                    {
                        switch (direcao)
                        {
                            case "-":
                            case "<->":
                                if (ligacao.Ligacao.Direcao == direcao)
                                {
                                    caminhoAtual.Add(ligacao);
                                    inserirCaminho = true;
                                }
                                break;

                            case "->":
                                // Forward step for "->": either stored "->" with the current
                                // entity as A, or stored "<-" with it as B. Example: a link stored
                                // with A = Y, B = X and "<-" points from X to Y, so from X it
                                // counts as "->".
                                if (ligacao.EntidadeVisualA == entidadeVisuaA && ligacao.Ligacao.Direcao == "->")
                                {
                                    caminhoAtual.Add(ligacao);
                                    inserirCaminho = true;
                                }
                                else if (ligacao.EntidadeVisualB == entidadeVisuaA && ligacao.Ligacao.Direcao == "<-")
                                {
                                    caminhoAtual.Add(ligacao);
                                    inserirCaminho = true;
                                }
                                break;

                            case "<-":
                                if (ligacao.EntidadeVisualA == entidadeVisuaA && ligacao.Ligacao.Direcao == "<-")
                                {
                                    caminhoAtual.Add(ligacao);
                                    inserirCaminho = true;
                                }
                                else if (ligacao.EntidadeVisualB == entidadeVisuaA && ligacao.Ligacao.Direcao == "->")
                                {
                                    caminhoAtual.Add(ligacao);
                                    inserirCaminho = true;
                                }
                                break;

                            default:
                                break;
                        }
                        if (inserirCaminho)
                        {
                            break;
                        }
                    }
                    if (inserirCaminho)
                    {
                        caminhos.Add(caminhoAtual);
                    }
                }
                else
                {
                    // With "Todas", the first link to the target is taken, whatever its direction.
                    caminhoAtual.Add(entidadeVisuaA.LigacoesVisuais.First(ent => ent.EntidadeVisualA.Entidade.Guid == entidadeVisualB.Entidade.Guid || ent.EntidadeVisualB.Entidade.Guid == entidadeVisualB.Entidade.Guid));
                    caminhos.Add(caminhoAtual);
                }
            }
            else
            {
                foreach (var ligacao in entidadeVisuaA.LigacoesVisuais)
                {
                    if (caminhoAtual is null)
                    {
                        caminhoAtual = new List<LigacaoVisual>();
                    }
                    // Branch-local copies of the path and the visited list, so this neighbour's
                    // recursion cannot alter what sibling branches start from.
                    List<LigacaoVisual> novoCaminoAtual = caminhoAtual.ToList();
                    List<EntidadeVisual> novasEntidadesAvalidas = entidadesAvalidas.ToList();

                    if (ligacao.EntidadeVisualA == entidadeVisuaA)
                    {
                        // When the current entity is endpoint A, the stored direction must equal
                        // direcao literally (or direcao is "Todas").
                        if ((direcao != "Todas" && ligacao.Ligacao.Direcao == direcao) || direcao == "Todas")
                        {
                            if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualB))
                            {
                                novasEntidadesAvalidas.Add(ligacao.EntidadeVisualB);
                                novoCaminoAtual.Add(ligacao);
                                GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualB, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                            }
                        }
                    }
                    else
                    {
                        if (direcao != "Todas")
                        {
                            switch (direcao)
                            {
                                case "-":
                                case "<->":
                                    if (ligacao.Ligacao.Direcao == direcao)
                                    {
                                        if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualA))
                                        {
                                            novasEntidadesAvalidas.Add(ligacao.EntidadeVisualA);
                                            novoCaminoAtual.Add(ligacao);
                                            GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                                        }
                                    }
                                    break;

                                // Here the current entity is endpoint B, so the stored arrow is
                                // read reversed: "<-" seen from B is a forward step.
                                case "->":
                                    if (ligacao.Ligacao.Direcao == "<-")
                                    {
                                        if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualA))
                                        {
                                            novasEntidadesAvalidas.Add(ligacao.EntidadeVisualA);
                                            novoCaminoAtual.Add(ligacao);
                                            GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                                        }
                                    }
                                    break;

                                case "<-":
                                    if (ligacao.Ligacao.Direcao == "->")
                                    {
                                        if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualA))
                                        {
                                            novasEntidadesAvalidas.Add(ligacao.EntidadeVisualA);
                                            novoCaminoAtual.Add(ligacao);
                                            GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                                        }
                                    }
                                    break;

                                default:
                                    if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualA))
                                    {
                                        novasEntidadesAvalidas.Add(ligacao.EntidadeVisualA);
                                        novoCaminoAtual.Add(ligacao);
                                        GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            if (!novasEntidadesAvalidas.Contains(ligacao.EntidadeVisualA))
                            {
                                novasEntidadesAvalidas.Add(ligacao.EntidadeVisualA);
                                novoCaminoAtual.Add(ligacao);
                                GetCaminhosEntreDuasEntidades(ligacao.EntidadeVisualA, entidadeVisualB, direcao, novasEntidadesAvalidas, novoCaminoAtual, caminhos);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enumerates all paths and then keeps those with the fewest links. The enumeration can
        /// grow exponentially with the number of alternative routes. When no path exists, caminhos
        /// is empty and Min throws InvalidOperationException, so the two entities must be connected
        /// under the chosen direction.
        /// </summary>
        public List<List<LigacaoVisual>> GetCaminhosMinimosEntreDuasEntidades(EntidadeVisual entidadeVisuaA, EntidadeVisual entidadeVisualB, String direcao = "Todas")
        {
            List<EntidadeVisual> entidadesAvalidas = new List<EntidadeVisual>();
            List<List<LigacaoVisual>> caminhos = new List<List<LigacaoVisual>>();
            entidadesAvalidas.Add(entidadeVisuaA);
            GetCaminhosEntreDuasEntidades(entidadeVisuaA, entidadeVisualB, direcao, entidadesAvalidas, null, caminhos);
            int caminhoMinimo = caminhos.Select(cam => cam.Count).Min();
            return caminhos.Where(cam => cam.Count == caminhoMinimo).ToList();
        }

        #endregion Metodos de Obtenção

        #region Gerenciar o Destaque

        /// <summary>
        /// Clears Destacado on every entity and redraws each one; links are not redrawn. The
        /// document is marked edited.
        /// </summary>
        public void RetirarDestaque()
        {
            foreach (EntidadeVisual entidadeVisual in this.BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                entidadeVisual.Destacado = false;
                entidadeVisual.Desenhar();
            }
            Editado = true;
        }

        /// <summary>
        /// Sets Destacado on every entity and redraws each one; links are not redrawn. The document
        /// is marked edited.
        /// </summary>
        public void Destacar()
        {
            foreach (EntidadeVisual entidadeVisual in this.BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                entidadeVisual.Destacado = true;
                entidadeVisual.Desenhar();
            }
            Editado = true;
        }

        #endregion Gerenciar o Destaque

        #region Board

        /// <summary>
        /// Moves the content so that its top-left returns to the board origin while keeping its
        /// screen position: the matrix shifts one way and every item shifts back. It must follow
        /// BoardVisual.InvalidateMeasure after any insert, delete or move, and precede
        /// CalcularQuadradoImaginarioEInvalidaScroll, whose extent depends on the offset set here.
        /// </summary>
        public void CalcularPosicaoDoBoardVisualEReposicionaObjetos(bool ignorarSemMovimento = false)
        {
            this.BoardVisual.CalculaPontoMaisAEsquerdaEMaisADireita();

            // Matrix is a value type, so this is a copy. The change takes effect only when it is
            // assigned back to MatrixTransform.Matrix below; the same pattern applies to every
            // matrix edit in this class.
            Matrix matrix = MatrixTransform.Matrix;
            // PontoLeftTop is in board units, so it is scaled to screen pixels with M11 before the
            // matrix is translated. M11 is used for Y too, since the scale is uniform.
            double offsetX = this.BoardVisual.PontoLeftTop.X * matrix.M11;
            double offsetY = this.BoardVisual.PontoLeftTop.Y * matrix.M11;

            // With ignorarSemMovimento, content that already starts at the origin leaves the
            // matrix and positions untouched and skips redrawing every link.
            if (ignorarSemMovimento && offsetX == 0 && offsetY == 0)
            {
                return;
            }

            matrix.Translate(offsetX, offsetY);

            MatrixTransform.Matrix = matrix;

            foreach (EntidadeVisual entidadeVisual in this.BoardVisual.BoardVirtual.EntidadesVisuais.Values)
            {
                // Moving every entity by −PontoLeftTop cancels the translation on screen. Example:
                // with M11 = 2 and PontoLeftTop (−30, 10), the matrix moves by (−60, 20) pixels
                // and each entity by (30, −10) board units, and 2 × (x + 30) − 60 = 2x, so nothing
                // appears to move.
                entidadeVisual.Movimentar(-offsetX / matrix.M11, -offsetY / matrix.M11);
            }
            foreach (LigacaoVisual ligacaoVisual in this.BoardVisual.BoardVirtual.LigacoesVisuais.Values)
            {
                foreach (CantoVisual cantoVisual in ligacaoVisual.CantosVisuais)
                {
                    // Corners are shifted by half of the entity vector, which is (15, −5) in that
                    // example, and every link is then redrawn.
                    cantoVisual.PontoDeReferencia = new Point(cantoVisual.PontoDeReferencia.X + ((-offsetX / matrix.M11) / 2), cantoVisual.PontoDeReferencia.Y + ((-offsetY / matrix.M11) / 2));
                }
                ligacaoVisual.Desenhar();
            }
        }

        /// <summary>
        /// Derives the scroll extent from the pan and the scaled content size, one axis at a time,
        /// then asks the ScrollViewer to re-read it. A content origin to the left of or above the
        /// viewport adds the hidden part, and content that fits gets an extent one pixel beyond the
        /// viewport.
        /// </summary>
        public void CalcularQuadradoImaginarioEInvalidaScroll()
        {
            double quadradoImaginarioX;
            double quadradoImaginarioY;
            double boardVisualScaledW = this.BoardVisual.ActualWidth * MatrixTransform.Matrix.M11;
            double boardVisualScaledH = this.BoardVisual.ActualHeight * MatrixTransform.Matrix.M11;
            // Content starts left of the viewport and is narrower than it: the extent is the
            // viewport width plus the hidden part. Example: viewport 800, OffsetX −100 and scaled
            // width 500 give 900. If it is wider, the extent is the scaled width itself.
            if (MatrixTransform.Matrix.OffsetX < 0 && boardVisualScaledW < ViewportWidth)
            {
                //Quadrado imaginario X = ViewportWidth + OffsetX Modulo
                quadradoImaginarioX = ViewportWidth + Math.Abs(MatrixTransform.Matrix.OffsetX);
            }
            else if (MatrixTransform.Matrix.OffsetX < 0 && boardVisualScaledW > ViewportWidth)
            {
                //Quadrado imaginario X = Board visual Scaled Width
                quadradoImaginarioX = boardVisualScaledW;
            }
            else if (Math.Abs(MatrixTransform.Matrix.OffsetX) + boardVisualScaledW < ViewportWidth)
            {
                // Content fits with room to spare. Example: OffsetX 50 and scaled width 500 in an
                // 800 viewport give an extent of 801.
                quadradoImaginarioX = this.ViewportWidth + 1; //Quadrado imaginario X = Nao Scrollavel
            }
            else
            {
                // Otherwise the extent is |OffsetX| plus the scaled width. Example: OffsetX 50 and
                // width 1000 give 1050.
                quadradoImaginarioX = Math.Abs(MatrixTransform.Matrix.OffsetX) + boardVisualScaledW; //Quadrado imaginario X = this.BoardVisual Largura + OffsetX + Margem do ultimo objeto do this.BoardVisual
            }

            // The vertical extent follows the same four cases, with ViewportHeight, OffsetY and
            // the scaled height.
            if (MatrixTransform.Matrix.OffsetY < 0 && boardVisualScaledH < ViewportHeight)
            {
                //Quadrado imaginario Y = ViewportChange + OffsetY Modulo
                quadradoImaginarioY = ViewportHeight + Math.Abs(MatrixTransform.Matrix.OffsetY);
            }
            else if (MatrixTransform.Matrix.OffsetY < 0 && boardVisualScaledH > ViewportHeight)
            {
                //Quadrado imaginario Y = this.BoardVisual Altura Scaled
                quadradoImaginarioY = boardVisualScaledH;
            }
            else if (Math.Abs(MatrixTransform.Matrix.OffsetY) + boardVisualScaledH < ViewportHeight)
            {
                quadradoImaginarioY = this.ViewportHeight + 1; //Quadrado imaginario Y = Nao Scrollavel
            }
            else
            {
                quadradoImaginarioY = Math.Abs(MatrixTransform.Matrix.OffsetY) + boardVisualScaledH; //Quadrado imaginario Y = this.BoardVisual Altura + OffsetX + Margem do ultimo objeto do this.BoardVisual
            }
            _quadradoImaginario = new Size(quadradoImaginarioX, quadradoImaginarioY);

            // ScrollOwner stays null until a ScrollViewer hosts the board. InvalidateScrollInfo
            // makes it re-read the extent, viewport and offsets.
            if (ScrollOwner is not null)
            {
                ScrollOwner.InvalidateScrollInfo();
            }
        }

        #endregion Board

        #region Zoom

        /// <summary>
        /// Turns an absolute target scale into the multiplier that ScaleAtPrepend must apply to the
        /// current scale M11. The target is clamped to 0.01..8, and both middle branches reduce to
        /// zoomPretendido / M11. Examples: M11 = 0.5 and target 1 give 2; M11 = 0.5 and target 9
        /// give 8 / 0.5 = 16, which ends at scale 8; equal values give 1.
        /// </summary>
        public double CalcularPercentualZoom(double zoomPretendido)
        {
            double result;
            Matrix matrix = MatrixTransform.Matrix;
            if (zoomPretendido > 8)
            {
                result = 8 / matrix.M11;
            }
            else if (zoomPretendido < 0.01)
            {
                result = 0.01 / matrix.M11;
            }
            else if (zoomPretendido > matrix.M11)
            {
                result = ((matrix.M11) + ((zoomPretendido) - (matrix.M11))) / matrix.M11;
            }
            else if (zoomPretendido < matrix.M11)
            {
                result = ((matrix.M11) - ((matrix.M11) - (zoomPretendido))) / matrix.M11;
            }
            else
            {
                result = 1;
            }
            return result;
        }

        /// <summary>
        /// Scales by the multiplier from CalcularPercentualZoom about half of PontoRightBottom.
        /// Because the scale is prepended, that pivot is in board coordinates and keeps its screen
        /// position. The scroll extent is then refreshed, and the host's zoom slider as well unless
        /// atualizarSlider is false.
        /// </summary>
        public void AplicarZoom(double zoom, Boolean atualizarSlider = true)
        {
            Matrix matrix = MatrixTransform.Matrix;

            var valor = CalcularPercentualZoom(zoom);

            matrix.ScaleAtPrepend(valor, valor, this.BoardVisual.PontoRightBottom.X / 2, this.BoardVisual.PontoRightBottom.Y / 2);

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
            if (JanelaPai is AnaliseDeVinculos && atualizarSlider)
            {
                ((AnaliseDeVinculos)JanelaPai).AtualizarSliderZoom();
            }
        }

        /// <summary>
        /// Steps the scale up by 0.1 and rounds it to one decimal before applying, so 1.23 becomes
        /// 1.3. The matrix here is only a local copy used to compute the target; AplicarZoom makes
        /// the actual change.
        /// </summary>
        public void ZoomMais()
        {
            Matrix matrix = MatrixTransform.Matrix;
            matrix.M11 = Math.Round(Math.Round(matrix.M11 + .1, 1), 1, MidpointRounding.ToNegativeInfinity);
            AplicarZoom(matrix.M11);
        }

        /// <summary>
        /// Steps the scale down by 0.1 and rounds it to one decimal, so 1.27 becomes 1.2.
        /// AplicarZoom's clamp keeps the result at 0.01 or above.
        /// </summary>
        public void ZoomMenos()
        {
            Matrix matrix = MatrixTransform.Matrix;
            matrix.M11 = Math.Round(Math.Round(matrix.M11 - .1, 1), 1, MidpointRounding.ToPositiveInfinity);

            AplicarZoom(matrix.M11);
        }

        /// <summary>
        /// Sets the scale to exactly 1 and then places the content as ZoomFit does. When the
        /// viewport is 0 (before layout), the content's own size stands in for it so the divisions
        /// stay finite.
        /// </summary>
        public void ZoomCemPorcento()
        {
            Matrix matrix = MatrixTransform.Matrix;
            double viewportWidth = ViewportWidth;
            if (viewportWidth == 0)
            {
                viewportWidth = this.BoardVisual.PontoRightBottom.X;
            }
            double viewportHeight = ViewportHeight;
            if (viewportHeight == 0)
            {
                viewportHeight = this.BoardVisual.PontoRightBottom.Y;
            }
            double zoomOffSetX = viewportWidth / (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            double zoomOffSetY = viewportHeight / (this.BoardVisual.PontoRightBottom.Y * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            zoom *= matrix.M11;

            double zoom1 = 1;
            AplicarZoom(zoom1);
            matrix = MatrixTransform.Matrix;

            var width = viewportWidth - (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            var height = viewportHeight - (this.BoardVisual.PontoRightBottom.Y * matrix.M11);

            if (width < height)
            {
                // The offsets are reset so the content starts at the viewport origin. It is then
                // shifted by half the spare room along the axis with more room, and stays at 0 on
                // the other.
                matrix.Translate(-matrix.OffsetX, -matrix.OffsetY + (height / 2));
            }
            else
            {
                matrix.Translate(-matrix.OffsetX + (width / 2), -matrix.OffsetY);
            }

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Zooms so the object's label box fills the viewport on its tighter axis, clamped to
        /// 0.01..8, and then sets the offsets so that box is centred. It reads the label's
        /// PosicaoTopLeft and text size, not the object's own bounds.
        /// </summary>
        public void ZoomObjeto(ILimites objeto)
        {
            Matrix matrix = MatrixTransform.Matrix;
            double zoomOffSetX = ViewportWidth / ((objeto.EtiquetaVisual.TextoFormatado.Width) * matrix.M11);
            double zoomOffSetY = ViewportHeight / ((objeto.EtiquetaVisual.TextoFormatado.Height) * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            zoom *= matrix.M11;
            zoom = Math.Max(Math.Min(8, zoom), 0.01);
            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            // The offset that puts the label's scaled top-left at half the spare viewport room;
            // the translate below replaces the current offset with the negation of this value.
            double width = ((objeto.EtiquetaVisual.PosicaoTopLeft.X) * matrix.M11) - ((ViewportWidth - ((objeto.EtiquetaVisual.TextoFormatado.Width) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida
            double height = ((objeto.EtiquetaVisual.PosicaoTopLeft.Y) * matrix.M11) - ((ViewportHeight - ((objeto.EtiquetaVisual.TextoFormatado.Height) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida

            // Translating by −Offset − width sets the new offset to exactly −width, whatever the
            // previous pan was.
            matrix.Translate(-matrix.OffsetX - width, -matrix.OffsetY - height);

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Like ZoomArea on the selection's bounding box, but it never zooms in beyond 1.2, and it
        /// returns when nothing is selected. A selection of unlabelled links gives a zero-size box;
        /// the division then yields infinity and the clamp turns it into 1.2.
        /// </summary>
        public void ZoomNosSelecionados()
        {
            if (!this.GetEntidadesVisuaisSelecionadas().Any() && !GetLigacoesVisuaisSelecionadas().Any())
            {
                return;
            }
            Rect rectangulo = GetRectSelecionados();
            Matrix matrix = MatrixTransform.Matrix;
            double zoomOffSetX = ViewportWidth / ((rectangulo.Width) * matrix.M11);
            double zoomOffSetY = ViewportHeight / ((rectangulo.Height) * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            zoom *= matrix.M11;
            zoom = Math.Max(Math.Min(1.2, zoom), 0.01);
            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            // Example: M11 = 1, a viewport 800 wide, box Left 300 and Width 200 give width = 300 −
            // (800 − 200) / 2 = 0. OffsetX becomes 0 and the box spans pixels 300..500, centred.
            double width = ((rectangulo.Left) * matrix.M11) - ((ViewportWidth - ((rectangulo.Width) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida
            double height = ((rectangulo.Top) * matrix.M11) - ((ViewportHeight - ((rectangulo.Height) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida

            matrix.Translate(-matrix.OffsetX - width, -matrix.OffsetY - height);

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Same as ZoomNosSelecionados for caller-supplied entities and links, with the same 1.2
        /// cap and the same early return when both lists are empty.
        /// </summary>
        public void ZoomNosIndicados(List<EntidadeVisual> entidadesVisuais, List<LigacaoVisual> ligacoesVisuais)
        {
            if (!entidadesVisuais.Any() && !ligacoesVisuais.Any())
            {
                return;
            }
            Rect rectangulo = GetRectListados(entidadesVisuais, ligacoesVisuais);
            Matrix matrix = MatrixTransform.Matrix;
            double zoomOffSetX = ViewportWidth / ((rectangulo.Width) * matrix.M11);
            double zoomOffSetY = ViewportHeight / ((rectangulo.Height) * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            zoom *= matrix.M11;
            zoom = Math.Max(Math.Min(1.2, zoom), 0.01);
            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            double width = ((rectangulo.Left) * matrix.M11) - ((ViewportWidth - ((rectangulo.Width) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida
            double height = ((rectangulo.Top) * matrix.M11) - ((ViewportHeight - ((rectangulo.Height) * matrix.M11)) / 2); // Deslocamento necessario para as coordenadas de saida

            matrix.Translate(-matrix.OffsetX - width, -matrix.OffsetY - height);

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Receives a rectangle in board coordinates, as OnMouseLeftButtonUp converts the rubber
        /// band first. It zooms so the rectangle fits, clamped to 0.01..8, and centres it. A zero
        /// width or height makes that ratio infinite, so the other axis decides the scale.
        /// </summary>
        public void ZoomArea(Rect rectAreaZoom)
        {
            Matrix matrix = MatrixTransform.Matrix;

            double zoomOffSetX = ViewportWidth / (rectAreaZoom.Width * matrix.M11);
            double zoomOffSetY = ViewportHeight / (rectAreaZoom.Height * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            zoom *= matrix.M11;
            zoom = Math.Max(Math.Min(8, zoom), 0.01);
            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;
            double width = rectAreaZoom.Left * matrix.M11 - (ViewportWidth - rectAreaZoom.Width * matrix.M11) / 2; // Deslocamento necessario para as coordenadas de saida
            double height = rectAreaZoom.Top * matrix.M11 - (ViewportHeight - rectAreaZoom.Height * matrix.M11) / 2; // Deslocamento necessario para as coordenadas de saida

            matrix.Translate(-matrix.OffsetX - width, -matrix.OffsetY - height);

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Fits the whole content, from (0, 0) to PontoRightBottom, into the viewport. The target
        /// scale is the smaller of the two ratios, clamped to 0.01..8. Example: viewport 800 × 600
        /// and content 1600 × 600 give ratios 0.5 and 1, so the scale is 0.5. The spare room is
        /// then 0 horizontally and 300 vertically, so OffsetX becomes 0 and OffsetY 150.
        /// </summary>
        public void ZoomFit()
        {
            Matrix matrix = MatrixTransform.Matrix;
            double viewportWidth = ViewportWidth;
            if (viewportWidth == 0)
            {
                viewportWidth = this.BoardVisual.PontoRightBottom.X;
            }
            double viewportHeight = ViewportHeight;
            if (viewportHeight == 0)
            {
                viewportHeight = this.BoardVisual.PontoRightBottom.Y;
            }
            double zoomOffSetX = viewportWidth / (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            double zoomOffSetY = viewportHeight / (this.BoardVisual.PontoRightBottom.Y * matrix.M11);
            double zoom = Math.Min(zoomOffSetX, zoomOffSetY);
            // Multiplying the ratio by M11 turns it back into an absolute scale, because
            // PontoRightBottom was multiplied by M11 in the divisor.
            zoom *= matrix.M11;
            zoom = Math.Max(Math.Min(8, zoom), 0.01);

            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            var width = viewportWidth - (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            var height = viewportHeight - (this.BoardVisual.PontoRightBottom.Y * matrix.M11);

            if (width < height)
            {
                matrix.Translate(-matrix.OffsetX, -matrix.OffsetY + (height / 2));
            }
            else
            {
                matrix.Translate(-matrix.OffsetX + (width / 2), -matrix.OffsetY);
            }

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Fits only the content width to the viewport, clamped to 0.01..8, and then places it as
        /// ZoomFit does; the height may overflow and need scrolling.
        /// </summary>
        public void ZoomPelaLargura()
        {
            Matrix matrix = MatrixTransform.Matrix;
            double viewportWidth = ViewportWidth;
            if (viewportWidth == 0)
            {
                viewportWidth = this.BoardVisual.PontoRightBottom.X;
            }
            double viewportHeight = ViewportHeight;
            if (viewportHeight == 0)
            {
                viewportHeight = this.BoardVisual.PontoRightBottom.Y;
            }
            double zoomOffSetX = viewportWidth / (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            double zoom = zoomOffSetX * matrix.M11;
            zoom = Math.Max(Math.Min(8, zoom), 0.01);

            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            var width = viewportWidth - (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            var height = viewportHeight - (this.BoardVisual.PontoRightBottom.Y * matrix.M11);

            if (width < height)
            {
                matrix.Translate(-matrix.OffsetX, -matrix.OffsetY + (height / 2));
            }
            else
            {
                matrix.Translate(-matrix.OffsetX + (width / 2), -matrix.OffsetY);
            }

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        /// <summary>
        /// Fits only the content height to the viewport, clamped to 0.01..8, and then places it as
        /// ZoomFit does; the width may overflow.
        /// </summary>
        public void ZoomPelaAltura()
        {
            Matrix matrix = MatrixTransform.Matrix;
            double viewportWidth = ViewportWidth;
            if (viewportWidth == 0)
            {
                viewportWidth = this.BoardVisual.PontoRightBottom.X;
            }
            double viewportHeight = ViewportHeight;
            if (viewportHeight == 0)
            {
                viewportHeight = this.BoardVisual.PontoRightBottom.Y;
            }
            double zoomOffSetY = viewportHeight / (this.BoardVisual.PontoRightBottom.Y * matrix.M11);
            double zoom = zoomOffSetY * matrix.M11;
            zoom = Math.Max(Math.Min(8, zoom), 0.01);

            AplicarZoom(zoom);
            matrix = MatrixTransform.Matrix;

            var width = viewportWidth - (this.BoardVisual.PontoRightBottom.X * matrix.M11);
            var height = viewportHeight - (this.BoardVisual.PontoRightBottom.Y * matrix.M11);

            if (width < height)
            {
                matrix.Translate(-matrix.OffsetX, -matrix.OffsetY + (height / 2));
            }
            else
            {
                matrix.Translate(-matrix.OffsetX + (width / 2), -matrix.OffsetY);
            }

            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        #endregion Zoom

        #endregion Métodos Públicos

        #region Eventos

        #region Eventos Personalizados

        public delegate void ZoomChangeEventHandler(object sender, EventArgs e);

        public event ZoomChangeEventHandler ZoomChange;

        protected virtual void OnZoomChange(EventArgs e)
        {
            if (ZoomChange is not null)
            {
                ZoomChange(this, e);
            }
        }

        public delegate void EntidadeVisualMouseDoubleClickEventHandler(object sender, EntidadeVisualEventArgs e);

        public event EntidadeVisualMouseDoubleClickEventHandler EntidadeVisualMouseDoubleClick;

        /// <summary>
        /// Raises the double-click event and returns Prosseguir as the handlers leave it; the click
        /// handler stops early when the result is false.
        /// </summary>
        protected virtual bool OnEntidadeVisualMouseDoubleClick(EntidadeVisualEventArgs e)
        {
            if (EntidadeVisualMouseDoubleClick is not null)
            {
                EntidadeVisualMouseDoubleClick(this, e);
            }
            return e.Prosseguir;
        }

        public delegate void EntidadeVisualMouseRightButtonDownEventHandler(object sender, EntidadeVisualEventArgs e);

        public event EntidadeVisualMouseRightButtonDownEventHandler EntidadeVisualMouseRightButtonDown;

        protected virtual void OnEntidadeVisualMouseRightButtonDown(EntidadeVisualEventArgs e)
        {
            if (EntidadeVisualMouseRightButtonDown is not null)
            {
                EntidadeVisualMouseRightButtonDown(this, e);
            }
        }

        /// <summary>
        /// EntidadeVisualDrop reuses the double-click delegate type, and its handlers decide
        /// through Prosseguir whether a dropped entity is inserted.
        /// </summary>
        public event EntidadeVisualMouseDoubleClickEventHandler EntidadeVisualDrop;

        protected virtual bool OnDropEntidadeVisual(EntidadeVisualEventArgs e)
        {
            if (EntidadeVisualDrop is not null)
            {
                EntidadeVisualDrop(this, e);
            }
            return e.Prosseguir;
        }

        public delegate void EntidadeVisualToolTipOpeningEventHandler(object sender, EntidadeVisualEventArgs e);

        public event EntidadeVisualToolTipOpeningEventHandler EntidadeVisualToolTipOpening;

        protected virtual void OnEntidadeVisualToolTipOpening(EntidadeVisualEventArgs e)
        {
            if (EntidadeVisualToolTipOpening is not null)
            {
                EntidadeVisualToolTipOpening(this, e);
            }
        }

        public delegate void EntidadeVisualToolTipClosingEventHandler(object sender, EntidadeVisualEventArgs e);

        public event EntidadeVisualToolTipClosingEventHandler EntidadeVisualToolTipClosing;

        protected virtual void OnEntidadeVisualToolTipClosing(EntidadeVisualEventArgs e)
        {
            if (EntidadeVisualToolTipClosing is not null)
            {
                EntidadeVisualToolTipClosing(this, e);
            }
        }

        public delegate void LigacaoVisualMouseDoubleClickEventHandler(object sender, LigacaoVisualEventArgs e);

        /// <summary>
        /// LigacaoVisualDrop is raised when a drag between two entities produces a new link, and
        /// its handlers decide through Prosseguir whether the link is inserted.
        /// </summary>
        public event LigacaoVisualMouseDoubleClickEventHandler LigacaoVisualDrop;

        protected virtual bool OnDropLigacaoVisual(LigacaoVisualEventArgs e)
        {
            if (LigacaoVisualDrop is not null)
            {
                LigacaoVisualDrop(this, e);
            }
            return e.Prosseguir;
        }

        public delegate void LigacaoVisualMouseRightButtonDownEventHandler(object sender, LigacaoVisualEventArgs e);

        public event LigacaoVisualMouseRightButtonDownEventHandler LigacaoVisualMouseRightButtonDown;

        protected virtual void OnLigacaoVisualMouseRightButtonDown(LigacaoVisualEventArgs e)
        {
            if (LigacaoVisualMouseRightButtonDown is not null)
            {
                LigacaoVisualMouseRightButtonDown(this, e);
            }
        }

        public event LigacaoVisualMouseDoubleClickEventHandler LigacaoVisualMouseDoubleClick;

        protected virtual bool OnLigacaoVisualMouseDoubleClick(LigacaoVisualEventArgs e)
        {
            if (LigacaoVisualMouseDoubleClick is not null)
            {
                LigacaoVisualMouseDoubleClick(this, e);
            }
            return e.Prosseguir;
        }

        public delegate void CantoVisualMouseRightButtonDownEventHandler(object sender, CantoVisualEventArgs e);

        public event CantoVisualMouseRightButtonDownEventHandler CantoVisualMouseRightButtonDown;

        protected virtual void OnCantoVisualMouseRightButtonDown(CantoVisualEventArgs e)
        {
            if (CantoVisualMouseRightButtonDown is not null)
            {
                CantoVisualMouseRightButtonDown(this, e);
            }
        }

        #endregion Eventos Personalizados

        #region Eventos do ScrollInfo

        /// <summary>
        /// Converts the ScrollViewer's absolute offset into a relative move. offset + OffsetX
        /// equals offset − HorizontalOffset, and it is capped at ExtentWidth − ViewportWidth.
        /// Example: at HorizontalOffset 100 (OffsetX −100), a request for 150 gives 50, and Scroll
        /// then sets OffsetX to −150.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            double xOffset = Math.Min((offset + MatrixTransform.Matrix.OffsetX), (this.ExtentWidth - this.ViewportWidth));
            Scroll(xOffset, 0);
        }

        /// <summary>
        /// Vertical counterpart of SetHorizontalOffset, capped at ExtentHeight − ViewportHeight.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            double yOffset = Math.Min((offset + MatrixTransform.Matrix.OffsetY), (this.ExtentHeight - this.ViewportHeight));
            Scroll(0, yOffset);
        }

        /// <summary>
        /// Positive values move the view right or down, that is the content left or up, because the
        /// matrix is translated by the negated amounts in screen pixels. The extent is recomputed
        /// after every step.
        /// </summary>
        private void Scroll(double xOffset, double yOffset)
        {
            Matrix matrix = MatrixTransform.Matrix;
            matrix.Translate(-xOffset, -yOffset);
            MatrixTransform.Matrix = matrix;
            CalcularQuadradoImaginarioEInvalidaScroll();
        }

        public ScrollViewer ScrollOwner { get; set; }

        /// <summary>
        /// The scroll position is the negated pan, so content panned 100 pixels left (OffsetX −100)
        /// reads as offset 100.
        /// </summary>
        public double HorizontalOffset
        {
            get { return -MatrixTransform.Matrix.OffsetX; }
        }

        public double VerticalOffset
        {
            get { return -MatrixTransform.Matrix.OffsetY; }
        }

        public double ExtentHeight
        {
            // Extent is the cached _quadradoImaginario and is valid as of the last
            // CalcularQuadradoImaginarioEInvalidaScroll call.
            get { return _quadradoImaginario.Height; }
        }

        public double ExtentWidth
        {
            get { return _quadradoImaginario.Width; }
        }

        /// <summary>
        /// The viewport equals this Canvas's rendered size. It is 0 before the first layout, which
        /// the zoom methods check for.
        /// </summary>
        public double ViewportHeight
        {
            get { return base.ActualHeight; }
        }

        public double ViewportWidth
        {
            get
            {
                Brush background = base.Background;
                return base.ActualWidth;
            }
        }

        /// <summary>
        /// A line step is 10 pixels and a page step is the full viewport height or width.
        /// </summary>
        public void LineUp()
        {
            Scroll(0, -10);
        }

        public void LineDown()
        {
            Scroll(0, 10);
        }

        public void PageUp()
        {
            Scroll(0, -ViewportHeight);
        }

        public void PageDown()
        {
            Scroll(0, ViewportHeight);
        }

        /// <summary>
        /// Scrolls 10 pixels only when neither Ctrl nor Shift is held; those combinations belong to
        /// OnMouseWheel's zoom and horizontal branches.
        /// </summary>
        public void MouseWheelUp()
        {
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
            {
                Scroll(0, -10);
            }
        }

        public void MouseWheelDown()
        {
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift))
            {
                Scroll(0, 10);
            }
        }

        public void LineLeft()
        {
            Scroll(-10, 0);
        }

        public void LineRight()
        {
            Scroll(10, 0);
        }

        /// <summary>
        /// Horizontal wheel scrolling needs Shift held, matching OnMouseWheel's Shift branch.
        /// </summary>
        public void MouseWheelLeft()
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                Scroll(-10, 0);
            }
        }

        public void MouseWheelRight()
        {
            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                Scroll(10, 0);
            }
        }

        public void PageLeft()
        {
            Scroll(-ViewportWidth, 0);
        }

        public void PageRight()
        {
            Scroll(ViewportWidth, 0);
        }

        /// <summary>
        /// Returns the rectangle unchanged, so asking the ScrollViewer to bring a child into view
        /// does not move the board.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        public bool CanHorizontallyScroll { get; set; }

        public bool CanVerticallyScroll { get; set; }

        #endregion Eventos do ScrollInfo

        #region Overrides

        /// <summary>
        /// Handles a palette image dropped on the canvas. On an existing entity it swaps that
        /// entity's icon. Elsewhere it builds a new entity at the drop point, lets the
        /// EntidadeVisualDrop handlers approve it, and then inserts it, records it for undo,
        /// refreshes layout and scroll, and makes it the only selection.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            try
            {
                base.OnDrop(e);
                // Only drags carrying the ImagemEntidade format are handled; other formats fall
                // through with no effect.
                if (e.Data.GetFormats().Contains("_solrezo.Caseboard.UI.Analise.ImagemEntidade"))
                {
                    ImagemEntidade imagemEntidade = e.Data.GetData(typeof(ImagemEntidade)) as ImagemEntidade;

                    // GetData plus the as cast gives null when the payload is not an
                    // ImagemEntidade; an error message is shown and nothing is inserted.
                    if (imagemEntidade is null)
                    {
                        CbMessageBox.Show(Lang.Message("1561"), MessageBoxImagem.Erro);
                        return;
                    }

                    // Pointer position relative to this Canvas, that is in screen pixels before
                    // the matrix is applied.
                    Point posicaoTelaMouse = e.GetPosition(this);

                    Point novaPosicaoEntidadeVisual = new Point(0, 0);

                    object item = GetItemVisual(posicaoTelaMouse);

                    // Dropping onto an existing entity only swaps its icon and reinitialises and
                    // redraws it; no new entity is made and no undo entry is recorded.
                    if (item is EntidadeVisual)
                    {
                        ((EntidadeVisual)item).Entidade.Icone = imagemEntidade.NomeIcone;
                        ((EntidadeVisual)item).IniciarVisual();
                        ((EntidadeVisual)item).Desenhar();
                        return;
                    }

                    // On an empty board the pan moves to the drop point and the entity is placed
                    // at board (0, 0), which puts it under the pointer. Otherwise the screen point
                    // is converted to board coordinates and moved 16 units up and left. Example:
                    // OffsetX 100, M11 2 and drop x 300 give board x (300 − 100) / 2 − 16 = 84.
                    if (this.BoardVisual.BoardVirtual.Count() == 0)
                    {
                        Matrix matrix = this.MatrixTransform.Matrix;
                        matrix.Translate(posicaoTelaMouse.X, posicaoTelaMouse.Y);
                        this.MatrixTransform.Matrix = matrix;
                    }
                    else
                    {
                        novaPosicaoEntidadeVisual.X = (posicaoTelaMouse.X - this.MatrixTransform.Matrix.OffsetX) / this.MatrixTransform.Matrix.M11;
                        novaPosicaoEntidadeVisual.Y = (posicaoTelaMouse.Y - this.MatrixTransform.Matrix.OffsetY) / this.MatrixTransform.Matrix.M11;
                        novaPosicaoEntidadeVisual.X -= 16;
                        novaPosicaoEntidadeVisual.Y -= 16;
                    }

                    // The new entity is built from the dragged image's model and icon and stamped
                    // with the current user's id, or null when nobody is logged in. It is not on
                    // the board yet.
                    EntidadeVisual entidadeVisual = new EntidadeVisual(new Entidade(imagemEntidade.EntidadeModelo, App.UsuarioLogado?.UsuarioID, imagemEntidade.NomeIcone), novaPosicaoEntidadeVisual, TipoEntidade.Icone, true);

                    EntidadeVisualEventArgs entidadeEventArg = new EntidadeVisualEventArgs(entidadeVisual);

                    AbreJanelaInserirEntidade(entidadeEventArg);

                    if (!entidadeEventArg.Prosseguir)
                    {
                        return;
                    }

                    // Insertion, the undo entry, the layout refresh and the selection happen only
                    // after the handlers allowed the drop. Undo records just this entity.
                    this.InserirEntidadeVisual(entidadeVisual);

                    this.DesfazerRefazer.AddAcaoInserir(new List<EntidadeVisual>() { entidadeVisual });

                    this.BoardVisual.InvalidateMeasure();
                    this.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
                    this.CalcularQuadradoImaginarioEInvalidaScroll();
                    // The selection is replaced by the new entity, and the host is told that the
                    // item collection changed.
                    RetirarSelecaoTodos();
                    AdicionarASelecao(entidadeVisual);
                    if (this.JanelaPai is AnaliseDeVinculos)
                    {
                        ((AnaliseDeVinculos)this.JanelaPai).ColecaoDeItensAlterada();
                    }
                }
            }
            catch (Exception erro)
            {
                // Any exception in the drop path is shown in a message box instead of propagating
                // to WPF.
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// With the mouse captured, it continues the drag started in OnMouseLeftButtonDown
        /// according to the drag flags. Without capture in Arrow mode it performs hover detection:
        /// it manages the link adorner and the cross cursor, and records PontoAtualMouse and
        /// ItemPosicionadoMouse for the tooltip timer. Every move closes an open tooltip.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                KeyStates shiftKeyState;
                KeyStates keyAKeyState;
                KeyStates keySKeyState;
                String keyshiftKeyStateAsString;
                String keyAKeyStateAsString;
                String keySKeyStateAsString;
                if (this.IsMouseCaptured)
                {
                    if (_mouseHandlingMode == MouseHandlingMode.Arrow)
                    {
                        if (_estouMovendoEntidadesVisuaisSelecionadas)
                        {
                            shiftKeyState = Keyboard.GetKeyStates(Key.LeftShift);
                            keyAKeyState = Keyboard.GetKeyStates(Key.A);
                            keySKeyState = Keyboard.GetKeyStates(Key.S);

                            keyshiftKeyStateAsString = shiftKeyState.ToString();
                            keyAKeyStateAsString = keyAKeyState.ToString();
                            keySKeyStateAsString = keySKeyState.ToString();
                            // Holding Left Shift pauses entity moves. Key states are compared as
                            // strings, so only the "Down" and "Down, Toggled" forms count as
                            // pressed. Because _pontoInicialMovimentacao is not updated meanwhile,
                            // releasing Shift applies the whole distance moved while it was held.
                            if (keyshiftKeyStateAsString != "Down, Toggled" && keyshiftKeyStateAsString != "Down")
                            {
                                // Any hover adorner is cleared when the drag starts moving, so no
                                // link handles stay drawn on the entity being moved.
                                if (BoardVisual.BoardVirtual.EntidadeComMouseOver is not null)
                                {
                                    BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao = null;
                                    BoardVisual.BoardVirtual.EntidadeComMouseOver.Desenhar();
                                    BoardVisual.BoardVirtual.EntidadeComMouseOver = null;
                                }
                                Point pontoClique = e.GetPosition(this);
                                // The screen delta divided by the scale gives board units: a
                                // 10-pixel move at M11 = 2 moves the entities 5 units.
                                Point vectorMovimentacaoDesejada = new Point((pontoClique.X - _pontoInicialMovimentacao.X) / this.MatrixTransform.Matrix.M11, (pontoClique.Y - _pontoInicialMovimentacao.Y) / this.MatrixTransform.Matrix.M11);

                                foreach (EntidadeVisual entidadeVisualSelecionada in BoardVisual.BoardVirtual.EntidadesVisuaisSelecionadas)
                                {
                                    // Holding A moves along X only and S along Y only; A wins when
                                    // both are held.
                                    if (keyAKeyStateAsString == "Down, Toggled" || keyAKeyStateAsString == "Down")
                                    {
                                        entidadeVisualSelecionada.Movimentar(vectorMovimentacaoDesejada.X, 0);
                                    }
                                    else if (keySKeyStateAsString == "Down, Toggled" || keySKeyStateAsString == "Down")
                                    {
                                        entidadeVisualSelecionada.Movimentar(0, vectorMovimentacaoDesejada.Y);
                                    }
                                    else
                                    {
                                        entidadeVisualSelecionada.Movimentar(vectorMovimentacaoDesejada.X, vectorMovimentacaoDesejada.Y);
                                    }
                                    // Every link of a moved entity is redrawn, including links
                                    // whose other end is not moving.
                                    foreach (LigacaoVisual ligacaoVisual in entidadeVisualSelecionada.LigacoesVisuais)
                                    {
                                        ligacaoVisual.Desenhar();
                                    }
                                }

                                // After the move, every LinhaDeTema entity is redrawn across the
                                // current leftmost-to-rightmost board X, so theme lines keep
                                // spanning the content.
                                double boardMenorX = BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
                                double boardMenorMaiorX = BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();

                                foreach (EntidadeVisual entidadeVisual in GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema))
                                {
                                    entidadeVisual.Desenhar(boardMenorX, boardMenorMaiorX);
                                }

                                _pontoInicialMovimentacao = pontoClique;
                                e.Handled = true;
                            }
                        }
                        else if (_estouMovendoLigacoesVisuaisSelecionadas)
                        {
                            KeyStates shiftKeyState2 = Keyboard.GetKeyStates(Key.LeftCtrl);
                            String keyshiftKeyStateAsString2 = shiftKeyState2.ToString();

                            // With Left Ctrl held, the label of the link currently under the
                            // pointer is moved instead of the selected links.
                            if (keyshiftKeyStateAsString2 == "Down, Toggled" || keyshiftKeyStateAsString2 == "Down")
                            {
                                Point pontoClique = e.GetPosition(this);
                                Point vectorMovimentacaoDesejada = new Point((pontoClique.X - _pontoInicialMovimentacao.X) / this.MatrixTransform.Matrix.M11, (pontoClique.Y - _pontoInicialMovimentacao.Y) / this.MatrixTransform.Matrix.M11);

                                // Tratar Ligacao ou cantos Visuais
                                object item = GetItemVisual(pontoClique);
                                // Only a link exactly under the pointer gets its label moved; no
                                // nearby-point probe is done here.
                                if (item is LigacaoVisual)
                                {
                                    ((LigacaoVisual)item).MovimentarEtiqueta(vectorMovimentacaoDesejada);
                                }
                                _pontoInicialMovimentacao = pontoClique;
                            }
                            else
                            {
                                Point pontoClique = e.GetPosition(this);
                                Point vectorMovimentacaoDesejada = new Point((pontoClique.X - _pontoInicialMovimentacao.X) / this.MatrixTransform.Matrix.M11, (pontoClique.Y - _pontoInicialMovimentacao.Y) / this.MatrixTransform.Matrix.M11);

                                // Without Ctrl, the selected links are moved using only the X
                                // component of the delta.
                                foreach (LigacaoVisual ligacaoVisualSelecionada in BoardVisual.BoardVirtual.LigacoesVisuaisSelecionadas)
                                {
                                    ligacaoVisualSelecionada.MovimentarHorizontalmente(vectorMovimentacaoDesejada.X);
                                }

                                double boardMenorX = BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
                                double boardMenorMaiorX = BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();

                                foreach (EntidadeVisual entidadeVisual in GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema))
                                {
                                    entidadeVisual.Desenhar(boardMenorX, boardMenorMaiorX);
                                }

                                _pontoInicialMovimentacao = pontoClique;
                                e.Handled = true;
                            }
                        }

                        // Corner moves are tested outside the entity and link else-chain, so they
                        // run whenever their flag is set.
                        if (_estouMovendoCantosVisuaisSelecionados)
                        {
                            Point ponto = e.GetPosition(this);
                            Point vectorMovimentacaoDesejada = new Point((ponto.X - _pontoInicialMovimentacao.X) / this.MatrixTransform.Matrix.M11, (ponto.Y - _pontoInicialMovimentacao.Y) / this.MatrixTransform.Matrix.M11);

                            foreach (CantoVisual cantoVisualSelecionado in this.BoardVisual.BoardVirtual.CantosVisuaisSelecionados)
                            {
                                // Corners move by the same board-unit delta, and the owning link
                                // is redrawn once per corner, so a link with several selected
                                // corners is redrawn several times.
                                cantoVisualSelecionado.PontoDeReferencia = new Point(cantoVisualSelecionado.PontoDeReferencia.X + vectorMovimentacaoDesejada.X, cantoVisualSelecionado.PontoDeReferencia.Y + vectorMovimentacaoDesejada.Y);
                                cantoVisualSelecionado.LigacaoVisual.Desenhar();
                            }
                            double boardMenorX = this.BoardVisual.BoardVirtual.GetCoordenadaXMaisAEsquerda();
                            double boardMenorMaiorX = this.BoardVisual.BoardVirtual.GetCoordenadaXMaisADireita();

                            foreach (EntidadeVisual entidadeVisual in GetEntidadesVisuais().Where(ent => ent.TipoDeEntidade == TipoEntidade.LinhaDeTema))
                            {
                                entidadeVisual.Desenhar(boardMenorX, boardMenorMaiorX);
                            }

                            _pontoInicialMovimentacao = ponto;
                            e.Handled = true;
                        }

                        // A cross cursor left from hovering an adorner is reset once any drag
                        // other than link creation is running.
                        if (!_estouCriandoUmaLigacao && this.Cursor == Cursors.Cross)
                        {
                            this.Cursor = Cursors.Arrow;
                        }

                        if (_estouCriandoUmaLigacao)
                        {
                            // The line is drawn in screen coordinates, from the fixed press point
                            // to the current pointer.
                            this._linhaQueIniciaCriacaoDeUmaLigacao.Desenhar(_pontoMouseLeftButtonDown, e.GetPosition(this));
                        }

                        if (_estouFazendoSelecaoEmArea)
                        {
                            // The rubber band is also drawn in screen coordinates, from the press
                            // point to the pointer; OnMouseLeftButtonUp converts it.
                            _rectParaSelecaoEmArea.Desenhar(_pontoMouseLeftButtonDown, e.GetPosition(this));
                        }
                    }
                    else if (_mouseHandlingMode == MouseHandlingMode.Panning)
                    {
                        // Panning translates by the raw screen delta, because the translation is
                        // applied after the scale; no division by M11 is needed.
                        Point mousePosition = e.GetPosition(this);
                        Vector delta = mousePosition - _pontoInicialMovimentacao;
                        _pontoInicialMovimentacao = mousePosition;

                        Matrix matrix = MatrixTransform.Matrix;
                        matrix.Translate(delta.X, delta.Y);
                        MatrixTransform.Matrix = matrix;
                        CalcularQuadradoImaginarioEInvalidaScroll();
                    }
                }
                else
                {
                    if (_mouseHandlingMode == MouseHandlingMode.Arrow)
                    {
                        PontoAtualMouse = e.GetPosition(this);
                        ItemPosicionadoMouse = GetItemVisual(PontoAtualMouse);

                        // When the hit lands on empty canvas, points up to 4 pixels away on each
                        // axis (81 points) are probed for a link, so thin link lines can be
                        // hovered without exact aim. Probe points outside the Canvas are skipped.
                        if (ItemPosicionadoMouse is Board)
                        {
                            Boolean encontrouLigacao = false;

                            for (int tamanho = -4; tamanho <= 4; tamanho++) // Detecta ligação em uma área de 10 x 10 coso o Mouse esteja um pouco desalinhado
                            {
                                for (int largura = -4; largura <= 4; largura++)
                                {
                                    if (PontoAtualMouse.X + tamanho >= 0 && PontoAtualMouse.Y + largura >= 0 && (PontoAtualMouse.X + tamanho) < base.ActualWidth && (PontoAtualMouse.Y + largura) < base.ActualHeight)
                                    {
                                        object item = GetItemVisual(new Point(PontoAtualMouse.X + tamanho, PontoAtualMouse.Y + largura));
                                        if (item is LigacaoVisual)
                                        {
                                            ItemPosicionadoMouse = item;
                                            encontrouLigacao = true;
                                            break;
                                        }
                                    }
                                }
                                if (encontrouLigacao)
                                {
                                    break;
                                }
                            }
                        }

                        // Hovering an entity removes the adorner from the previously hovered
                        // entity, creates one at this entity's image rectangle, and redraws it.
                        // The cross cursor then shows while the pointer is inside a marker zone.
                        if (ItemPosicionadoMouse is EntidadeVisual)
                        {
                            if (this.BoardVisual.BoardVirtual.EntidadeComMouseOver is not null)
                            {
                                this.BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao = null;
                                this.BoardVisual.BoardVirtual.EntidadeComMouseOver.Desenhar();
                                this.BoardVisual.BoardVirtual.EntidadeComMouseOver = null;
                            }

                            BoardVisual.BoardVirtual.EntidadeComMouseOver = (EntidadeVisual)ItemPosicionadoMouse;
                            BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao = new AdornoLigacao(BoardVisual.BoardVirtual.EntidadeComMouseOver.RectImagemExibicao.TopLeft,
                                                                                                            BoardVisual.BoardVirtual.EntidadeComMouseOver.TamanhoImagemExibicao);
                            BoardVisual.BoardVirtual.EntidadeComMouseOver.Desenhar();
                            // MouseEstaSobreAdornerLigacao works in board coordinates, so the
                            // pointer is converted with (screen − Offset) / M11.
                            Point ponto = new Point(((PontoAtualMouse.X - this.MatrixTransform.Matrix.OffsetX) / this.MatrixTransform.Matrix.M11), (PontoAtualMouse.Y - this.MatrixTransform.Matrix.OffsetY) / this.MatrixTransform.Matrix.M11);

                            if (MouseEstaSobreAdornerLigacao(ponto))
                            {
                                this.Cursor = Cursors.Cross;
                            }
                            else
                            {
                                this.Cursor = Cursors.Arrow;
                            }
                        }
                        else
                        {
                            // Leaving every entity removes the adorner from the one hovered last.
                            if (BoardVisual.BoardVirtual.EntidadeComMouseOver is not null)
                            {
                                BoardVisual.BoardVirtual.EntidadeComMouseOver.AdornoLigacao = null;
                                BoardVisual.BoardVirtual.EntidadeComMouseOver.Desenhar();
                                BoardVisual.BoardVirtual.EntidadeComMouseOver = null;
                            }
                            else
                            {
                                // A leftover cross cursor is reset only when no adorner was active
                                // and no link is being drawn.
                                if (!_estouCriandoUmaLigacao && this.Cursor == Cursors.Cross)
                                {
                                    this.Cursor = Cursors.Arrow;
                                }
                            }
                        }
                    }
                    else if (_mouseHandlingMode == MouseHandlingMode.Panning)
                    {
                        // Panning mode records the hover target only, with no adorner or cursor
                        // change.
                        PontoAtualMouse = e.GetPosition(this);
                        ItemPosicionadoMouse = GetItemVisual(PontoAtualMouse);
                    }
                }

                // Any movement closes the shared tooltip; the timer reopens it once the pointer
                // rests again.
                if (ToolTipObjetoVisual.IsOpen)
                {
                    ToolTipObjetoVisual.IsOpen = false;
                }

                // Marking the event handled before the base call keeps bubbling handlers that
                // ignore handled events from processing the move too.
                e.Handled = true;
                base.OnMouseMove(e);
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Decides from the cursor and the hit test what the press starts: link creation under the
        /// cross cursor, selection changes and a move on an entity, link or corner, an area
        /// selection on empty canvas, or capture for panning. Double-clicks raise the edit events
        /// instead of starting a drag.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Focus is taken first, so later keyboard input goes to the board.
                base.Focus();
                // Both points start at the press location. _pontoMouseLeftButtonDown stays fixed
                // for the undo vector and the link line, while _pontoInicialMovimentacao advances
                // with each move.
                _pontoMouseLeftButtonDown = e.GetPosition(this);
                _pontoInicialMovimentacao = _pontoMouseLeftButtonDown;
                if (_mouseHandlingMode == MouseHandlingMode.Arrow)
                {
                    if (this.Cursor == Cursors.Cross) // Se o mouse já estiver em forma de cruz iniciar a Criação de uma ligação
                    {
                        _estouCriandoUmaLigacao = true;
                        // The origin comes from a fresh hit test at the press point; the cross
                        // cursor was set while hovering an adorner of that entity.
                        _entidadeVisualOrigem = GetItemVisual(_pontoMouseLeftButtonDown) as EntidadeVisual;
                        base.CaptureMouse();
                    }
                    else
                    {
                        object item = GetItemVisual(_pontoMouseLeftButtonDown);

                        // Same 81-point link probe as in OnMouseMove, so a click near a link
                        // selects it.
                        if (item is Board)
                        {
                            Boolean encontrouLigacao = false;

                            for (int tamanho = -4; tamanho <= 4; tamanho++) // Detecta ligação em uma área de 10 x 10 coso o Mouse esteja um pouco desalinhado
                            {
                                for (int largura = -4; largura <= 4; largura++)
                                {
                                    if (_pontoMouseLeftButtonDown.X + tamanho >= 0 && _pontoMouseLeftButtonDown.Y + largura >= 0 && (_pontoMouseLeftButtonDown.X + tamanho) < base.ActualWidth && (_pontoMouseLeftButtonDown.Y + largura) < base.ActualHeight)
                                    {
                                        object itemProximo = GetItemVisual(new Point(_pontoMouseLeftButtonDown.X + tamanho, _pontoMouseLeftButtonDown.Y + largura));
                                        if (itemProximo is LigacaoVisual)
                                        {
                                            item = itemProximo;
                                            encontrouLigacao = true;
                                            break;
                                        }
                                    }
                                }
                                if (encontrouLigacao)
                                {
                                    break;
                                }
                            }
                        }

                        if (item is EntidadeVisual)
                        {
                            EntidadeVisual entidadeVisualSelecionada = item as EntidadeVisual;
                            // Only Ctrl alone counts; Ctrl+Shift falls to the other branches. The
                            // toggle runs first and the add or remove call then updates the list
                            // to match. A newly selected entity also receives the host's copied
                            // formatting, recorded for undo before it is applied.
                            if (Keyboard.Modifiers == ModifierKeys.Control) // Seleciona multiplos objetos com o CTRL continua apertado.
                            {
                                entidadeVisualSelecionada.Selecionado = !entidadeVisualSelecionada.Selecionado;
                                if (entidadeVisualSelecionada.Selecionado)
                                {
                                    AdicionarASelecao(entidadeVisualSelecionada);
                                    if (this.JanelaPai is AnaliseDeVinculos)
                                    {
                                        this.DesfazerRefazer.AddAcaoCopiarFormatacao(entidadeVisualSelecionada);
                                        ((AnaliseDeVinculos)this.JanelaPai).ColarFormatacao(entidadeVisualSelecionada);
                                    }
                                }
                                else
                                {
                                    RemoverDaSelecao(entidadeVisualSelecionada);
                                }
                            }
                            else if (e.ClickCount == 2) // Abrir a tela da entidade com duplo clique
                            {
                                // The tooltip is suppressed while the edit handlers run. If they
                                // decline, the method returns before capture and before the base
                                // handler is called.
                                AbrirTooltip = false;
                                if (ToolTipObjetoVisual.IsOpen)
                                {
                                    ToolTipObjetoVisual.IsOpen = false;
                                }
                                EntidadeVisualEventArgs entidadeEventArg = new EntidadeVisualEventArgs(entidadeVisualSelecionada);
                                AbreJanelaEditarEntidade(entidadeEventArg);
                                AbrirTooltip = true;
                                if (!entidadeEventArg.Prosseguir)
                                {
                                    return;
                                }
                                // Redrawn after the edit handlers run, and Handled then blocks the
                                // drag below.
                                entidadeVisualSelecionada.Desenhar();
                                e.Handled = true;
                            }
                            else if (!entidadeVisualSelecionada.Selecionado) // Se clicar com o mouse sozinho retirar seleção anterior e colocar selecionado o Objeto que está atualmente com o mouse em cima
                            {
                                // RetirarSelecaoTodos(true, false) skips VisualizarAbasEspeciais,
                                // which AdicionarASelecao runs right after anyway.
                                RetirarSelecaoTodos(true, false);
                                entidadeVisualSelecionada.Selecionado = true;
                                AdicionarASelecao(entidadeVisualSelecionada);
                                if (this.JanelaPai is AnaliseDeVinculos)
                                {
                                    this.DesfazerRefazer.AddAcaoCopiarFormatacao(entidadeVisualSelecionada);
                                    ((AnaliseDeVinculos)this.JanelaPai).ColarFormatacao(entidadeVisualSelecionada);
                                }
                            }
                            // An accepted double-click sets Handled and prevents a drag. Otherwise
                            // the mouse is captured and moves apply to the whole selection,
                            // including items that were selected before.
                            if (!e.Handled)
                            {
                                base.CaptureMouse();
                                this._estouMovendoEntidadesVisuaisSelecionadas = true;
                            }
                        }
                        else if (item is LigacaoVisual)
                        {
                            LigacaoVisual ligacaoVisualSelecionada = item as LigacaoVisual;
                            // Links follow the same Ctrl toggle, double-click and plain-click
                            // rules as entities, including the formatting paste.
                            if (Keyboard.Modifiers == ModifierKeys.Control) // Seleciona multiplos objetos com o CTRL continua apertado.
                            {
                                ligacaoVisualSelecionada.Selecionado = !ligacaoVisualSelecionada.Selecionado;
                                if (ligacaoVisualSelecionada.Selecionado)
                                {
                                    AdicionarASelecao(ligacaoVisualSelecionada);
                                    if (this.JanelaPai is AnaliseDeVinculos)
                                    {
                                        this.DesfazerRefazer.AddAcaoCopiarFormatacao(ligacaoVisualSelecionada);
                                        ((AnaliseDeVinculos)this.JanelaPai).ColarFormatacao(ligacaoVisualSelecionada);
                                    }
                                }
                                else
                                {
                                    RemoverDaSelecao(ligacaoVisualSelecionada);
                                }
                            }
                            else if (e.ClickCount == 2) // Abrir a tela da Ligação com duplo clique
                            {
                                AbrirTooltip = false;
                                if (ToolTipObjetoVisual.IsOpen)
                                {
                                    ToolTipObjetoVisual.IsOpen = false;
                                }
                                LigacaoVisualEventArgs ligacaoEventArg = new LigacaoVisualEventArgs(ligacaoVisualSelecionada, _pontoMouseLeftButtonDown);
                                AbreJanelaEditarLigacao(ligacaoEventArg);
                                AbrirTooltip = true;
                                if (!ligacaoEventArg.Prosseguir)
                                {
                                    return;
                                }
                                ligacaoVisualSelecionada.Desenhar();
                                e.Handled = true;
                            }
                            else if (!ligacaoVisualSelecionada.Selecionado) // Se clicar com o mouse sozinho retirar seleção anterior e colocar selecionado o Objeto que está atualmente com o mouse em cima
                            {
                                // Replaces the selection with this link, then pastes copied
                                // formatting onto it with an undo entry.
                                RetirarSelecaoTodos(true, false);
                                AdicionarASelecao(ligacaoVisualSelecionada);
                                if (this.JanelaPai is AnaliseDeVinculos)
                                {
                                    this.DesfazerRefazer.AddAcaoCopiarFormatacao(ligacaoVisualSelecionada);
                                    ((AnaliseDeVinculos)this.JanelaPai).ColarFormatacao(ligacaoVisualSelecionada);
                                }
                            }
                            if (!e.Handled)
                            {
                                base.CaptureMouse();
                                this._estouMovendoLigacoesVisuaisSelecionadas = true;
                            }
                        }
                        else if (item is CantoVisual)
                        {
                            CantoVisual cantoVisualSelecionado = item as CantoVisual;
                            // Corners follow the same Ctrl and plain-click rules but receive no
                            // formatting paste; each add or remove also affects the matching
                            // corners on parallel links.
                            if (Keyboard.Modifiers == ModifierKeys.Control) // Seleciona multiplos objetos com o CTRL continua apertado.
                            {
                                cantoVisualSelecionado.Selecionado = !cantoVisualSelecionado.Selecionado;
                                if (cantoVisualSelecionado.Selecionado)
                                {
                                    AdicionarASelecao(cantoVisualSelecionado);
                                }
                                else
                                {
                                    RemoverDaSelecao(cantoVisualSelecionado);
                                }
                            }
                            else if (e.ClickCount == 2) // Abrir a tela da Ligação com duplo clique
                            {
                                // Double-clicking a corner opens the edit flow of its owning link,
                                // at the press point.
                                AbrirTooltip = false;
                                if (ToolTipObjetoVisual.IsOpen)
                                {
                                    ToolTipObjetoVisual.IsOpen = false;
                                }
                                LigacaoVisualEventArgs ligacaoEventArg = new LigacaoVisualEventArgs(cantoVisualSelecionado.LigacaoVisual, _pontoMouseLeftButtonDown);
                                AbreJanelaEditarLigacao(ligacaoEventArg);
                                AbrirTooltip = true;
                                if (!ligacaoEventArg.Prosseguir)
                                {
                                    return;
                                }
                                cantoVisualSelecionado.LigacaoVisual.Desenhar();
                                e.Handled = true;
                            }
                            else if (!cantoVisualSelecionado.Selecionado) // Se clicar com o mouse sozinho retirar seleção anterior e colocar selecionado o Objeto que está atualmente com o mouse em cima
                            {
                                RetirarSelecaoTodos(true, false);
                                cantoVisualSelecionado.Selecionado = true;
                                AdicionarASelecao(cantoVisualSelecionado);
                            }
                            if (!e.Handled)
                            {
                                base.CaptureMouse();
                                this._estouMovendoCantosVisuaisSelecionados = true;
                            }
                        }
                        else
                        {
                            // A press on empty canvas clears the selection and starts an area
                            // selection; dragging draws the rectangle, and the release selects or
                            // zooms.
                            RetirarSelecaoTodos();
                            _estouFazendoSelecaoEmArea = true;
                            base.CaptureMouse();
                        }
                    }
                }
                else if (_mouseHandlingMode == MouseHandlingMode.Panning)
                {
                    // Panning only captures the mouse; OnMouseMove does the translation and the
                    // button-up releases the capture.
                    base.CaptureMouse();
                }
                e.Handled = true;
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Finishes whatever the press started: it records moves for undo and refreshes layout,
        /// creates and inserts a link between two entities, or applies the area selection or the
        /// Ctrl area zoom. The capture is released in every case.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                Point pontoClique = e.GetPosition(this);
                if (this._mouseHandlingMode == MouseHandlingMode.Arrow)
                {
                    if (_estouMovendoEntidadesVisuaisSelecionadas)
                    {
                        // The undo vector is measured from the press point, giving the total drag
                        // in board units even though the move was applied in increments. Example:
                        // press at x 100 and release at x 160 with M11 = 2 record 30.
                        Point vectorMovimentacaoDesejada = new Point(((pontoClique.X - _pontoMouseLeftButtonDown.X) / this.MatrixTransform.Matrix.M11), (pontoClique.Y - _pontoMouseLeftButtonDown.Y) / this.MatrixTransform.Matrix.M11);

                        // Each list is copied, so the undo entry does not change when the
                        // selection changes later.
                        DesfazerRefazer.AddAcaoMovimentar(GetEntidadesVisuaisSelecionadas().ToList<EntidadeVisual>(), GetLigacoesVisuaisSelecionadas().ToList<LigacaoVisual>(), GetCantosVisuaisSelecionadas().ToList<CantoVisual>(), vectorMovimentacaoDesejada);
                        this.BoardVisual.InvalidateMeasure();
                        this.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
                        this.CalcularQuadradoImaginarioEInvalidaScroll();
                        _estouMovendoEntidadesVisuaisSelecionadas = false;
                    }
                    else if (_estouMovendoLigacoesVisuaisSelecionadas)
                    {
                        Point vectorMovimentacaoDesejada = new Point(((pontoClique.X - _pontoMouseLeftButtonDown.X) / this.MatrixTransform.Matrix.M11), (pontoClique.Y - _pontoMouseLeftButtonDown.Y) / this.MatrixTransform.Matrix.M11);
                        // A link click without movement records nothing and leaves the layout
                        // alone.
                        if (vectorMovimentacaoDesejada.X != 0 || vectorMovimentacaoDesejada.Y != 0)
                        {
                            DesfazerRefazer.AddAcaoMovimentar(GetEntidadesVisuaisSelecionadas().ToList<EntidadeVisual>(), GetLigacoesVisuaisSelecionadas().ToList<LigacaoVisual>(), GetCantosVisuaisSelecionadas().ToList<CantoVisual>(), vectorMovimentacaoDesejada);
                            this.BoardVisual.InvalidateMeasure();
                            this.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
                            this.CalcularQuadradoImaginarioEInvalidaScroll();
                        }
                        _estouMovendoLigacoesVisuaisSelecionadas = false;
                    }
                    else if (_estouMovendoCantosVisuaisSelecionados)
                    {
                        Point vectorMovimentacaoDesejada = new Point(((pontoClique.X - _pontoMouseLeftButtonDown.X) / this.MatrixTransform.Matrix.M11), (pontoClique.Y - _pontoMouseLeftButtonDown.Y) / this.MatrixTransform.Matrix.M11);

                        DesfazerRefazer.AddAcaoMovimentar(GetEntidadesVisuaisSelecionadas().ToList<EntidadeVisual>(), GetLigacoesVisuaisSelecionadas().ToList<LigacaoVisual>(), GetCantosVisuaisSelecionadas().ToList<CantoVisual>(), vectorMovimentacaoDesejada);
                        this.BoardVisual.InvalidateMeasure();
                        this.CalcularPosicaoDoBoardVisualEReposicionaObjetos();
                        this.CalcularQuadradoImaginarioEInvalidaScroll();
                        _estouMovendoCantosVisuaisSelecionados = false;
                    }
                    else if (_estouCriandoUmaLigacao)
                    {
                        // The destination is hit-tested at the release point offset by half a
                        // pixel on each axis. Releasing on the origin entity, on a link or on
                        // empty canvas creates nothing.
                        EntidadeVisual entidadeVisualDestino = this.GetItemVisual(new Point((pontoClique.X + .5), (pontoClique.Y + .5))) as EntidadeVisual;

                        if (entidadeVisualDestino is not null)
                        {
                            if (_entidadeVisualOrigem != entidadeVisualDestino)
                            {
                                // Returns null when the user cancels the link-type dialog.
                                LigacaoVisual ligacaoVisual = CriarNovaLigacaoVisual(_entidadeVisualOrigem, entidadeVisualDestino);

                                if (ligacaoVisual is not null)
                                {
                                    LigacaoVisualEventArgs ligacaoEventArg = new LigacaoVisualEventArgs(ligacaoVisual, pontoClique);
                                    AbreJanelaInserirLigacao(ligacaoEventArg);
                                    if (ligacaoEventArg.Prosseguir)
                                    {
                                        // Duplicate checks and endpoint rebinding run only when
                                        // the host is AnaliseDeVinculos.
                                        this.InserirLigacaoVisual(ligacaoVisual, this.JanelaPai is AnaliseDeVinculos ? true : false);

                                        // Undo records only the link, since its endpoints already
                                        // existed.
                                        DesfazerRefazer.AddAcaoInserir(null, new List<LigacaoVisual>() { ligacaoVisual });

                                        RetirarSelecaoTodos();
                                        AdicionarASelecao(ligacaoVisual);

                                        if (this.JanelaPai is AnaliseDeVinculos)
                                        {
                                            AnaliseDeVinculos anaVinc = (AnaliseDeVinculos)this.JanelaPai;
                                            // If the pair already has an aggregated link (any
                                            // multiplicity but Multipla), the host reapplies that
                                            // multiplicity with its stored sum attribute, prefix,
                                            // suffix, decimal places and thousands-separator
                                            // setting.
                                            LigacaoVisual ligMulti = LigacaoVisualHelper.GetLigacoesMesmasEntidades(ligacaoVisual).FirstOrDefault(lig => lig.Multiplicidade != Multiplicidade.Multipla);
                                            if (ligMulti is not null)
                                            {
                                                anaVinc.AlterarMultiplicidade(ligMulti.Multiplicidade, anaVinc.AtributoModeloMultiplicidadeComsoma, anaVinc.PrefixoMultiplicidadeComsoma, anaVinc.SufixoMultiplicidadeComsoma, anaVinc.CasasDecimaisMultiplicidadeComsoma, anaVinc.PontoDeMilharMultiplicidadeComsoma);
                                            }

                                            anaVinc.ColecaoDeItensAlterada();
                                        }
                                    }
                                }
                            }
                        }
                        // The rubber line is erased and the cursor reset whatever the outcome,
                        // including a cancelled dialog or a declined drop.
                        _linhaQueIniciaCriacaoDeUmaLigacao.Apagar();
                        _estouCriandoUmaLigacao = false;
                        this.Cursor = Cursors.Arrow;
                    }
                    else if (_estouFazendoSelecaoEmArea)
                    {
                        // The rubber band is in screen pixels; subtracting the offset and dividing
                        // by the scale converts it to board units. Example: OffsetX 100, M11 2,
                        // band X 300 and width 80 give board X 100 and width 40.
                        Rect area = _rectParaSelecaoEmArea.GetRect();
                        area.X = (area.X - this.MatrixTransform.Matrix.OffsetX) / this.MatrixTransform.Matrix.M11;
                        area.Y = (area.Y - this.MatrixTransform.Matrix.OffsetY) / this.MatrixTransform.Matrix.M11;
                        area.Width /= this.MatrixTransform.Matrix.M11;
                        area.Height /= this.MatrixTransform.Matrix.M11;
                        // A plain click without a drag gives zero width and height and selects
                        // nothing.
                        if (area.Width > 0 || area.Height > 0)
                        {
                            if (Keyboard.Modifiers == ModifierKeys.Control)
                            {
                                // Ctrl+drag zooms to the enclosed area instead of selecting.
                                this.ZoomArea(area);
                            }
                            else
                            {
                                // Entities are picked by the top-left corner of their image
                                // rectangle, links by the centre of their label box, and corners
                                // by their reference point shifted by half the radius. Each point
                                // must lie inside the area, edges included.
                                List<EntidadeVisual> entidadesVisuaisIndicadas = this.BoardVisual.BoardVirtual.EntidadesVisuais.Values.Cast<EntidadeVisual>().Where(ent => ent.RectImagemExibicao.Left >= area.TopLeft.X &&
                                                                                                                                                                      ent.RectImagemExibicao.Top >= area.TopLeft.Y &&
                                                                                                                                                                      ent.RectImagemExibicao.Left <= area.BottomRight.X &&
                                                                                                                                                                      ent.RectImagemExibicao.Top <= area.BottomRight.Y).ToList();
                                List<LigacaoVisual> ligacoesVisuaisIndicadas = this.BoardVisual.BoardVirtual.LigacoesVisuais.Values.Cast<LigacaoVisual>().Where(lig => lig.EtiquetaVisual.PosicaoTopLeft.X + lig.EtiquetaVisual.TextoFormatado.Width / 2 >= area.TopLeft.X &&
                                                                                                                                                                     lig.EtiquetaVisual.PosicaoTopLeft.Y + lig.EtiquetaVisual.TextoFormatado.Height / 2 >= area.TopLeft.Y &&
                                                                                                                                                                     lig.EtiquetaVisual.PosicaoTopLeft.X + lig.EtiquetaVisual.TextoFormatado.Width / 2 <= area.BottomRight.X &&
                                                                                                                                                                     lig.EtiquetaVisual.PosicaoTopLeft.Y + lig.EtiquetaVisual.TextoFormatado.Height / 2 <= area.BottomRight.Y).ToList();
                                List<CantoVisual> cantosVisuaisIndicados = this.BoardVisual.BoardVirtual.CantosVisuais.Values.Cast<CantoVisual>().Where(canto => canto.PontoDeReferencia.X + canto.Raio.Width / 2 >= area.TopLeft.X &&
                                                                                                                                                                      canto.PontoDeReferencia.Y + canto.Raio.Height / 2 >= area.TopLeft.Y &&
                                                                                                                                                                      canto.PontoDeReferencia.X + canto.Raio.Width / 2 <= area.BottomRight.X &&
                                                                                                                                                                      canto.PontoDeReferencia.Y + canto.Raio.Height / 2 <= area.BottomRight.Y).ToList();
                                // The entity and link list overloads skip items already selected,
                                // and each refreshes the host once.
                                AdicionarASelecao(entidadesVisuaisIndicadas);
                                AdicionarASelecao(ligacoesVisuaisIndicadas);
                                // Corners are flagged and added one by one, so each also pulls in
                                // its counterparts on parallel links.
                                foreach (CantoVisual canto in cantosVisuaisIndicados)
                                {
                                    canto.Selecionado = true;
                                    AdicionarASelecao(canto);
                                }

                                if (this.JanelaPai is AnaliseDeVinculos)
                                {
                                    AnaliseDeVinculos analiseDeVinculos = (AnaliseDeVinculos)this.JanelaPai;
                                    // When the host holds copied formatting, it is pasted onto
                                    // every enclosed item of the matching kind, with one undo
                                    // entry recorded before the paste.
                                    if (analiseDeVinculos.ObjetoFormatacaoCopiada == TipoObjeto.Entidade)
                                    {
                                        this.DesfazerRefazer.AddAcaoCopiarFormatacao(entidadesVisuaisIndicadas);
                                        foreach (EntidadeVisual entidadeVisual in entidadesVisuaisIndicadas)
                                        {
                                            analiseDeVinculos.ColarFormatacao(entidadeVisual);
                                        }
                                    }
                                    else if (analiseDeVinculos.ObjetoFormatacaoCopiada == TipoObjeto.Ligacao)
                                    {
                                        this.DesfazerRefazer.AddAcaoCopiarFormatacao(ligacoesVisuaisIndicadas);
                                        foreach (LigacaoVisual ligacoesVisuais in ligacoesVisuaisIndicadas)
                                        {
                                            analiseDeVinculos.ColarFormatacao(ligacoesVisuais);
                                        }
                                    }
                                }
                            }

                            _rectParaSelecaoEmArea.Apagar();
                        }
                        _estouFazendoSelecaoEmArea = false;
                    }
                }
                // Releasing capture in every mode ends any drag, even when no flag was set.
                this.ReleaseMouseCapture();
                e.Handled = true;
                base.OnMouseLeftButtonUp(e);
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Starts a fresh 500 ms repeating tooltip timer each time the pointer enters the board.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            try
            {
                this.ToolTipTimer = new System.Timers.Timer(500);
                this.ToolTipTimer.Elapsed += Timer_Elapsed;
                this.ToolTipTimer.Enabled = true;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Unsubscribes and drops the timer, so no further ticks reach Timer_Elapsed after the
        /// pointer leaves.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            try
            {
                this.ToolTipTimer.Elapsed -= Timer_Elapsed;
                this.ToolTipTimer = null;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Runs on a timer thread every 500 ms while the pointer is over the board. A tooltip opens
        /// only when the pointer is at the same point as on the previous tick and over an entity or
        /// link, with no drag running and no dialog or menu in progress. The previous point is
        /// updated on every tick that gets past these checks, so the pointer must rest for one full
        /// interval.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (!AbrirTooltip)
                {
                    return;
                }
                if (this._estouMovendoEntidadesVisuaisSelecionadas || this._estouMovendoLigacoesVisuaisSelecionadas || this._estouMovendoCantosVisuaisSelecionados || this._estouCriandoUmaLigacao || this._estouFazendoSelecaoEmArea)
                {
                    return;
                }
                // Só ativa Tooltip se o ponto de referência for igual ao Último e Diferente de null
                if (PontoAtualMouse == PontoAnteriorMouse && ItemPosicionadoMouse != null)
                {
                    // Dispatcher.Invoke runs the tooltip work on the UI thread and blocks the
                    // timer thread until it finishes.
                    Application.Current.Dispatcher.Invoke(new Action(
                        () =>
                        {
                            if (ItemPosicionadoMouse is EntidadeVisual)
                            {
                                if (!ToolTipObjetoVisual.IsOpen)
                                {
                                    // A new tooltip control is built from the hovered item each
                                    // time the tooltip opens, and it is placed at the pointer with
                                    // transparent background and border.
                                    ToolTipObjetoVisual.Content = new UCToolTipEntidade(ItemPosicionadoMouse as EntidadeVisual);
                                    ToolTipObjetoVisual.Placement = PlacementMode.MousePoint;
                                    ToolTipObjetoVisual.Background = Brushes.Transparent;
                                    ToolTipObjetoVisual.BorderBrush = Brushes.Transparent;
                                    ToolTipObjetoVisual.IsOpen = true;
                                }
                                return;
                            }
                            else if (ItemPosicionadoMouse is LigacaoVisual)
                            {
                                if (!ToolTipObjetoVisual.IsOpen)
                                {
                                    ToolTipObjetoVisual.Content = new UCToolTipLigacao(ItemPosicionadoMouse as LigacaoVisual);
                                    ToolTipObjetoVisual.Placement = PlacementMode.MousePoint;
                                    ToolTipObjetoVisual.Background = Brushes.Transparent;
                                    ToolTipObjetoVisual.BorderBrush = Brushes.Transparent;
                                    ToolTipObjetoVisual.IsOpen = true;
                                }
                            }
                        }));
                }
                PontoAnteriorMouse = PontoAtualMouse;
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Selects the item under the pointer if it is not already selected, so right-clicking a
        /// member of a multi-selection keeps the whole selection. It then raises the matching
        /// context-menu event with the pointer position. Tooltips are suppressed while the entity
        /// and link events run, and a right-click on empty canvas clears the selection.
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                if (_mouseHandlingMode == MouseHandlingMode.Arrow)
                {
                    // Exact hit test only: a right-click near a link but not on it counts as empty
                    // canvas.
                    object item = GetItemVisual(e.GetPosition(this));
                    if (item is EntidadeVisual)
                    {
                        AbrirTooltip = false;
                        if (ToolTipObjetoVisual.IsOpen)
                        {
                            ToolTipObjetoVisual.IsOpen = false;
                        }
                        EntidadeVisual entidadeVisual = item as EntidadeVisual;

                        if (!entidadeVisual.Selecionado)
                        {
                            RetirarSelecaoTodos();
                            entidadeVisual.Selecionado = true;
                            AdicionarASelecao(entidadeVisual);
                        }
                        EntidadeVisualEventArgs entidadeEventArg = new EntidadeVisualEventArgs(entidadeVisual);
                        AbreMenuDeContextoEntidade(entidadeEventArg);
                        AbrirTooltip = true;
                        e.Handled = true;
                    }
                    else if (item is LigacaoVisual)
                    {
                        AbrirTooltip = false;
                        if (ToolTipObjetoVisual.IsOpen)
                        {
                            ToolTipObjetoVisual.IsOpen = false;
                        }
                        LigacaoVisual ligacaoVisual = item as LigacaoVisual;

                        if (!ligacaoVisual.Selecionado)
                        {
                            RetirarSelecaoTodos();
                            ligacaoVisual.Selecionado = true;
                            AdicionarASelecao(ligacaoVisual);
                        }
                        LigacaoVisualEventArgs ligacaoEventArg = new LigacaoVisualEventArgs(ligacaoVisual, e.GetPosition(this));
                        AbreMenuDeContextoLigacao(ligacaoEventArg);
                        AbrirTooltip = true;
                        e.Handled = true;
                    }
                    else if (item is CantoVisual)
                    {
                        CantoVisual cantoVisual = item as CantoVisual;

                        if (!cantoVisual.Selecionado)
                        {
                            RetirarSelecaoTodos();
                            AdicionarASelecao(cantoVisual);
                        }
                        CantoVisualEventArgs cantoEventArg = new CantoVisualEventArgs(cantoVisual, e.GetPosition(this));
                        AbreMenuDeContextoCanto(cantoEventArg);
                        e.Handled = true;
                    }
                    else
                    {
                        RetirarSelecaoTodos();
                    }
                }
                e.Handled = true;
                base.OnMouseRightButtonDown(e);
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }

        /// <summary>
        /// Ctrl+wheel zooms around the pointer, Shift+wheel scrolls 20 pixels sideways, and a plain
        /// wheel scrolls 20 pixels vertically, as two 10-pixel line steps.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            try
            {
                base.OnMouseWheel(e);

                // Modifiers must equal Ctrl alone or Shift alone; any other combination falls to
                // vertical scrolling.
                if (Keyboard.Modifiers == ModifierKeys.Control) //Zoom do Mouse
                {
                    Point posicao = e.MouseDevice.GetPosition(this);
                    Matrix matrix = MatrixTransform.Matrix;
                    double percentualNovoZoom;
                    // The zoom step depends on the current scale: 0.01 up to 0.1, 0.1 up to 2.5,
                    // and 0.3 above. Example: M11 1.0 and a wheel up give target 1.1 and
                    // multiplier 1.1. CalcularPercentualZoom keeps the result within 0.01..8.
                    if (e.Delta > 0)
                    {
                        // Rounding to two decimals decides the band, so a scale of 0.104 counts as
                        // 0.1.
                        if (Math.Round(matrix.M11, 2) <= 0.1)
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 + .01);
                        }
                        else if (Math.Round(matrix.M11, 2) <= 2.5)
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 + .1);
                        }
                        else
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 + .3);
                        }
                    }
                    else
                    {
                        if (Math.Round(matrix.M11, 2) <= 0.1)
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 - .01);
                        }
                        else if (Math.Round(matrix.M11, 2) <= 2.5)
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 - .1);
                        }
                        else
                        {
                            percentualNovoZoom = CalcularPercentualZoom(matrix.M11 - .3);
                        }
                    }
                    // The pivot is the pointer converted to board coordinates, so the content
                    // under the pointer stays still while scaling.
                    matrix.ScaleAtPrepend(percentualNovoZoom, percentualNovoZoom, (posicao.X - this.MatrixTransform.Matrix.OffsetX) / this.MatrixTransform.Matrix.M11, (posicao.Y - this.MatrixTransform.Matrix.OffsetY) / this.MatrixTransform.Matrix.M11);

                    MatrixTransform.Matrix = matrix;
                    CalcularQuadradoImaginarioEInvalidaScroll();
                    if (this.JanelaPai is AnaliseDeVinculos)
                    {
                        ((AnaliseDeVinculos)this.JanelaPai).AtualizarSliderZoom();
                    }
                }
                else if (Keyboard.Modifiers == ModifierKeys.Shift) // Movimento Esquerda Direita
                {
                    if (e.Delta > 0)
                    {
                        LineLeft();
                        LineLeft();
                    }
                    else
                    {
                        LineRight();
                        LineRight();
                    }
                }
                else // Movimento Cima Baixo
                {
                    if (e.Delta > 0)
                    {
                        LineUp();
                        LineUp();
                    }
                    else
                    {
                        LineDown();
                        LineDown();
                    }
                }
            }
            catch (Exception erro)
            {
                CbMessageBox.Show(erro.Message, MessageBoxImagem.Erro);
            }
        }
        #endregion Overrides

        #endregion Eventos
    }
}
