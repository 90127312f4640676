/*
 * Renders one link between two entity visuals of a WPF board as the content of a DrawingVisual,
 * with arrowheads, a caption and optional corner points. Construction picks a slot among the
 * parallel links that join the same pair, formats the caption and draws. Desenhar splits the link
 * at its corners and hands each leg to DesenharSegmento. That method either finds outline crossing
 * points through the four PontoInicioLigacao helpers and
 * LigacaoVisualHelper.CalcularPontosDaLigacao, or, when an event box is involved, draws a vertical
 * line with indicator circles. Each draw overwrites PontoInicial, PontoFinal and
 * PontosParaDesenhar, which AdicionarCanto and the caption placement read later.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WW = System.Windows;
using WM = System.Windows.Media;
using WS = System.Windows.Shapes;
using WI=System.Windows.Input;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// The link's state falls into three groups. Ligacao is the data record (colour, thickness,
    /// dash style, direction, arrow colours). Then come layout choices: Posicao, spacing, corners
    /// and caption visibility. Last is the geometry written back by each draw: PontoInicial,
    /// PontoFinal and PontosParaDesenhar. Drawing methods read the data fresh every time, so a
    /// changed colour or direction shows on the next Desenhar. The entity visuals at both ends are
    /// shared with other links, and the slot logic searches their LigacoesVisuais lists.
    /// </summary>
    [Serializable]
    public class LigacaoVisual : DrawingVisual
    {
        /// <summary>
        /// Every draw reads Cor, Espessura, EstiloDaLinha, Direcao, CorContornoSetas and
        /// CorPreenchimentoSetas from here. The slot search tells links apart by Ligacao.Guid, so
        /// two visuals built over the same record count as one link.
        /// </summary>
        public Ligacao Ligacao { get; set; }
        // Negative while the visual is a drawn item not stored in the database; the visual search reads ID < 0 as
        // "part of the search pattern". Nothing assigns another value yet.
        public int ID { get; set; } = -1;

        /// <summary>
        /// Start entity. AtualizarPosicaoVisualDaLigacao and DistanciaEntreAsLinhasReal look for
        /// parallel links in its LigacoesVisuais list by default, and the A arrowhead belongs to
        /// this end.
        /// </summary>
        public EntidadeVisual EntidadeVisualA { get; set; }
        /// <summary>
        /// End entity, where the B arrowhead goes. DesfazerNovaLigacaoVisual removes this visual
        /// from the lists of both entities.
        /// </summary>
        public EntidadeVisual EntidadeVisualB { get; set; }

        /// <summary>
        /// Six points returned by LigacaoVisualHelper.CalcularPontosDaLigacao for the last leg
        /// drawn. Pairs [0]-[1], [2]-[3] and [4]-[5] are drawn as three separate lines, and [1] and
        /// [4] are copied into PontoInicial and PontoFinal. With corners, only the last leg's
        /// points remain after a full Desenhar.
        /// </summary>
        public List<Point> PontosParaDesenhar { get; set; }

        /// <summary>
        /// Corners in order from A to B. Desenhar draws one leg per gap, so n corners give n+1
        /// legs. The copy constructor hands the same list instance to the new visual, so a corner
        /// added through either visual appears in both.
        /// </summary>
        public List<CantoVisual> CantosVisuais { get; set; } = new List<CantoVisual>();

        /// <summary>
        /// True while no other visible link joins the same two entities. DesenharSegmento puts
        /// arrowheads at PontosParaDesenhar[0] and [5] when true and at [2] and [3] when false.
        /// AtualizarPosicaoVisualDaLigacao sets it on this link and clears it on the one link that
        /// was alone before.
        /// </summary>
        public bool UnicaLigacaoEntreAeB { get; set; } = true;

        /// <summary>
        /// Slot among parallel links. The first link gets 0; later ones take the first free value
        /// of 1, -1, 2, -2 and so on, as chosen by AtualizarPosicaoVisualDaLigacao.
        /// </summary>
        public int Posicao { get; set; }

        /// <summary>
        /// Taken from another link between the same entities in the first constructor, else 25.
        /// </summary>
        public int DistanciaDasEntidades { get; set; }

        /// <summary>
        /// Spacing per slot, multiplied by Posicao in DistanciaEntreAsLinhasReal. It comes from
        /// another link of the pair, else 25.
        /// </summary>
        public int DistanciaEntreAsLinhas { get; set; }

        /// <summary>
        /// Signed sideways offset of this link. Slot 0 gives 0. For other slots the size is spacing
        /// times Posicao, and the sign flips when this link's start differs from the start of the
        /// pair's slot-0 link. Example: spacing 25 and Posicao 2 give 50 with the same start as the
        /// slot-0 link, and -50 with the other start.
        /// </summary>
        public int DistanciaEntreAsLinhasReal
        {
            get
            {

                // Posicao is 0 here, so the product is always 0.
                if (Posicao == 0)
                {
                    return DistanciaEntreAsLinhas * Posicao;
                }
                else
                {
                    // Searches A's list for a slot-0 link that has EntidadeVisualB at either end
                    // and takes the Guid of that link's start entity. The Guid is a string, so
                    // with no such link the null-conditional gives null.
                    var guidEntidadeEmComum = EntidadeVisualA.LigacoesVisuais.FirstOrDefault(
                       lig => (lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualB.Entidade.Guid ||
                       lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualB.Entidade.Guid) && lig.Posicao == 0)?.EntidadeVisualA.Entidade.Guid;
                    // No slot-0 link between the pair: the plain product is used.
                    if (string.IsNullOrEmpty(guidEntidadeEmComum))
                    {
                        return DistanciaEntreAsLinhas * Posicao;
                    }
                    else
                    {
                        // This link starts where the slot-0 link starts, so the sign is kept.
                        // Otherwise it is negated; for example, spacing 25 and Posicao -1 become
                        // 25.
                        if (EntidadeVisualA.Entidade.Guid == guidEntidadeEmComum)
                        {
                            return DistanciaEntreAsLinhas * Posicao;
                        }
                        else
                        {
                            return (DistanciaEntreAsLinhas * Posicao) * -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each new visual gets its own caption object. The copy constructor replaces it with the
        /// source's instance, so copies share caption text and position.
        /// </summary>
        public EtiquetaVisual EtiquetaVisual { get; set; } = new EtiquetaVisual();
        /// <summary>
        /// When false, Desenhar skips DesenharEtiqueta. MovimentarHorizontalmente skips the
        /// background and text but still recomputes the caption position.
        /// </summary>
        public bool ExibirEtiqueta { get; set; } = true;

        public MultiplicidadeParametros MultiplicidadeParametros { get; set; }
        public Multiplicidade Multiplicidade { get; set; } = Multiplicidade.Multipla;

        /// <summary>
        /// End points of the line as the last draw left them. After a leg drawn through
        /// CalcularPontosDaLigacao they equal PontosParaDesenhar[1] and [4]; with corners they
        /// belong to the last leg. They are public fields, not properties, so
        /// MovimentarHorizontalmente can add to X in place. AdicionarCanto reads them as the line's
        /// ends. In the event-box code, (0,0) for both marks a link not yet placed.
        /// </summary>
        public Point PontoInicial;
        public Point PontoFinal;
        public Point PontoClicado;

        /// <summary>
        /// Cached frozen pen for the line. A frozen pen can't be edited, so every change of colour,
        /// thickness or dash style builds a new one. The brush test compares references, so
        /// assigning a new brush object with an equal colour still rebuilds the pen.
        /// </summary>
        public Pen _pen;
        /// <summary>
        /// Frozen 1-unit pen that outlines arrowheads in CorContornoSetas. DesenharSeta uses it, so
        /// it must be built before any arrow is drawn, as Desenhar and MovimentarHorizontalmente
        /// do.
        /// </summary>
        public Pen _penSetas;

        /// <summary>
        /// A hidden link is cleared rather than drawn: Desenhar opens and closes an empty render.
        /// Hidden links also hold no slot in AtualizarPosicaoVisualDaLigacao.
        /// </summary>
        public bool Visivel { get; set; } = true;
        /// <summary>
        /// Dash style that the cached _pen was built with. Comparing it with Ligacao.EstiloDaLinha
        /// makes a style-only change rebuild the pen even when colour and thickness are unchanged.
        /// </summary>
        private EstiloLinha EstiloDaLinhaAuxiliar;

        #region Construtor

        /// <summary>
        /// Builds the visual for a data link, and the order of steps matters. The slot is chosen
        /// first. The caption text is formatted next, because drawing measures and paints
        /// TextoFormatado. Only then is the link drawn. The two distances are assigned after that
        /// draw, so both still hold 0 while it runs. The slot search excludes links by
        /// Ligacao.Guid, so its result is the same whether or not this visual is already in A's
        /// list.
        /// </summary>
        public LigacaoVisual(Ligacao ligacao, EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB, bool desenhar = true)
        {
            Ligacao = ligacao;
            EntidadeVisualA = entidadeVisualA;
            EntidadeVisualB = entidadeVisualB;

            // Searches A's list; see AtualizarPosicaoVisualDaLigacao.
            AtualizarPosicaoVisualDaLigacao(true);
            // Caption text must exist before drawing, since the draw measures and paints it.
            InserirEtiqueta();
            if (desenhar)
                Desenhar();
            // The first link that LigacaoVisualHelper.GetLigacoesMesmasEntidades reports for this
            // pair supplies the spacing, so parallel links share one spacing.
            var mesmaLigacao = LigacaoVisualHelper.GetLigacoesMesmasEntidades(this).FirstOrDefault();
            if (mesmaLigacao != null)
            {
                DistanciaEntreAsLinhas = mesmaLigacao.DistanciaEntreAsLinhas;
                DistanciaDasEntidades = mesmaLigacao.DistanciaDasEntidades;
            }
            else
            {
                // Default: 25 units between parallel lines and 25 from the entities.
                DistanciaEntreAsLinhas = 25;
                DistanciaDasEntidades = 25;
            }
        }

        /// <summary>
        /// Rebuilds an existing link visual on new entity visuals. Lists, points, pens and the
        /// caption are copied by reference, so this visual and the source share CantosVisuais,
        /// PontosParaDesenhar and EtiquetaVisual. After copying, the slot is recomputed against the
        /// new entities and the caption text is reformatted. The copied Posicao and
        /// UnicaLigacaoEntreAeB may therefore change before the optional draw.
        /// </summary>
        public LigacaoVisual(LigacaoVisual ligacaoVisual, EntidadeVisual entidadeVisualA, EntidadeVisual entidadeVisualB, bool desenhar = true)
        {
            Ligacao = ligacaoVisual.Ligacao;
            EntidadeVisualA = entidadeVisualA;
            EntidadeVisualB = entidadeVisualB;
            // Same list object as the source, not a copy.
            CantosVisuais = ligacaoVisual.CantosVisuais;
            UnicaLigacaoEntreAeB = ligacaoVisual.UnicaLigacaoEntreAeB;
            PontoInicial = ligacaoVisual.PontoInicial;
            PontoFinal = ligacaoVisual.PontoFinal;
            PontoClicado = ligacaoVisual.PontoClicado;
            PontosParaDesenhar = ligacaoVisual.PontosParaDesenhar;
            // Overwritten by the slot search below whenever the new entities already share other
            // links.
            Posicao = ligacaoVisual.Posicao;
            DistanciaDasEntidades = ligacaoVisual.DistanciaDasEntidades;
            DistanciaEntreAsLinhas = ligacaoVisual.DistanciaEntreAsLinhas;
            // Shared frozen pens. Desenhar replaces a pen rather than editing it, so a later
            // change on one visual leaves the other's pen as it was.
            _pen = ligacaoVisual._pen;
            _penSetas = ligacaoVisual._penSetas;
            EtiquetaVisual = ligacaoVisual.EtiquetaVisual;
            ExibirEtiqueta = ligacaoVisual.ExibirEtiqueta;
            Multiplicidade = ligacaoVisual.Multiplicidade;
            MultiplicidadeParametros = ligacaoVisual.MultiplicidadeParametros;
            Visivel = ligacaoVisual.Visivel;
            // Keeping the style the pen was built with lets the next Desenhar reuse the copied pen
            // unless the link's style changed.
            EstiloDaLinhaAuxiliar = ligacaoVisual.EstiloDaLinhaAuxiliar;

            // Recomputes the slot on the new entities. This can also mark another link of the pair
            // as no longer unique and redraw it.
            AtualizarPosicaoVisualDaLigacao(true);
            InserirEtiqueta();
            if (desenhar)
                Desenhar();

        }

        #endregion Construtor

        /// <summary>
        /// Picks this link's slot among the visible links that join the same two entities. It
        /// gathers the other links' slots from A's list, or from B's when the flag is false. It
        /// takes slot 0 if free, else the first free value of 1, -1, 2, -2 and so on. Example: with
        /// others at {0, 1}, 0 and 1 are taken and -1 is free, so Posicao is -1. With others at
        /// {1}, 0 is free. The loop runs to i == Count, and n slots can't fill all of 0..n, so a
        /// free value is always found.
        /// </summary>
        public void AtualizarPosicaoVisualDaLigacao(bool pesquisarPelaEntidadeA = true)
        {

            List<int> indices;
            if (pesquisarPelaEntidadeA)
            {
                // Keeps links with EntidadeVisualB at either end. It drops this link by
                // Ligacao.Guid, so the link may already be in the list, and drops hidden links. It
                // then lists their slots in ascending order. Duplicate slots stay in the list and
                // count toward Count.
                indices = EntidadeVisualA.LigacoesVisuais.Where(
                   lig => (lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualB.Entidade.Guid ||
                   lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualB.Entidade.Guid) && lig.Ligacao.Guid != Ligacao.Guid && lig.Visivel).
                   Select(ind => ind.Posicao).OrderBy(pos => pos).Select(pos => pos).ToList();
            }
            else
            {

                // Same query over B's list, matching links that have EntidadeVisualA at either
                // end.
                indices = EntidadeVisualB.LigacoesVisuais.Where(
                   lig => (lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualA.Entidade.Guid ||
                   lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualA.Entidade.Guid) && lig.Ligacao.Guid != Ligacao.Guid && lig.Visivel).
                   Select(ind => ind.Posicao).OrderBy(pos => pos).Select(pos => pos).ToList();
            }
            // Alone between the pair: centre slot, with arrows at the outer ends.
            if (!indices.Any())
            {
                Posicao = 0;
                UnicaLigacaoEntreAeB = true;
            }
            else
            {
                // Exactly one other link means that link was alone until now. It is flagged as not
                // unique and redrawn at once, which moves its arrowheads to the inner points [2]
                // and [3]. This lookup takes the first list entry touching the other entity,
                // without the Guid and visibility filters used above.
                if (indices.Count == 1)
                {
                    LigacaoVisual outraLigacao;
                    if (pesquisarPelaEntidadeA)
                    {
                        outraLigacao = EntidadeVisualA.LigacoesVisuais.FirstOrDefault(
                        lig => (lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualB.Entidade.Guid ||
                        lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualB.Entidade.Guid));
                    }
                    else
                    {
                        outraLigacao = EntidadeVisualB.LigacoesVisuais.FirstOrDefault(
                        lig => (lig.EntidadeVisualA.Entidade.Guid == EntidadeVisualA.Entidade.Guid ||
                        lig.EntidadeVisualB.Entidade.Guid == EntidadeVisualA.Entidade.Guid));
                    }
                    // Null when the searched list holds no matching entry.
                    if (outraLigacao != null)
                    {
                        outraLigacao.UnicaLigacaoEntreAeB = false;
                        outraLigacao.Desenhar();
                    }


                }
                // Any other link present means this one shares the pair too.
                UnicaLigacaoEntreAeB = false;
                for (int i = 0; i <= indices.Count; i++)
                {

                    // Slot 0 is preferred; after that, each step tries the positive value before
                    // its negative.
                    if (i == 0 && !indices.Contains(i))
                    {
                        Posicao = 0;
                        break;
                    }
                    else
                    {
                        if (!indices.Contains(i))
                        {
                            Posicao = i;
                            break;
                        }
                        if (!indices.Contains(i * (-1)))
                        {
                            Posicao = i * (-1);
                            break;
                        }
                    }
                    Posicao = indices.Count;
                }
            }

        }

        /// <summary>
        /// Takes this visual out of both entities' lists, undoing a newly added link. The drawing
        /// and the corners are left as they are.
        /// </summary>
        public void DesfazerNovaLigacaoVisual()
        {
            EntidadeVisualA.LigacoesVisuais.Remove(this);
            EntidadeVisualB.LigacoesVisuais.Remove(this);
        }

        /// <summary>
        /// Shifts a box-to-box link sideways by variacaoX and redraws it, with its caption when
        /// that is shown. A hidden link is only cleared. Other entity types are left untouched.
        /// </summary>
        public void MovimentarHorizontalmente(double variacaoX)
        {
            #region Obter informações

            // Radius of the indicator circles at each end: half the entity's theme line thickness
            // plus 3. Example: thickness 4 gives 5.
            double deslocamentoSeta1 = (EntidadeVisualA.EspessuraLinhaDeTema / 2) + 3;
            double deslocamentoSeta2 = (EntidadeVisualB.EspessuraLinhaDeTema / 2) + 3;

            // Extra gap before an end that carries an arrowhead, leaving room for the arrow
            // between line end and box. Example: Espessura 3 gives (4 + 2) * 2 = 12, while
            // DesenharSeta's arrow is 2 * (3 + 2) = 10 long.
            double deslocamentoContornoA = 0;
            double deslocamentoContornoB = 0;
            if (DesenharSetaA())
            {
                deslocamentoContornoA = (4 + (Ligacao.Espessura / 1.5)) * 2;
            }
            if (DesenharSetaB())
            {
                deslocamentoContornoB = (4 + (Ligacao.Espessura / 1.5)) * 2;
            }

            #endregion

            //Desenhar
            if (EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento && EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                // RenderOpen replaces the whole content of this visual, so each path below must
                // reach Close, including the early return for a hidden link.
                DrawingContext drawingContext = RenderOpen();
                // Same caching rule as Desenhar, but a pen rebuilt here carries no dash style.
                if (_pen == null)
                {
                    _pen = new Pen(Ligacao.Cor, Ligacao.Espessura);
                    _pen.Freeze();
                }
                else if (_pen.Brush != Ligacao.Cor || _pen.Thickness != Ligacao.Espessura)
                {
                    _pen = new Pen(Ligacao.Cor, Ligacao.Espessura);
                    _pen.Freeze();
                }
                if (_penSetas == null)
                {
                    _penSetas = new Pen(Ligacao.CorContornoSetas, 1);
                    _penSetas.Freeze();
                }
                else if (_penSetas.Brush != Ligacao.CorContornoSetas)
                {
                    _penSetas = new Pen(Ligacao.CorContornoSetas, 1);
                    _penSetas.Freeze();
                }

                // The stored ends move by variacaoX first. Their Y values are recomputed below
                // from the boxes, so only the X shift carries through.
                PontoInicial.X += variacaoX;
                PontoFinal.X += variacaoX;
                // Hidden link: the shifted ends are kept for later, but the visual is cleared.
                if (!Visivel)
                {
                    drawingContext.Close();
                    return;
                }

                //entidade A
                double metadeAlturaEntidadeA = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2;
                // Box half sizes use RectDestaque while the entity is highlighted. Caption sizes
                // count as 0 when the caption is hidden.
                double metadeLarguraEntidadeA = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Width : EntidadeVisualA.RectImagemExibicao.Width) / 2;
                double alturaTextoEntidadeA = EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height : 0;
                // Level used for the indicator circles: the box top plus two thirds of its height.
                // Example: Y 100 and height 60 give 140.
                double yMeioEntidadeA = EntidadeVisualA.RectImagemExibicao.Y + EntidadeVisualA.RectImagemExibicao.Height / 1.5;
                double metadeLarguraTextoEntidadeA = (EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                //entidade B
                double metadeAlturaEntidadeB = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2;
                double metadeLarguraEntidadeB = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Width : EntidadeVisualB.RectImagemExibicao.Width) / 2;
                double alturaTextoEntidadeB = EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height : 0;
                double yMeioEntidadeB = EntidadeVisualB.RectImagemExibicao.Y + EntidadeVisualB.RectImagemExibicao.Height / 1.5;
                double metadeLarguraTextoEntidadeB = (EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                // Box centres are the references for every span test below.
                Point pontoPassagemLigacaoEntidadeA = EntidadeVisualA.PontoCentral;
                Point pontoPassagemLigacaoEntidadeB = EntidadeVisualB.PontoCentral;
                // Both ends at (0,0) means the link was never placed, so it starts from the two
                // centres.
                if (PontoInicial.Equals(PontoFinal) && PontoInicial.X == 0 && PontoInicial.Y == 0)
                {
                    PontoInicial = EntidadeVisualA.PontoCentral;
                    PontoFinal = EntidadeVisualB.PontoCentral;
                }

                Point pontoInicialAlterado;
                // A above B (WPF Y grows downward). The line runs straight down at PontoFinal.X,
                // from under A to over B. Where that X falls sets the start's Y. Within A's
                // caption span, the start goes below the caption. Within A's box span, it goes
                // below the box plus a circle radius. Otherwise it sits just under the circle at
                // yMeio. Arrow gaps add on both ends.
                if (pontoPassagemLigacaoEntidadeA.Y < pontoPassagemLigacaoEntidadeB.Y)
                {
                    // A's caption is wider than its box, so the caption span is the only span
                    // tested.
                    if (metadeLarguraTextoEntidadeA > metadeLarguraEntidadeA)
                    {
                        if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraTextoEntidadeA &&
                            PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraTextoEntidadeA)
                        {
                            // Example: A centre Y 100, half height 30, caption 15 high and arrow
                            // gap 12 give Y 157.
                            pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + alturaTextoEntidadeA + deslocamentoContornoA);
                        }
                        else
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                        }

                    }
                    else
                    {
                        // Caption no wider than the box: the caption span is tested first, then
                        // the box span, then the yMeio fallback.
                        if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraTextoEntidadeA &&
                            PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraTextoEntidadeA)
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + alturaTextoEntidadeA + deslocamentoContornoA);
                        }
                        else if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraEntidadeA &&
                            PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraEntidadeA)
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                        }
                        else
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                        }
                    }
                    PontoInicial = pontoInicialAlterado;
                    Point pontoFinalAlterado;
                    // B end sits above B's top by the circle radius and arrow gap when the X falls
                    // within B's width; otherwise it sits above B's circle level. Example: centre
                    // Y 300, half height 30, radius 5 and gap 12 give 253.
                    if (PontoFinal.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraEntidadeB &&
                            PontoFinal.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraEntidadeB)
                    {
                        pontoFinalAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeB.Y - metadeAlturaEntidadeB - deslocamentoSeta2 - deslocamentoContornoB);
                    }
                    else
                    {
                        pontoFinalAlterado = new Point(PontoFinal.X, yMeioEntidadeB - deslocamentoSeta2 - deslocamentoContornoB);
                    }
                    // Both ends now share PontoFinal.X, so the line is vertical.
                    PontoFinal = pontoFinalAlterado;




                    //Desenhar a linha
                    drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                    //circulos indicadores
                    drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, yMeioEntidadeA + 0.5), deslocamentoSeta1, deslocamentoSeta1);
                    // Circles sit at each box's yMeio, nudged 0.5 toward the line and filled with
                    // the link colour.
                    drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, yMeioEntidadeB - 0.5), deslocamentoSeta2, deslocamentoSeta2);

                    // DesenharSeta's tip points down at 0 and up at 180. The A arrow at the top
                    // end points up toward A; the B arrow at the bottom end points down toward B.
                    if (DesenharSetaA())
                    {
                        DesenharSeta(drawingContext, 180, PontoInicial);
                    }
                    if (DesenharSetaB())
                    {
                        DesenharSeta(drawingContext, 0, PontoFinal);
                    }



                }
                else
                {
                    // A level with or below B. Here PontoInicial is placed under B and PontoFinal
                    // over A, so the stored start sits on B's side. The start keeps its own X and
                    // the end keeps PontoFinal.X.
                    if (metadeLarguraTextoEntidadeB > metadeLarguraEntidadeB)
                    {
                        if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraTextoEntidadeB &&
                            PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraTextoEntidadeB)
                        {
                            pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + alturaTextoEntidadeB + deslocamentoContornoB);
                        }
                        else
                        {
                            pontoInicialAlterado = new Point(PontoInicial.X, yMeioEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                        }
                    }
                    else
                    {

                        // Same three-way span test as above, against B's box and caption.
                        if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraTextoEntidadeB &&
                            PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraTextoEntidadeB)
                        {
                            pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + alturaTextoEntidadeB + deslocamentoContornoB);
                        }
                        else if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraEntidadeB &&
                            PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraEntidadeB)
                        {
                            pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                        }
                        else
                        {
                            pontoInicialAlterado = new Point(PontoInicial.X, yMeioEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                        }
                    }

                    // In this branch the start becomes the lower edge point of B, not a point on
                    // A.
                    PontoInicial = pontoInicialAlterado;
                    Point pontoFinalAlterado;
                    // End above A's top, by the same rule used above for B's top.
                    if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraEntidadeA &&
                        PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraEntidadeA)
                    {
                        pontoFinalAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y - metadeAlturaEntidadeA - deslocamentoSeta1 - deslocamentoContornoA);
                    }
                    else
                    {
                        pontoFinalAlterado = new Point(PontoFinal.X, yMeioEntidadeA - deslocamentoSeta1 - deslocamentoContornoA);
                    }
                    PontoFinal = pontoFinalAlterado;

                    //Desenhar a linha
                    drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                    //circulos indicadores
                    drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, yMeioEntidadeA - 0.5), deslocamentoSeta1, deslocamentoSeta1);
                    drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, yMeioEntidadeB + 0.5), deslocamentoSeta2, deslocamentoSeta2);

                    // Arrows follow the swapped ends. A's arrow at PontoFinal, above A, points
                    // down; B's at PontoInicial, below B, points up.
                    if (DesenharSetaA())
                    {
                        DesenharSeta(drawingContext, 0, PontoFinal);
                    }
                    if (DesenharSetaB())
                    {
                        DesenharSeta(drawingContext, 180, PontoInicial);
                    }
                }



                //ETIQUETA //ImagemETIQUETA
                var metadeEtiqueta = App.Graphics.MeasureString(EtiquetaVisual.TextoFormatado.Text, EtiquetaVisual.SDFonte, 0, System.Drawing.StringFormat.GenericTypographic);
                // Caption centred on the line's midpoint. Its size is measured with System.Drawing
                // through App.Graphics, so metadeEtiqueta holds the full width and height.
                // Example: ends (100,50) and (100,150) with text 40 by 12 give a top-left of (80,
                // 94).
                EtiquetaVisual.PosicaoTopLeft = new Point
                {
                    X = Math.Min(PontoInicial.X, PontoFinal.X) + Math.Abs(PontoInicial.X - PontoFinal.X) / 2 - (metadeEtiqueta.Width / 2),
                    Y = Math.Min(PontoInicial.Y, PontoFinal.Y) + Math.Abs(PontoInicial.Y - PontoFinal.Y) / 2 - (metadeEtiqueta.Height / 2),
                };
                // Background first, text second, so the text lands on top. This path does not read
                // EtiquetaVisual.Alinhamento, unlike DesenharEtiqueta.
                if (ExibirEtiqueta)
                {
                    // Selected captions get a black background, others white. The background is
                    // sized by the System.Drawing measurement, not by TextoFormatado.
                    if (Selecionado)
                    {
                        drawingContext.DrawRoundedRectangle(WM.Brushes.Black, null, new Rect(EtiquetaVisual.PosicaoTopLeft, new Size(metadeEtiqueta.Width, metadeEtiqueta.Height)), 2, 2);
                    }
                    else
                    {
                        drawingContext.DrawRoundedRectangle(WM.Brushes.White, null, new Rect(EtiquetaVisual.PosicaoTopLeft, new Size(metadeEtiqueta.Width, metadeEtiqueta.Height)), 2, 2);

                    }
                    drawingContext.DrawText(EtiquetaVisual.TextoFormatado, EtiquetaVisual.PosicaoTopLeft);
                }

                // Ends the render opened above and commits lines, circles, arrows and caption.
                drawingContext.Close();

            }
        }
        /// <summary>
        /// Handles a caption drag by variacao. Its only state change: with no horizontal movement,
        /// a downward move (positive Y) on a line whose ends differ in X resets
        /// PosicaoProporcionalEntrePontos to 0.
        /// </summary>
        public void MovimentarEtiqueta(WW.Point variacao)
        {
            double pontoInicioX = PontoInicial.X;
            double pontoInicioY = PontoInicial.Y;
            double pontoFinalX = PontoFinal.X;
            double pontoFinalY = PontoFinal.Y;
            double etiquetaX = EtiquetaVisual.PosicaoTopLeft.X;
            double etiquetaY = EtiquetaVisual.PosicaoTopLeft.Y;
            double proporcao = EtiquetaVisual.PosicaoProporcionalEntrePontos;
            if (variacao.X == 0)
            {
                if (pontoInicioX != pontoFinalX && variacao.Y > 0)
                {
                    EtiquetaVisual.PosicaoProporcionalEntrePontos = 0d;
                }

            }
            else if (variacao.X > 0)
            {
                if (variacao.Y != 0)
                {
                    var deslocamento = variacao.Y;
                }
            }
            else
            {
                if (variacao.Y != 0)
                {
                    var deslocamento = variacao.Y;
                }
            }
        }

        /// <summary>
        /// Full redraw of the link. The pens are refreshed first, then one segment is drawn per
        /// leg: entity to first corner, corner to corner, last corner to entity. The caption comes
        /// last. AlterandoStatusSelecionado is passed through to every segment. With editado, the board
        /// that holds the link is marked edited.
        /// </summary>
        public void Desenhar(bool AlterandoStatusSelecionado = false, bool editado = false)
        {
            // With editado, walks up the visual tree from this visual's parent until it finds a
            // Board and sets Board.Editado. If no Board ancestor exists, nothing is marked. This
            // runs before the visibility check, so redrawing a hidden link can still mark the
            // board.
            DependencyObject pai = editado ? VisualParent : null;
            while (pai != null && !(pai is Board))
                pai = VisualTreeHelper.GetParent(pai);
            if (pai is Board board)
                board.Editado = true;
            // RenderOpen discards the previous drawing. A hidden link closes the context empty and
            // so disappears, and its corners are not redrawn.
            DrawingContext drawingContext = RenderOpen();
            if (!Visivel)
            {
                drawingContext.Close();
                return;
            }
            #region Linha 

            //Pincel da linha
            if (_pen == null || _pen.Brush != Ligacao.Cor || _pen.Thickness != Ligacao.Espessura || EstiloDaLinhaAuxiliar != Ligacao.EstiloDaLinha)
            {
                // Rebuilt when there is no pen yet, or when colour (by reference), thickness or
                // dash style differs.
                _pen = new Pen(Ligacao.Cor, Ligacao.Espessura);
                EstiloDaLinhaAuxiliar = Ligacao.EstiloDaLinha;
                switch (Ligacao.EstiloDaLinha)
                {
                    case EstiloLinha.Tracejado:
                        // WPF dash arrays are in multiples of the pen thickness: with thickness 2,
                        // {5, 5} gives 10-unit dashes and 10-unit gaps.
                        _pen.DashStyle = new DashStyle(new double[] { 5, 5 }, 0);
                        break;
                    case EstiloLinha.Pontilhado:
                        _pen.DashStyle = new DashStyle(new double[] { 0, 4 }, 0);
                        break;
                    case EstiloLinha.PontoTracoPonto:
                        _pen.DashStyle = new DashStyle(new double[] { 0, 4, 0, 4, 6, 4 }, 0);
                        break;
                    case EstiloLinha.TracoPonto:
                        _pen.DashStyle = new DashStyle(new double[] { 4, 0, 4 }, 0);
                        break;
                    case EstiloLinha.LinhaCheia:
                    default:
                        // Unlisted styles fall back to a solid line.
                        _pen.DashStyle = DashStyles.Solid;
                        break;
                }
                // Freezing must follow the DashStyle assignment, since a frozen pen can no longer
                // be changed.
                _pen.Freeze();
            }

            //Pincel das setas
            if (_penSetas == null)
            {
                // Arrow outline pen, rebuilt only when the outline brush reference changes; its
                // width stays 1.
                _penSetas = new Pen(Ligacao.CorContornoSetas, 1);
                _penSetas.Freeze();
            }
            else if (_penSetas.Brush != Ligacao.CorContornoSetas)
            {
                _penSetas = new Pen(Ligacao.CorContornoSetas, 1);
                _penSetas.Freeze();
            }


            //Desenhar
            if (CantosVisuais.Count == 0)
            {
                // No corners: one leg from centre to centre, which may carry both arrowheads. The
                // empty reference point is not read when both ends are entities.
                DesenharSegmento(drawingContext, TipoObjeto.Entidade, EntidadeVisualA.PontoCentral, TipoObjeto.Entidade, EntidadeVisualB.PontoCentral, DesenharSetaA(), DesenharSetaB(), AlterandoStatusSelecionado, new Point());
            }
            else
            {
                // With corners, the first leg (A to the first corner) carries only the A arrow and
                // middle legs carry none. The last leg, drawn after the loop, carries only the B
                // arrow.
                for (int i = 0; i < CantosVisuais.Count; i++)
                {
                    if (i == 0)
                    {
                        // The first leg passes B's centre as reference. In DesenharSegmento's
                        // right-and-down case, the exit angle at A then follows the whole A-B
                        // direction rather than the leg.
                        DesenharSegmento(drawingContext, TipoObjeto.Entidade, EntidadeVisualA.PontoCentral, TipoObjeto.Canto, CantosVisuais[i].PontoDeReferencia, DesenharSetaA(), false, AlterandoStatusSelecionado, EntidadeVisualB.PontoCentral);
                    }
                    else
                    {
                        DesenharSegmento(drawingContext, TipoObjeto.Canto, CantosVisuais[i - 1].PontoDeReferencia, TipoObjeto.Canto, CantosVisuais[i].PontoDeReferencia, false, false, AlterandoStatusSelecionado, new Point());
                    }
                }
                // The last leg, from the last corner to B, passes A's centre for the same reason
                // at B's end.
                DesenharSegmento(drawingContext, TipoObjeto.Canto, CantosVisuais[CantosVisuais.Count - 1].PontoDeReferencia, TipoObjeto.Entidade, EntidadeVisualB.PontoCentral, false, DesenharSetaB(), AlterandoStatusSelecionado, EntidadeVisualA.PontoCentral);
            }


            #endregion Linha

            #region Etiqueta
            // Drawn after the lines so it covers them, at EtiquetaVisual.PosicaoTopLeft as it
            // stands. Among the methods here, only MovimentarHorizontalmente and
            // DesenharSegmento's event-box branch set that position.
            if (ExibirEtiqueta)
            {
                DesenharEtiqueta(drawingContext);
            }
            #endregion Etiqueta



            // Close before the corners redraw their own visuals.
            drawingContext.Close();

            // Each corner redraws itself after the link, so corner markers follow the current
            // line.
            foreach (var cv in CantosVisuais)
            {
                cv.Desenhar();
            }

        }

        /// <summary>
        /// True for "&lt;-" and "&lt;-&gt;". Any other value, null included, draws no arrow at A.
        /// </summary>
        public bool DesenharSetaA()
        {
            var direcao = Ligacao.Direcao;

            if (direcao == "<-" || direcao == "<->")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True for "-&gt;" and "&lt;-&gt;"; anything else draws no arrow at B.
        /// </summary>
        public bool DesenharSetaB()
        {
            var direcao = Ligacao.Direcao;

            if (direcao == "->" || direcao == "<->")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Draws one leg between two points, each an entity centre or a corner. Coordinates are
        /// first snapped down to one decimal. When neither entity is an event box, the relative
        /// position of the ends picks a branch. That branch finds where the leg crosses each entity
        /// outline, passes both points to LigacaoVisualHelper.CalcularPontosDaLigacao, and draws
        /// three pieces and the arrows. With an event box involved, only the arrow flags are used,
        /// and the line is laid out between the two entities directly. The DesenharSetaA and
        /// DesenharSetaB parameters shadow the methods of the same name.
        /// </summary>
        private void DesenharSegmento(DrawingContext drawingContext, TipoObjeto tipoObjetoInicial, Point pontoInicial, TipoObjeto tipoObjetoFinal, Point pontoFinal,
            bool DesenharSetaA, bool DesenharSetaB, Boolean AlterandoStatusSelecionado, WW.Point pontoRefAuxiliar)
        {


            #region Obter informações

            // MidpointRounding.ToNegativeInfinity rounds every value down, not only midpoints:
            // 100.04 becomes 100.0 and -2.31 becomes -2.4. Ends in the same 0.1 step therefore
            // compare as equal and take the level or vertical branches.
            pontoInicial = new Point(Math.Round(pontoInicial.X, 1, MidpointRounding.ToNegativeInfinity), Math.Round(pontoInicial.Y, 1, MidpointRounding.ToNegativeInfinity));
            pontoFinal = new Point(Math.Round(pontoFinal.X, 1, MidpointRounding.ToNegativeInfinity), Math.Round(pontoFinal.Y, 1, MidpointRounding.ToNegativeInfinity));
            pontoRefAuxiliar = new Point(Math.Round(pontoRefAuxiliar.X, 1, MidpointRounding.ToNegativeInfinity), Math.Round(pontoRefAuxiliar.Y, 1, MidpointRounding.ToNegativeInfinity));

            #endregion Obter informações

            #region DesenharSegmento
            // Neither entity is an event box: the outline-crossing path. Otherwise the final
            // branch handles it.
            if (EntidadeVisualA.TipoDeEntidade != TipoEntidade.CaixaDeEvento && EntidadeVisualB.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
            {

                // Start strictly left of end after snapping.
                if (pontoInicial.X < pontoFinal.X)
                {
                    // Start above end (Y grows downward). The leg runs right and down, leaving A
                    // at its lower right and entering B at its upper left.
                    if (pontoInicial.Y < pontoFinal.Y)
                    {
                        //reta formada por P1 e P2
                        double base_triangulo = 0;
                        double altura_triangulo = 0;
                        // The angles come from a triangle. When both ends are of the same kind, it
                        // is the leg itself. When the leg ends at a corner, it runs from A's
                        // centre to the reference point; when the leg starts at one, it runs from
                        // the reference point to B's centre. First and last legs thus meet the
                        // entities at the angle of the whole link.
                        if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Entidade || tipoObjetoInicial == TipoObjeto.Canto && tipoObjetoFinal == TipoObjeto.Canto)
                        {
                            base_triangulo = Math.Abs(pontoFinal.X - pontoInicial.X);
                            altura_triangulo = Math.Abs(pontoFinal.Y - pontoInicial.Y);
                        }
                        else if (tipoObjetoInicial == TipoObjeto.Entidade && tipoObjetoFinal == TipoObjeto.Canto)
                        {
                            base_triangulo = Math.Abs(pontoRefAuxiliar.X - pontoInicial.X);
                            altura_triangulo = Math.Abs(pontoRefAuxiliar.Y - pontoInicial.Y);
                        }
                        else if (tipoObjetoInicial == TipoObjeto.Canto && tipoObjetoFinal == TipoObjeto.Entidade)
                        {
                            base_triangulo = Math.Abs(pontoFinal.X - pontoRefAuxiliar.X);
                            altura_triangulo = Math.Abs(pontoFinal.Y - pontoRefAuxiliar.Y);
                        }


                        // Half the caption width, read even when the caption is hidden, plus half
                        // the box height and half the box height plus caption height. The caption
                        // hangs under the box, and these values give the corner angles that decide
                        // which edge the leg crosses.
                        double metade_largura_entidadeA = EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width / 2;
                        double metade_altura_entidadeA = ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2);
                        double metade_altura_mais_texto_altura_entidadeA = ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2) + EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height;
                        // tan_b is the slope dy/dx and tan_a its inverse. theta_b is the angle
                        // from the vertical and theta_a_b the angle from the horizontal, so the
                        // two add up to 90. Example: base 100 and height 50 give theta_b 63.43,
                        // theta_a_b 26.57, tan_b 0.5 and tan_a 2. A zero base or height gives an
                        // infinite tangent.
                        double tan_a = base_triangulo / altura_triangulo;
                        double tan_b = altura_triangulo / base_triangulo;
                        double theta_b = (Math.Atan2(base_triangulo, altura_triangulo) * 180 / Math.PI); //anguloB
                        // Example: a caption 60 wide and 15 high with box half height 20 gives
                        // theta_a = atan2(30, 35) = 40.6 and theta_c = atan2(30, 20) = 56.3. Past
                        // theta_c the leg leaves through the box rather than the caption.
                        double theta_a = (Math.Atan2(metade_largura_entidadeA, metade_altura_mais_texto_altura_entidadeA) * 180 / Math.PI); //anguloA base da etiqueta
                        double theta_c = (Math.Atan2(metade_largura_entidadeA, metade_altura_entidadeA) * 180 / Math.PI);   //anguloA topo da etiqueta
                        double theta_a_b = (Math.Atan2(altura_triangulo, base_triangulo) * 180 / Math.PI);  //angulo Ca

                        // Entity end: B's upper-left outline crossing. Corner end: the corner
                        // point as is.
                        if (tipoObjetoFinal == TipoObjeto.Entidade)
                        {
                            //PONTO FINAL --> INFERIOR DIREITO do PONTO FINAL                        
                            PontoFinal = PontoInicioLigacaoTopoEsquerda(EntidadeVisualB, theta_a_b, tan_b, DesenharSetaB);
                        }
                        else
                        {
                            PontoFinal = pontoFinal;
                        }

                        // Entity start: A's lower-right crossing, tested against the caption
                        // thresholds.
                        if (tipoObjetoInicial == TipoObjeto.Entidade)
                        {
                            //PONTO INCIAL --> SUPERIOR ESQUERDO do PONTO INICIAL                   
                            PontoInicial = PontoInicioLigacaoBaseDireita(EntidadeVisualA, theta_b, tan_b, tan_a, theta_a, theta_c, DesenharSetaA);
                        }
                        else
                        {
                            PontoInicial = pontoInicial;
                        }

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        // The stored ends become the inner ends of the first and last pieces;
                        // AdicionarCanto and the caption code read them later.
                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);

                        //desenhar setas nas pontas que indicam as direções

                        if (DesenharSetaA)
                        {
                            // A single link puts the A arrow at the outer end [0]; with parallel
                            // links it goes at [2]. 180 - theta_b points the tip up-left along the
                            // leg, toward A. Example: theta_b 63.43 gives 116.57.
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 180 - theta_b, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180 - theta_b, PontosParaDesenhar[2]);
                            }
                        }
                        // 270 + theta_a_b points the tip right-down toward B. Example: theta_a_b
                        // 26.57 gives 296.57.
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 270 + theta_a_b, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 270 + theta_a_b, PontosParaDesenhar[3]);
                            }
                        }

                    }
                    else if (pontoInicial.Y > pontoFinal.Y)
                    {
                        // Start left of and below the end, so the leg runs right and up. A is left
                        // at its upper right and B entered at its lower left, where B's caption
                        // matters. The angles here ignore the corner reference point.
                        double altura_triangulo = Math.Abs(pontoInicial.Y - pontoFinal.Y);
                        double base_triangulo = Math.Abs(pontoFinal.X - pontoInicial.X);
                        double metade_largura_entidadeB = EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width / 2;
                        double metade_altura_entidadeB = ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2);
                        double metade_altura_mais_texto_altura_entidadeB = ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2) + EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height;
                        double tan_a = (altura_triangulo / base_triangulo);
                        double tan_b = (base_triangulo / altura_triangulo);
                        // theta_a is measured from the horizontal and theta_b_a from the vertical.
                        // theta_b and theta_c are B's box and caption thresholds, theta_c the
                        // smaller.
                        double theta_a = (Math.Atan2(altura_triangulo, base_triangulo) * 180 / Math.PI); //angulo A
                        double theta_b = (Math.Atan2(metade_largura_entidadeB, metade_altura_entidadeB) * 180 / Math.PI); //anguloB borda de baixo da etiqueta
                        double theta_c = (Math.Atan2(metade_largura_entidadeB, metade_altura_mais_texto_altura_entidadeB) * 180 / Math.PI); //angulo B borda de cima da etiqueta
                        double theta_b_a = (Math.Atan2(base_triangulo, altura_triangulo) * 180 / Math.PI); //angulo da entidade A

                        // B end: lower-left crossing, passing theta_c and then theta_b as the two
                        // caption thresholds.
                        if (tipoObjetoFinal == TipoObjeto.Entidade)
                        {
                            //PONTO FINAL --> INFERIOR ESQUERDO do PONTO FINAL
                            PontoFinal = PontoInicioLigacaoBaseEsquerda(EntidadeVisualB, theta_b_a, tan_a, tan_b, theta_c, theta_b, DesenharSetaB);
                        }
                        else
                        {
                            PontoFinal = pontoFinal;
                        }

                        // A start: upper-right crossing.
                        if (tipoObjetoInicial == TipoObjeto.Entidade)
                        {
                            //PONTO INCIAL --> SUPERIOR DIREITO do PONTO INICIAL
                            PontoInicial = PontoInicioLigacaoTopoDireita(EntidadeVisualA, theta_a, tan_a, DesenharSetaA);
                        }
                        else
                        {
                            PontoInicial = pontoInicial;
                        }

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];

                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);


                        //desenhar setas nas pontas que indicam as direções

                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 90 - theta_a points the tip left-down, back toward A.
                                DesenharSeta(drawingContext, 90 - theta_a, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 90 - theta_a, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 180 + theta_b_a points the tip right-up, toward B.
                                DesenharSeta(drawingContext, 180 + theta_b_a, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180 + theta_b_a, PontosParaDesenhar[3]);
                            }
                        }

                    }
                    else
                    {
                        //caso especial em que um mas nao o outro entidde esta em um canto nos quais as casas para apartirdas para desenhar as linhas serão os pontos das bordas
                        double deslocamentoA = (tipoObjetoInicial == TipoObjeto.Entidade) ? ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Width : EntidadeVisualA.RectImagemExibicao.Width) / 2) : 0;
                        // Level ends: the start sits at A's right edge and the end at B's left
                        // edge, half a box width from each centre. Corner ends get no offset. The
                        // caption is not considered here.
                        double deslocamentoB = (tipoObjetoFinal == TipoObjeto.Entidade) ? ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Width : EntidadeVisualB.RectImagemExibicao.Width) / 2) : 0;
                        PontoInicial = new Point(pontoInicial.X + deslocamentoA, pontoInicial.Y);
                        PontoFinal = new Point(pontoFinal.X - deslocamentoB, pontoFinal.Y);

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);


                        //desenhar setas nas pontas que indicam as direções

                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // A tip at 90 points left toward A; the 270 tip below points right
                                // toward B.
                                DesenharSeta(drawingContext, 90, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 90, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 270, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 270, PontosParaDesenhar[3]);
                            }
                        }
                    }
                }
                else if (pontoInicial.X > pontoFinal.X)
                {
                    // Start right of and above the end, so the leg runs left and down. A is left
                    // at its lower left and B entered at its upper right.
                    if (pontoInicial.Y < pontoFinal.Y)
                    {
                        double base_triangulo = Math.Abs(pontoInicial.X - pontoFinal.X);
                        double altura_triangulo = Math.Abs(pontoFinal.Y - pontoInicial.Y);
                        double metade_largura_entidadeA = EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width / 2;
                        double metade_altura_entidadeA = ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2);
                        double metade_altura_mais_texto_altura_entidadeA = ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2) + EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height;
                        double tan_a = (base_triangulo / altura_triangulo);
                        double tan_b = (altura_triangulo / base_triangulo);
                        // theta_b is measured from the vertical and theta_b_a from the horizontal.
                        // theta_a and theta_c are A's box and caption thresholds, theta_c the
                        // smaller.
                        double theta_b = (Math.Atan2(base_triangulo, altura_triangulo) * 180 / Math.PI); //anguloB
                        double theta_a = (Math.Atan2(metade_largura_entidadeA, metade_altura_entidadeA) * 180 / Math.PI); //anguloA topo da etiqueta
                        double theta_c = (Math.Atan2(metade_largura_entidadeA, metade_altura_mais_texto_altura_entidadeA) * 180 / Math.PI); //anguloA base da etiqueta
                        double theta_b_a = (Math.Atan2(altura_triangulo, base_triangulo) * 180 / Math.PI);  //angulo Ca

                        // B end: upper-right crossing with the slope tan_b.
                        if (tipoObjetoFinal == TipoObjeto.Entidade)
                        {
                            //PONTO FINAL --> TOPO DIREITO do PONTO FINAL                                       
                            PontoFinal = PontoInicioLigacaoTopoDireita(EntidadeVisualB, theta_b_a, tan_b, DesenharSetaB);
                        }
                        else
                        {
                            PontoFinal = pontoFinal;
                        }

                        // A start: lower-left crossing, caption thresholds theta_c then theta_a.
                        if (tipoObjetoInicial == TipoObjeto.Entidade)
                        {
                            //PONTO INCIAL --> INFERIOR ESQUERDO do PONTO INICIAL
                            PontoInicial = PontoInicioLigacaoBaseEsquerda(EntidadeVisualA, theta_b, tan_b, tan_a, theta_c, theta_a, DesenharSetaA);
                        }
                        else
                        {
                            PontoInicial = pontoInicial;
                        }

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);


                        //desenhar setas nas pontas que indicam as direções

                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 180 + theta_b points right-up toward A.
                                DesenharSeta(drawingContext, 180 + theta_b, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180 + theta_b, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 90 - theta_b_a points left-down toward B.
                                DesenharSeta(drawingContext, 90 - theta_b_a, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 90 - theta_b_a, PontosParaDesenhar[3]);
                            }
                        }

                    }
                    else if (pontoInicial.Y > pontoFinal.Y)
                    {
                        // Start right of and below the end, so the leg runs left and up. A is left
                        // at its upper left and B entered at its lower right, where B's caption
                        // is.
                        double altura_triangulo = Math.Abs(pontoInicial.Y - pontoFinal.Y);
                        double base_triangulo = Math.Abs(pontoInicial.X - pontoFinal.X);
                        double metade_largura_entidadeB = EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width / 2;
                        double metade_altura_entidadeB = ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2);
                        double metade_altura_mais_texto_altura_entidadeB = ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2) + EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height;
                        double tan_a = (altura_triangulo / base_triangulo);
                        double tan_b = (base_triangulo / altura_triangulo);
                        double theta_a = (Math.Atan2(altura_triangulo, base_triangulo) * (180 / Math.PI)); //anguloA
                        double theta_b = (Math.Atan2(metade_largura_entidadeB, metade_altura_entidadeB) * (180 / Math.PI)); //anguloB borda de baixo da etiqueta
                        double theta_c = (Math.Atan2(metade_largura_entidadeB, metade_altura_mais_texto_altura_entidadeB) * (180 / Math.PI)); //angulo B topo da etiqueta
                        double theta_a_b = (Math.Atan2(base_triangulo, altura_triangulo) * (180 / Math.PI)); //angulo da entidade A

                        // B end: lower-right crossing with thresholds theta_c then theta_b.
                        if (tipoObjetoFinal == TipoObjeto.Entidade)
                        {
                            //PONTO FINAL --> INFERIOR DIREITO do PONTO FINAL
                            PontoFinal = PontoInicioLigacaoBaseDireita(EntidadeVisualB, theta_a_b, tan_a, tan_b, theta_c, theta_b, DesenharSetaB);
                        }

                        else
                        {
                            PontoFinal = pontoFinal;
                        }

                        // A start: upper-left crossing with the slope tan_a.
                        if (tipoObjetoInicial == TipoObjeto.Entidade)
                        {
                            //PONTO INCIAL --> SUPERIOR ESQUERDO do PONTO INICIAL
                            PontoInicial = PontoInicioLigacaoTopoEsquerda(EntidadeVisualA, theta_a, tan_a, DesenharSetaA);
                        }
                        else
                        {
                            PontoInicial = pontoInicial;
                        }

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);




                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 270 + theta_a points right-down toward A.
                                DesenharSeta(drawingContext, 270 + theta_a, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 270 + theta_a, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 180 - theta_a_b points up-left toward B.
                                DesenharSeta(drawingContext, 180 - theta_a_b, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180 - theta_a_b, PontosParaDesenhar[3]);
                            }
                        }
                    }
                    else
                    {
                        //CASO ESPECIAL EM QUE UM MAS NAO O OUTRO ENTIDDE ESTA EM UM CANTO NOS QUAL AS CASAS PARA APARTIR PARA DESENHAR SERÃO OS PONTOS DAS BORDAS
                        double deslocamentoA = (tipoObjetoInicial == TipoObjeto.Entidade) ? ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Width : EntidadeVisualA.RectImagemExibicao.Width) / 2) : 0;
                        // Level and leftward: the start sits at A's left edge and the end at B's
                        // right edge.
                        double deslocamentoB = (tipoObjetoFinal == TipoObjeto.Entidade) ? ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Width : EntidadeVisualB.RectImagemExibicao.Width) / 2) : 0;
                        PontoInicial = new Point(pontoInicial.X - deslocamentoA, pontoInicial.Y);
                        PontoFinal = new Point(pontoFinal.X + deslocamentoB, pontoFinal.Y);

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);




                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 270 points right toward A; the 90 tip below points left toward
                                // B.
                                DesenharSeta(drawingContext, 270, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 270, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 90, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 90, PontosParaDesenhar[3]);
                            }
                        }
                    }

                }
                else
                {
                    //caso especial em que um mas nao o outro entidde esta em um canto nos quais as casas para apartirdas para desenhar as linhas serão os pontos das bordas
                    double deslocamentoA = (tipoObjetoInicial == TipoObjeto.Entidade) ? ((EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2) : 0;
                    // Same X: a vertical leg. deslocamentoA and deslocamentoC are half box
                    // heights, and deslocamentoB and deslocamentoD are caption heights (0 when
                    // hidden); each is 0 at a corner end. The caption offset is added only on an
                    // entity's lower side. Example: A centre (300,100), half height 30 and caption
                    // 15, with B centre (300,300) and half height 30, give a start of (300,145)
                    // and an end of (300,270).
                    double deslocamentoB = (tipoObjetoInicial == TipoObjeto.Entidade) ? ((EntidadeVisualA.ExibirEtiqueta) ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height : 0) : 0;

                    double deslocamentoC = (tipoObjetoFinal == TipoObjeto.Entidade) ? ((EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2) : 0;
                    double deslocamentoD = (tipoObjetoFinal == TipoObjeto.Entidade) ? ((EntidadeVisualB.ExibirEtiqueta) ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height : 0) : 0;
                    // A above B; equal Y also falls to the else branch below.
                    if (pontoInicial.Y < pontoFinal.Y)
                    {
                        PontoInicial = new Point(pontoInicial.X, pontoInicial.Y + deslocamentoA + deslocamentoB);
                        PontoFinal = new Point(pontoFinal.X, pontoFinal.Y - deslocamentoC);

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);



                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 180 points up toward A; 0 points down toward B.
                                DesenharSeta(drawingContext, 180, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 0, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 0, PontosParaDesenhar[3]);
                            }
                        }
                    }
                    else
                    {
                        // A below B: the start sits at A's top and the end under B's box and
                        // caption.
                        PontoInicial = new Point(pontoInicial.X, pontoInicial.Y - deslocamentoA);
                        PontoFinal = new Point(pontoFinal.X, pontoFinal.Y + deslocamentoC + deslocamentoD);

                        //Refazer os pontos que devem ser desenhados nas linhas 

                        PontosParaDesenhar = LigacaoVisualHelper.CalcularPontosDaLigacao(this, PontoInicial, tipoObjetoInicial, PontoFinal, tipoObjetoFinal);

                        PontoInicial = PontosParaDesenhar[1];
                        PontoFinal = PontosParaDesenhar[4];


                        //PONTO ALTERADO DO FINAL = PONTO FINAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //PONTO ALTERADO DO INICIAL = PONTO INCIAL DO TRIANGULO COM ALTERAÇÕES NO SENTIDO DE DESLOCAMENTO

                        //desenhar as linhas

                        //desenhar a linha para o segmento A - B

                        //desenhar o primeiro segmento da linha

                        drawingContext.DrawLine(_pen, PontosParaDesenhar[0], PontosParaDesenhar[1]);

                        //desenhar o segundo segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[2], PontosParaDesenhar[3]);

                        //desenhar o terceiro segmento da linha
                        drawingContext.DrawLine(_pen, PontosParaDesenhar[4], PontosParaDesenhar[5]);


                        if (DesenharSetaA)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                // 0 points down toward A; 180 points up toward B.
                                DesenharSeta(drawingContext, 0, PontosParaDesenhar[0]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 0, PontosParaDesenhar[2]);
                            }
                        }
                        if (DesenharSetaB)
                        {
                            if (UnicaLigacaoEntreAeB)
                            {
                                DesenharSeta(drawingContext, 180, PontosParaDesenhar[5]);
                            }
                            else
                            {
                                DesenharSeta(drawingContext, 180, PontosParaDesenhar[3]);
                            }
                        }
                    }

                }


            }
            else
            {

                // Indicator circle radii, as in MovimentarHorizontalmente.
                double deslocamentoSeta1 = (EntidadeVisualA.EspessuraLinhaDeTema / 2) + 3;
                double deslocamentoSeta2 = (EntidadeVisualB.EspessuraLinhaDeTema / 2) + 3;
                // Set when an end is placed at a box or caption edge instead of the circle level.
                // pontoSeta then holds the circle-level point that the circle is placed from.
                bool criouPontoA = false;
                bool criouPontoB = false;
                Point pontoSeta1 = new Point();
                Point pontoSeta2 = new Point();

                #region Obter informações

                // Arrow gap at each end that carries an arrow; same formula as
                // MovimentarHorizontalmente.
                double deslocamentoContornoA = 0;
                double deslocamentoContornoB = 0;
                if (DesenharSetaA)
                {
                    deslocamentoContornoA = (4 + (Ligacao.Espessura / 1.5)) * 2;
                }
                if (DesenharSetaB)
                {
                    deslocamentoContornoB = (4 + (Ligacao.Espessura / 1.5)) * 2;
                }

                #endregion

                //Desenhar
                if (EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento && EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {

                    //entidade A
                    double metadeAlturaEntidadeA = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2;
                    // Both ends are event boxes. The layout matches MovimentarHorizontalmente,
                    // except that a B end inside B's width stops at B's top edge without the
                    // circle radius.
                    double metadeLarguraEntidadeA = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Width : EntidadeVisualA.RectImagemExibicao.Width) / 2;
                    double alturaTextoEntidadeA = EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height : 0;
                    // Circle level: box top plus two thirds of its height, taken from
                    // RectImagemExibicao even when the entity is highlighted.
                    double yMeioEntidadeA = EntidadeVisualA.RectImagemExibicao.Y + EntidadeVisualA.RectImagemExibicao.Height / 1.5;
                    double metadeLarguraTextoEntidadeA = (EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                    //entidade B
                    double metadeAlturaEntidadeB = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2;
                    double metadeLarguraEntidadeB = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Width : EntidadeVisualB.RectImagemExibicao.Width) / 2;
                    double alturaTextoEntidadeB = EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height : 0;
                    double yMeioEntidadeB = EntidadeVisualB.RectImagemExibicao.Y + EntidadeVisualB.RectImagemExibicao.Height / 1.5;
                    double metadeLarguraTextoEntidadeB = (EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                    Point pontoPassagemLigacaoEntidadeA = EntidadeVisualA.PontoCentral;
                    Point pontoPassagemLigacaoEntidadeB = EntidadeVisualB.PontoCentral;
                    // Both stored ends at (0,0) means the link was never placed, so it starts from
                    // the centres. Otherwise the X of the last stored ends sets the line's X.
                    if (PontoInicial.Equals(PontoFinal) && PontoInicial.X == 0 && PontoInicial.Y == 0)
                    {
                        PontoInicial = EntidadeVisualA.PontoCentral;
                        PontoFinal = EntidadeVisualB.PontoCentral;
                    }

                    Point pontoInicialAlterado;
                    // A above B; the line's X is PontoFinal.X from the previous draw.
                    if (pontoPassagemLigacaoEntidadeA.Y < pontoPassagemLigacaoEntidadeB.Y)
                    {
                        if (metadeLarguraTextoEntidadeA > metadeLarguraEntidadeA)
                        {
                            if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraTextoEntidadeA &&
                                PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraTextoEntidadeA)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + alturaTextoEntidadeA + deslocamentoContornoA);
                                criouPontoA = true;
                                // The circle-level point is kept so the circle stays at yMeio even
                                // though the line now ends at the caption.
                                pontoSeta1 = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                            }

                        }
                        else
                        {
                            if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraTextoEntidadeA &&
                                PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraTextoEntidadeA)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + alturaTextoEntidadeA + deslocamentoContornoA);
                                criouPontoA = true;
                                pontoSeta1 = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraEntidadeA &&
                                PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraEntidadeA)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y + metadeAlturaEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                                criouPontoA = true;
                                pontoSeta1 = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, yMeioEntidadeA + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                        }
                        PontoInicial = pontoInicialAlterado;
                        Point pontoFinalAlterado;
                        if (PontoFinal.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraEntidadeB &&
                                PontoFinal.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraEntidadeB)
                        {

                            // Inside B's width: the end sits at B's top edge minus the arrow gap.
                            pontoFinalAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeB.Y - metadeAlturaEntidadeB - deslocamentoContornoB);
                            criouPontoB = true;
                            pontoSeta2 = new Point(PontoFinal.X, yMeioEntidadeB - deslocamentoSeta2 - deslocamentoContornoB);

                        }
                        else
                        {
                            pontoFinalAlterado = new Point(PontoFinal.X, yMeioEntidadeB - deslocamentoSeta2 - deslocamentoContornoB);
                        }
                        PontoFinal = pontoFinalAlterado;




                        //Desenhar a linha
                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);


                        //circulos indicadores
                        if (!criouPontoA)
                        {
                            // Both formulas reduce to yMeio + 0.5. Without the flag,
                            // PontoInicial.Y is yMeio + radius + gap; with it, pontoSeta1.Y holds
                            // the same value. Example: yMeio 140, radius 5 and gap 12 give 157 - 5
                            // - 12 + 0.5 = 140.5.
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, PontoInicial.Y - deslocamentoSeta1 - deslocamentoContornoA + 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, pontoSeta1.Y - deslocamentoSeta1 - deslocamentoContornoA + 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }
                        // Likewise, the B circle always lands at B's yMeio - 0.5.
                        if (!criouPontoB)
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, PontoFinal.Y + deslocamentoSeta2 + deslocamentoContornoB - 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, pontoSeta2.Y + deslocamentoSeta2 + deslocamentoContornoB - 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }


                        // A tip at 180 points up toward A; one at 0 points down toward B.
                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 180, PontoInicial);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 0, PontoFinal);
                        }



                    }
                    else
                    {
                        // A level with or below B: same layout as MovimentarHorizontalmente's
                        // second branch, with the start under B and the end over A.
                        if (metadeLarguraTextoEntidadeB > metadeLarguraEntidadeB)
                        {
                            if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraTextoEntidadeB &&
                                PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraTextoEntidadeB)
                            {
                                pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + alturaTextoEntidadeB + deslocamentoContornoB);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoInicial.X, yMeioEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                        }
                        else
                        {

                            if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraTextoEntidadeB &&
                                PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraTextoEntidadeB)
                            {
                                pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + alturaTextoEntidadeB + deslocamentoContornoB);
                            }
                            else if (PontoInicial.X > pontoPassagemLigacaoEntidadeB.X - metadeLarguraEntidadeB &&
                                PontoInicial.X < pontoPassagemLigacaoEntidadeB.X + metadeLarguraEntidadeB)
                            {
                                pontoInicialAlterado = new Point(PontoInicial.X, pontoPassagemLigacaoEntidadeB.Y + metadeAlturaEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoInicial.X, yMeioEntidadeB + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                        }

                        PontoInicial = pontoInicialAlterado;
                        Point pontoFinalAlterado;
                        if (PontoFinal.X > pontoPassagemLigacaoEntidadeA.X - metadeLarguraEntidadeA &&
                            PontoFinal.X < pontoPassagemLigacaoEntidadeA.X + metadeLarguraEntidadeA)
                        {
                            pontoFinalAlterado = new Point(PontoFinal.X, pontoPassagemLigacaoEntidadeA.Y - metadeAlturaEntidadeA - deslocamentoSeta1 - deslocamentoContornoA);
                        }
                        else
                        {
                            pontoFinalAlterado = new Point(PontoFinal.X, yMeioEntidadeA - deslocamentoSeta1 - deslocamentoContornoA);
                        }
                        PontoFinal = pontoFinalAlterado;

                        //Desenhar a linha
                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                        //circulos indicadores
                        drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, yMeioEntidadeA - 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        // Circles at A's yMeio minus 0.5 and B's yMeio plus 0.5, each at the X of
                        // a stored end.
                        drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, yMeioEntidadeB + 0.5), deslocamentoSeta2, deslocamentoSeta2);

                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 0, PontoFinal);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 180, PontoInicial);
                        }



                    }

                }
                else if (EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento && EntidadeVisualB.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
                {
                    // Only A is an event box. The ends are reset to the centres each time, so
                    // earlier stored points play no part, and the line runs at B's centre X.
                    PontoInicial = EntidadeVisualA.PontoCentral;
                    PontoFinal = EntidadeVisualB.PontoCentral;


                    // A's box and caption sizes carry the suffix 1; B's carry the suffix 2.
                    double alturaMetadeEntidade1 = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2;
                    double larguraMetadeEntidade1 = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Width : EntidadeVisualA.RectImagemExibicao.Width) / 2;
                    double alturaTexto1 = EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height : 0;
                    double yMeio1 = EntidadeVisualA.RectImagemExibicao.Y + EntidadeVisualA.RectImagemExibicao.Height / 1.5;
                    double metadeLargura1 = (EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                    double alturaMetadeEntidade2 = 0;
                    double alturaTexto2 = 0;
                    if (EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        alturaMetadeEntidade2 = EntidadeVisualB.RectCaixaDeEvento.Height / 2;
                    }
                    else
                    {
                        // B's half height; its caption height is used only when B is above A.
                        alturaMetadeEntidade2 = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2;
                        alturaTexto2 = EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height : 0;
                    }
                    Point pontoInicialAlterado;
                    //descenhar linha de A para B
                    if (PontoInicial.Y < PontoFinal.Y)
                    {
                        // A above B: the start goes below A by the same three-way span test; the
                        // end goes above B by half its height and the arrow gap.
                        if (metadeLargura1 > larguraMetadeEntidade1)
                        {
                            if (PontoFinal.X > PontoInicial.X - metadeLargura1 && PontoFinal.X < PontoInicial.X + metadeLargura1)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, PontoInicial.Y + alturaMetadeEntidade1 + alturaTexto1 + deslocamentoContornoA);
                                criouPontoA = true;
                                pontoSeta1 = new Point(PontoFinal.X, yMeio1 + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, yMeio1 + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                        }
                        else
                        {
                            if (PontoFinal.X > PontoInicial.X - metadeLargura1 && PontoFinal.X < PontoInicial.X + metadeLargura1)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, PontoInicial.Y + alturaMetadeEntidade1 + alturaTexto1 + deslocamentoContornoA);
                                criouPontoA = true;
                                pontoSeta1 = new Point(PontoFinal.X, yMeio1 + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else if (PontoFinal.X > PontoInicial.X - larguraMetadeEntidade1 && PontoFinal.X < PontoInicial.X + larguraMetadeEntidade1)
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, PontoInicial.Y + alturaMetadeEntidade1 + deslocamentoSeta1 + deslocamentoContornoA);
                                criouPontoA = true;
                                pontoSeta1 = new Point(PontoFinal.X, yMeio1 + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                            else
                            {
                                pontoInicialAlterado = new Point(PontoFinal.X, yMeio1 + deslocamentoSeta1 + deslocamentoContornoA);
                            }
                        }

                        // A plain stop at B's top edge less the gap, with no span test on B.
                        Point pontoFinalAlterado = new Point(PontoFinal.X, PontoFinal.Y - alturaMetadeEntidade2 - deslocamentoContornoB);
                        //alterar pontos da ligacao
                        PontoInicial = pontoInicialAlterado;
                        PontoFinal = pontoFinalAlterado;

                        //desenhar a linha

                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                        // The circle sits at A's yMeio + 0.5 either way, as in the both-boxes
                        // branch.
                        if (!criouPontoA)
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, PontoInicial.Y - deslocamentoSeta1 - deslocamentoContornoA + 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, pontoSeta1.Y - deslocamentoSeta1 - deslocamentoContornoA + 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }


                        // 180 points up toward A; 0 points down toward B.
                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 180, PontoInicial);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 0, PontoFinal);
                        }



                    }
                    else
                    {
                        // A below B. The start sits above A's top when B's X is within A's width,
                        // else above A's circle level. The end sits below B's box and caption.
                        if (PontoFinal.X > PontoInicial.X - larguraMetadeEntidade1 && PontoFinal.X < PontoInicial.X + larguraMetadeEntidade1)
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, PontoInicial.Y - alturaMetadeEntidade1 - deslocamentoSeta1 - deslocamentoContornoA);
                            criouPontoA = true;
                            pontoSeta1 = new Point(PontoFinal.X, yMeio1 - deslocamentoSeta1 - deslocamentoContornoA);
                        }
                        else
                        {
                            pontoInicialAlterado = new Point(PontoFinal.X, yMeio1 - deslocamentoSeta1 - deslocamentoContornoA);
                        }


                        Point pontoFinalAlterado = new Point(PontoFinal.X, PontoFinal.Y + alturaMetadeEntidade2 + alturaTexto2 + deslocamentoContornoB);
                        //alterar pontos da ligacao
                        PontoInicial = pontoInicialAlterado;
                        PontoFinal = pontoFinalAlterado;

                        //desenhar a linha

                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                        // The circle sits at A's yMeio - 0.5 either way.
                        if (!criouPontoA)
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, PontoInicial.Y + deslocamentoSeta1 + deslocamentoContornoA - 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoInicial.X, pontoSeta1.Y + deslocamentoSeta1 + deslocamentoContornoA - 0.5), deslocamentoSeta1, deslocamentoSeta1);
                        }




                        // A is below: 0 points down toward A and 180 up toward B.
                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 0, PontoInicial);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 180, PontoFinal);
                        }
                    }
                }
                else if (EntidadeVisualA.TipoDeEntidade != TipoEntidade.CaixaDeEvento && EntidadeVisualB.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    // Only B is an event box: a mirror of the case above with roles swapped. The
                    // suffix 1 now marks B's sizes and 2 marks A's, and the line runs at A's
                    // centre X.
                    PontoInicial = EntidadeVisualA.PontoCentral;
                    PontoFinal = EntidadeVisualB.PontoCentral;

                    double alturaMetadeEntidade1 = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Height : EntidadeVisualB.RectImagemExibicao.Height) / 2;
                    double larguraMetadeEntidade1 = (EntidadeVisualB.Destacado ? EntidadeVisualB.RectDestaque.Width : EntidadeVisualB.RectImagemExibicao.Width) / 2;
                    double alturaTexto1 = EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Height : 0;
                    double yMeio1 = EntidadeVisualB.RectImagemExibicao.Y + EntidadeVisualB.RectImagemExibicao.Height / 1.5;
                    double metadeLargura1 = (EntidadeVisualB.ExibirEtiqueta ? EntidadeVisualB.EtiquetaVisual.TextoFormatado.Width : 0) / 2;

                    double alturaMetadeEntidade2 = 0;
                    double alturaTexto2 = 0;
                    if (EntidadeVisualA.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                    {
                        alturaMetadeEntidade2 = EntidadeVisualA.RectCaixaDeEvento.Height / 2;
                    }
                    else
                    {
                        alturaMetadeEntidade2 = (EntidadeVisualA.Destacado ? EntidadeVisualA.RectDestaque.Height : EntidadeVisualA.RectImagemExibicao.Height) / 2;
                        alturaTexto2 = EntidadeVisualA.ExibirEtiqueta ? EntidadeVisualA.EtiquetaVisual.TextoFormatado.Height : 0;
                    }
                    Point pontoFinalAlterado;
                    //descenhar linha de A para B
                    if (PontoFinal.Y < PontoInicial.Y)
                    {
                        if (metadeLargura1 > larguraMetadeEntidade1)
                        {
                            if (PontoInicial.X > PontoFinal.X - metadeLargura1 && PontoInicial.X < PontoFinal.X + metadeLargura1)
                            {
                                pontoFinalAlterado = new Point(PontoInicial.X, PontoFinal.Y + alturaMetadeEntidade1 + alturaTexto1 + deslocamentoContornoB);
                                criouPontoB = true;
                                pontoSeta2 = new Point(PontoInicial.X, yMeio1 + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                            else
                            {
                                pontoFinalAlterado = new Point(PontoInicial.X, yMeio1 + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                        }
                        else
                        {
                            if (PontoInicial.X > PontoFinal.X - metadeLargura1 && PontoInicial.X < PontoFinal.X + metadeLargura1)
                            {
                                pontoFinalAlterado = new Point(PontoInicial.X, PontoFinal.Y + alturaMetadeEntidade1 + alturaTexto1 + deslocamentoContornoB);
                                criouPontoB = true;
                                pontoSeta2 = new Point(PontoInicial.X, yMeio1 + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                            else if (PontoInicial.X > PontoFinal.X - larguraMetadeEntidade1 && PontoInicial.X < PontoFinal.X + larguraMetadeEntidade1)
                            {
                                pontoFinalAlterado = new Point(PontoInicial.X, PontoFinal.Y + alturaMetadeEntidade1 + deslocamentoSeta2 + deslocamentoContornoB);
                                criouPontoB = true;
                                pontoSeta2 = new Point(PontoInicial.X, yMeio1 + deslocamentoSeta2 + deslocamentoContornoB);
                            }
                            else
                            {
                                pontoFinalAlterado = new Point(PontoInicial.X, yMeio1 + deslocamentoSeta2 + deslocamentoContornoB);
                            }

                        }

                        Point pontoInicialAlterado = new Point(PontoInicial.X, PontoInicial.Y - alturaMetadeEntidade2 - deslocamentoContornoA);
                        //alterar pontos da ligacao
                        PontoInicial = pontoInicialAlterado;
                        PontoFinal = pontoFinalAlterado;

                        //desenhar a linha

                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                        // The circle sits at B's yMeio + 0.5 either way.
                        if (!criouPontoB)
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, PontoFinal.Y - deslocamentoSeta2 - deslocamentoContornoB + 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, pontoSeta2.Y - deslocamentoSeta2 - deslocamentoContornoB + 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }




                        // 0 points down toward A, which is below; 180 points up toward B.
                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 0, PontoInicial);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 180, PontoFinal);
                        }



                    }
                    else
                    {
                        // B below A: the end sits above B's top or circle level, and the start
                        // below A's box and caption.
                        if (PontoInicial.X > PontoFinal.X - larguraMetadeEntidade1 && PontoInicial.X < PontoFinal.X + larguraMetadeEntidade1)
                        {
                            pontoFinalAlterado = new Point(PontoInicial.X, PontoFinal.Y - alturaMetadeEntidade1 - deslocamentoSeta2 - deslocamentoContornoB);
                            criouPontoB = true;
                            pontoSeta2 = new Point(PontoInicial.X, yMeio1 - deslocamentoSeta2 - deslocamentoContornoB);
                        }
                        else
                        {
                            pontoFinalAlterado = new Point(PontoInicial.X, yMeio1 - deslocamentoSeta2 - deslocamentoContornoB);
                        }

                        Point pontoInicialAlterado = new Point(PontoInicial.X, PontoInicial.Y + alturaMetadeEntidade2 + alturaTexto2 + deslocamentoContornoA);
                        //alterar pontos da ligacao
                        PontoInicial = pontoInicialAlterado;
                        PontoFinal = pontoFinalAlterado;

                        //desenhar a linha

                        drawingContext.DrawLine(_pen, PontoInicial, PontoFinal);

                        // The circle sits at B's yMeio - 0.5 either way.
                        if (!criouPontoB)
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, PontoFinal.Y + deslocamentoSeta2 + deslocamentoContornoB - 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }
                        else
                        {
                            drawingContext.DrawEllipse(Ligacao.Cor, _pen, new Point(PontoFinal.X, pontoSeta2.Y + deslocamentoSeta2 + deslocamentoContornoB - 0.5), deslocamentoSeta2, deslocamentoSeta2);
                        }


                        // 180 points up toward A; 0 points down toward B.
                        if (DesenharSetaA)
                        {
                            DesenharSeta(drawingContext, 180, PontoInicial);
                        }
                        if (DesenharSetaB)
                        {
                            DesenharSeta(drawingContext, 0, PontoFinal);
                        }
                    }
                }


                //ETIQUETA //ImagemETIQUETA
                var metadeEtiqueta = App.Graphics.MeasureString(EtiquetaVisual.TextoFormatado.Text, EtiquetaVisual.SDFonte, 0, System.Drawing.StringFormat.GenericTypographic);
                // Caption centred on the line's midpoint, as in MovimentarHorizontalmente.
                // Desenhar draws it later through DesenharEtiqueta when it is shown.
                EtiquetaVisual.PosicaoTopLeft = new Point
                {
                    X = Math.Min(PontoInicial.X, PontoFinal.X) + Math.Abs(PontoInicial.X - PontoFinal.X) / 2 - (metadeEtiqueta.Width / 2),
                    Y = Math.Min(PontoInicial.Y, PontoFinal.Y) + Math.Abs(PontoInicial.Y - PontoFinal.Y) / 2 - (metadeEtiqueta.Height / 2),
                };
            }
            #endregion DesenharSegmento


        }

        /// <summary>
        /// Point where a line from the centre toward the upper left, at angulo degrees from the
        /// horizontal with slope tangente, crosses the entity outline. Below the switch angle it
        /// crosses the left side: X = centre - half width, Y = centre - tangente * half width.
        /// Above it, the line crosses the top: Y = centre - half height, X = centre - half height /
        /// tangente. Angles of 0, 90 or more return (0,0). compensacaoSeta is 0, so the variacao
        /// terms add nothing, and the caption is not considered.
        /// </summary>
        private Point PontoInicioLigacaoTopoEsquerda(EntidadeVisual entidadeVisual, double angulo, double tangente, bool DesenharSeta)
        {
            Point resposta = new Point();
            double compensacaoSeta = 0;

            if (angulo != 0 && angulo != 90)
            {

                // Event boxes use RectCaixaDeEvento and switch at their own diagonal. Example: an
                // 80 by 40 box switches at atan2(20, 40) = 26.57; angle 20 with slope 0.364 gives
                // (cx - 40, cy - 14.56).
                if (entidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    double metadeAlturaCx = entidadeVisual.RectCaixaDeEvento.Height / 2;
                    double metadeLarguraCx = entidadeVisual.RectCaixaDeEvento.Width / 2;
                    double anguloAltLarg = (Math.Atan2(metadeAlturaCx, metadeLarguraCx) * (180 / Math.PI));

                    if (angulo <= anguloAltLarg)
                    {
                        double variacaoL = (Math.Cos(angulo * (Math.PI / 180))) * compensacaoSeta;

                        metadeLarguraCx = metadeLarguraCx + variacaoL;
                        resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraCx, entidadeVisual.PontoCentral.Y - tangente * metadeLarguraCx);
                    }
                    else if (angulo < 90)
                    {
                        double variacaoA = (Math.Cos((90 - angulo) * (Math.PI / 180))) * compensacaoSeta;
                        metadeAlturaCx = metadeAlturaCx + variacaoA;
                        resposta = new Point(entidadeVisual.PontoCentral.X - metadeAlturaCx / tangente, entidadeVisual.PontoCentral.Y - metadeAlturaCx);
                    }
                }
                else
                {
                    // Other entities switch at 45 degrees whatever their proportions and use
                    // RectDestaque while highlighted. Example: angle 60 with slope 1.732 and half
                    // height 20 gives (cx - 11.55, cy - 20).
                    if (angulo <= 45)
                    {
                        double variacaoL = (Math.Cos(angulo * (Math.PI / 180))) * compensacaoSeta;
                        double metadeLarguraCx = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Width : entidadeVisual.RectImagemExibicao.Width) / 2) + variacaoL;
                        resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraCx, entidadeVisual.PontoCentral.Y - tangente * metadeLarguraCx);
                    }
                    else if (angulo < 90)
                    {
                        double variacaoA = (Math.Cos((90 - angulo) * (Math.PI / 180))) * compensacaoSeta;
                        double metadeAlturaCx = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Height : entidadeVisual.RectImagemExibicao.Height) / 2) + variacaoA;
                        resposta = new Point(entidadeVisual.PontoCentral.X - metadeAlturaCx / tangente, entidadeVisual.PontoCentral.Y - metadeAlturaCx);
                    }
                }
            }

            return resposta;
        }

        /// <summary>
        /// Mirror of PontoInicioLigacaoTopoEsquerda on the right side. X grows by the half width,
        /// or by the half height / tan_beta, while Y rises by the matching amount. tan_beta is the
        /// slope dy/dx that the callers pass.
        /// </summary>
        private Point PontoInicioLigacaoTopoDireita(EntidadeVisual entidadeVisual, double angulo, double tan_beta, bool DesenharSeta)
        {
            Point resposta = new Point();
            double compensacaoSeta = 0;

            // Angles of 0, 90 or more return (0,0).
            if (angulo != 0 && angulo != 90)
            {

                if (entidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
                {
                    double metadeAlturaCx = entidadeVisual.RectCaixaDeEvento.Height / 2;
                    double metadeLarguraCx = entidadeVisual.RectCaixaDeEvento.Width / 2;
                    // Event boxes switch between side and top at their own diagonal; other
                    // entities switch at 45.
                    double anguloAltLarg = Math.Atan2(metadeAlturaCx, metadeLarguraCx) * 180 / Math.PI;

                    if (angulo <= anguloAltLarg)
                    {
                        double variacaoL = (Math.Cos(angulo * (Math.PI / 180))) * compensacaoSeta;
                        metadeLarguraCx = metadeLarguraCx + variacaoL;
                        resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraCx, entidadeVisual.PontoCentral.Y - tan_beta * metadeLarguraCx);
                    }
                    else if (angulo < 90)
                    {
                        double variacaoA = (Math.Cos((90 - angulo) * (Math.PI / 180))) * compensacaoSeta;
                        metadeAlturaCx = metadeAlturaCx + variacaoA;
                        resposta = new Point(entidadeVisual.PontoCentral.X + metadeAlturaCx / tan_beta, entidadeVisual.PontoCentral.Y - metadeAlturaCx);
                    }
                }
                else
                {
                    if (angulo <= 45)
                    {
                        double variacaoL = (Math.Cos(angulo * (Math.PI / 180))) * compensacaoSeta;
                        double metadeLarguraCx = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Width : entidadeVisual.RectImagemExibicao.Width) / 2) + variacaoL;
                        resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraCx, entidadeVisual.PontoCentral.Y - tan_beta * metadeLarguraCx);
                    }
                    else if (angulo < 90)
                    {
                        double variacaoA = (Math.Cos((90 - angulo) * (Math.PI / 180))) * compensacaoSeta;
                        double metadeAlturaCx = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Height : entidadeVisual.RectImagemExibicao.Height) / 2) + variacaoA;
                        resposta = new Point(entidadeVisual.PontoCentral.X + metadeAlturaCx / tan_beta, entidadeVisual.PontoCentral.Y - metadeAlturaCx);
                    }
                }

            }

            return resposta;
        }

        /// <summary>
        /// Point where a line from the centre toward the lower left crosses the entity outline,
        /// counting the caption that hangs below the box. angulo_beta is measured from the
        /// vertical; tangente_beta is dx/dy and tangente_alfa is dy/dx. With a shown caption,
        /// angles below the first threshold cross the caption's bottom, angles between the
        /// thresholds cross its side, and larger angles cross the box: the bottom up to 45, the
        /// side beyond. Event boxes use their own diagonal and ignore the caption.
        /// </summary>
        private Point PontoInicioLigacaoBaseEsquerda(EntidadeVisual entidadeVisual, double angulo_beta, double tangente_alfa, double tangente_beta, double angulo_alfa_base_etiqueta, double algulo_alfa_topo_etiqueta, bool DesenharSeta)
        {

            double compensacaoSeta = 0;
            Point resposta = new Point();
            // Highlighted entities use RectDestaque; caption sizes are 0 when the caption is
            // hidden.
            double metadeLarguraEntidade = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Width : entidadeVisual.RectImagemExibicao.Width) / 2);
            double metadeAlturaEntidade = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Height : entidadeVisual.RectImagemExibicao.Height) / 2);
            double metadeLarguraTexto = ((entidadeVisual.ExibirEtiqueta ? entidadeVisual.EtiquetaVisual.TextoFormatado.Width : 0) / 2);
            double alturaTexto = entidadeVisual.ExibirEtiqueta ? entidadeVisual.EtiquetaVisual.TextoFormatado.Height : 0;
            if (entidadeVisual.ExibirEtiqueta && entidadeVisual.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
            {
                // Here exactly 0 and 90 return (0,0). In the other two cases, 0 gives a point on
                // the bottom edge.
                if (angulo_beta != 0 && angulo_beta != 90)
                {
                    if (angulo_beta < angulo_alfa_base_etiqueta)
                    {
                        double variacaoA = (Math.Cos((angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                        metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;

                        // Example: half height 20 and caption 15 high and 60 wide give a threshold
                        // of 40.6. At angle 30 (dx/dy 0.577) the result is (cx - 20.2, cy + 35).
                        resposta = new Point(entidadeVisual.PontoCentral.X - tangente_beta * (metadeAlturaEntidade + alturaTexto), entidadeVisual.PontoCentral.Y + metadeAlturaEntidade + alturaTexto);
                    }
                    else if (angulo_beta >= angulo_alfa_base_etiqueta && angulo_beta <= algulo_alfa_topo_etiqueta)
                    {
                        double variacaoL = (Math.Cos((90 - angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                        metadeLarguraTexto = metadeLarguraTexto + variacaoL;
                        // Caption side: X = centre - half caption width, Y = centre + half caption
                        // width / (dx/dy). Example: half width 30 at angle 45 (ratio 1.0) gives
                        // (cx - 30, cy + 30).
                        resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraTexto, entidadeVisual.PontoCentral.Y + metadeLarguraTexto / tangente_beta);
                    }
                    else if (angulo_beta > algulo_alfa_topo_etiqueta)
                    {

                        // Past the caption's top threshold the line meets the box itself.
                        if (angulo_beta <= 45)
                        {
                            double variacaoL = (Math.Cos(angulo_beta * (Math.PI / 180))) * compensacaoSeta;

                            metadeAlturaEntidade = metadeAlturaEntidade + variacaoL;
                            resposta = new Point(entidadeVisual.PontoCentral.X - tangente_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                        }
                        else if (angulo_beta < 90)
                        {
                            double variacaoA = (Math.Cos((90 - angulo_beta) * (Math.PI / 180))) * compensacaoSeta;

                            metadeLarguraEntidade = metadeLarguraEntidade + variacaoA;
                            resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tangente_alfa * metadeLarguraEntidade);
                        }
                    }
                }
            }
            else if (entidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                // Event box: the switch angle from the vertical is atan2(half width, half height).
                // Example: an 80 by 40 box gives atan2(40, 20) = 63.43; below that angle the line
                // crosses the bottom.
                metadeAlturaEntidade = entidadeVisual.RectCaixaDeEvento.Height / 2;
                metadeLarguraEntidade = entidadeVisual.RectCaixaDeEvento.Width / 2;
                double anguloAltLarg = Math.Atan2(metadeLarguraEntidade, metadeAlturaEntidade) * 180 / Math.PI;
                if (angulo_beta <= anguloAltLarg)
                {
                    double variacaoA = (Math.Cos((angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                    resposta = new Point(entidadeVisual.PontoCentral.X - tangente_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                }
                else if (angulo_beta < 90)
                {
                    double variacaoL = (Math.Cos((90 - angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeLarguraEntidade = metadeLarguraEntidade + variacaoL;
                    resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tangente_alfa * metadeLarguraEntidade);
                }
            }
            else
            {
                // Entity with no shown caption: box only, switching at 45.
                if (angulo_beta <= 45)
                {
                    double variacaoA = (Math.Cos((angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                    resposta = new Point(entidadeVisual.PontoCentral.X - tangente_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                }
                else if (angulo_beta < 90)
                {
                    double variacaoL = (Math.Cos((90 - angulo_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeLarguraEntidade = metadeLarguraEntidade + variacaoL;
                    resposta = new Point(entidadeVisual.PontoCentral.X - metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tangente_alfa * metadeLarguraEntidade);
                }
            }

            return resposta;
        }

        /// <summary>
        /// Mirror of PontoInicioLigacaoBaseEsquerda toward the lower right, with X increasing
        /// instead. The parameters mean the same: theta_beta from the vertical, tan_beta as dx/dy,
        /// tan_alfa as dy/dx, then the caption-bottom and caption-top thresholds.
        /// </summary>
        private Point PontoInicioLigacaoBaseDireita(EntidadeVisual entidadeVisual, double theta_beta, double tan_alfa, double tan_beta, double theta_alfa_base_etiqueta, double theta_alfa_topo_etiqueta, bool DesenharSeta)
        {

            double compensacaoSeta = 0;
            Point resposta = new Point();
            double metadeLarguraEntidade = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Width : entidadeVisual.RectImagemExibicao.Width) / 2);
            double metadeAlturaEntidade = ((entidadeVisual.Destacado ? entidadeVisual.RectDestaque.Height : entidadeVisual.RectImagemExibicao.Height) / 2);
            double metadeLarguraTexto = ((entidadeVisual.ExibirEtiqueta ? entidadeVisual.EtiquetaVisual.TextoFormatado.Width : 0) / 2);
            double alturaTexto = entidadeVisual.ExibirEtiqueta ? entidadeVisual.EtiquetaVisual.TextoFormatado.Height : 0;
            if (entidadeVisual.ExibirEtiqueta && entidadeVisual.TipoDeEntidade != TipoEntidade.CaixaDeEvento)
            {
                if (theta_beta != 0 && theta_beta != 90)
                {
                    if (theta_beta < theta_alfa_base_etiqueta)
                    {
                        double variacaoA = (Math.Cos((theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                        metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                        resposta = new Point(entidadeVisual.PontoCentral.X + tan_beta * (metadeAlturaEntidade + alturaTexto), entidadeVisual.PontoCentral.Y + metadeAlturaEntidade + alturaTexto);
                    }
                    else if (theta_beta >= theta_alfa_base_etiqueta && theta_beta <= theta_alfa_topo_etiqueta)
                    {
                        double variacaoL = (Math.Cos((90 - theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                        double variacaoA = (Math.Sin((90 - theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                        // Caption side: with compensacaoSeta at 0 both variacao terms are 0. That
                        // leaves X = centre + half caption width and Y = centre + half width /
                        // tan_beta.
                        resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraTexto + variacaoL, entidadeVisual.PontoCentral.Y + metadeLarguraTexto / tan_beta + variacaoA);
                    }
                    else if (theta_beta > theta_alfa_topo_etiqueta)
                    {

                        if (theta_beta <= 45)
                        {
                            double variacaoA = (Math.Cos(theta_beta * (Math.PI / 180))) * compensacaoSeta;

                            metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                            resposta = new Point(entidadeVisual.PontoCentral.X + tan_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                        }
                        else if (theta_beta < 90)
                        {
                            double variacaoL = (Math.Cos((90 - theta_beta) * (Math.PI / 180))) * compensacaoSeta;

                            metadeLarguraEntidade = metadeLarguraEntidade + variacaoL;
                            resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tan_alfa * metadeLarguraEntidade);
                        }
                    }
                }
            }
            else if (entidadeVisual.TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                metadeAlturaEntidade = entidadeVisual.RectCaixaDeEvento.Height / 2;
                metadeLarguraEntidade = entidadeVisual.RectCaixaDeEvento.Width / 2;
                // Event boxes switch at their own diagonal, as in the left-hand version.
                double anguloAltLarg = Math.Atan2(metadeLarguraEntidade, metadeAlturaEntidade) * 180 / Math.PI;
                if (theta_beta <= anguloAltLarg)
                {
                    double variacaoA = (Math.Cos((theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                    resposta = new Point(entidadeVisual.PontoCentral.X + tan_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                }
                else if (theta_beta < 90)
                {
                    double variacaoL = (Math.Cos((90 - theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeLarguraEntidade = metadeLarguraEntidade + variacaoL;
                    resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tan_alfa * metadeLarguraEntidade);
                }
            }
            else
            {
                // Entity with no shown caption: box bottom up to 45 degrees, right side beyond.
                if (theta_beta <= 45)
                {
                    double variacaoA = (Math.Cos((theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeAlturaEntidade = metadeAlturaEntidade + variacaoA;
                    resposta = new Point(entidadeVisual.PontoCentral.X + tan_beta * metadeAlturaEntidade, entidadeVisual.PontoCentral.Y + metadeAlturaEntidade);
                }
                else if (theta_beta < 90)
                {
                    double variacaoL = (Math.Cos((90 - theta_beta) * (Math.PI / 180))) * compensacaoSeta;
                    metadeLarguraEntidade = metadeLarguraEntidade + variacaoL;
                    resposta = new Point(entidadeVisual.PontoCentral.X + metadeLarguraEntidade, entidadeVisual.PontoCentral.Y + tan_alfa * metadeLarguraEntidade);
                }
            }

            return resposta;
        }

        /// <summary>
        /// Paints the caption background and text at EtiquetaVisual.PosicaoTopLeft. A selected link
        /// with empty caption text gets a 10 by 6 black mark centred on that point, so the
        /// selection still shows. Unselected backgrounds are white and sized by TextoFormatado.
        /// </summary>
        private void DesenharEtiqueta(DrawingContext drawingContext)
        {
            #region Obter informações
            // Width of the formatted text, used for the background and for the alignment offsets.
            double larguraReal = EtiquetaVisual.TextoFormatado.Width;
            if (Selecionado)
            {
                if (!string.IsNullOrEmpty(EtiquetaVisual.TextoFormatado.Text))
                {
                    drawingContext.DrawRoundedRectangle(WM.Brushes.Black, null, new Rect(EtiquetaVisual.PosicaoTopLeft, new Size(larguraReal, EtiquetaVisual.TextoFormatado.Height)), 2, 2);

                }
                else
                {
                    drawingContext.DrawRoundedRectangle(WM.Brushes.Black, null, new Rect(new Point(EtiquetaVisual.PosicaoTopLeft.X - 5, EtiquetaVisual.PosicaoTopLeft.Y - 3), new Size(10, 6)), 1, 1);

                }
            }
            else
            {
                drawingContext.DrawRoundedRectangle(WM.Brushes.White, null, new Rect(EtiquetaVisual.PosicaoTopLeft, new Size(larguraReal, EtiquetaVisual.TextoFormatado.Height)), 2, 2);

            }
            #endregion

            #region Alinhamento 
            // Offsets from the background's left edge: the full width for Direita, half for
            // Centralizado. Example: width 40 at X 80 gives 120 or 100.
            switch (EtiquetaVisual.Alinhamento)
            {
                case Alinhamento.Direita:
                    drawingContext.DrawText(EtiquetaVisual.TextoFormatado, new Point(EtiquetaVisual.PosicaoTopLeft.X + larguraReal, EtiquetaVisual.PosicaoTopLeft.Y));
                    break;
                case Alinhamento.Centralizado:
                    drawingContext.DrawText(EtiquetaVisual.TextoFormatado, new Point(EtiquetaVisual.PosicaoTopLeft.X + larguraReal / 2, EtiquetaVisual.PosicaoTopLeft.Y));
                    break;
                case Alinhamento.Esquerda:
                default:
                    drawingContext.DrawText(EtiquetaVisual.TextoFormatado, EtiquetaVisual.PosicaoTopLeft);
                    break;
            }
            #endregion Alinhamento
        }

        /// <summary>
        /// Draws a filled triangular arrowhead at PontoReferencia. Unrotated, its base runs d to
        /// the left and right of the point and its tip lies 2d below, since Y grows down. The
        /// rotation turns it clockwise on screen by angulo: 90 points the tip left, 180 up, 270
        /// right. Example: Espessura 3 gives d = 5 and a 10 by 10 triangle.
        /// </summary>
        private void DesenharSeta(DrawingContext drawingContext, double angulo, Point PontoReferencia)
        {
            // The rotation is centred on the reference point. The Pop below must match this push,
            // or later drawing in the same context would be rotated too.
            drawingContext.PushTransform(new RotateTransform(angulo, PontoReferencia.X, PontoReferencia.Y));
            double deslocamento = 3 + (Ligacao.Espessura / 1.5);
            Point pontoA = new Point(PontoReferencia.X, PontoReferencia.Y);
            LineSegment[] linhas =
            {
                new LineSegment(new Point(PontoReferencia.X - deslocamento, PontoReferencia.Y), true),
                new LineSegment(new Point(PontoReferencia.X , PontoReferencia.Y + (deslocamento * 2)), true),
                new LineSegment(new Point(PontoReferencia.X + deslocamento, PontoReferencia.Y ), true),
            };


            // Closed figure: reference point, left base, tip, right base, then back to the start.
            PathFigure caminho = new PathFigure(pontoA, linhas, true);
            PathGeometry formaCaminhos = new PathGeometry(new PathFigure[] { caminho });

            // Filled with CorPreenchimentoSetas and outlined with _penSetas.
            drawingContext.DrawGeometry(Ligacao.CorPreenchimentoSetas, _penSetas, formaCaminhos);
            drawingContext.Pop();
        }

        /// <summary>
        /// Formats the caption text. When no model is passed and the link's model has a name, the
        /// text comes from Ligacao.GetEtiqueta(false), with a single space turned into an empty
        /// string. In every other case the text passed on is null. The current selection state is
        /// passed along so the format matches it.
        /// </summary>
        public void InserirEtiqueta(LigacaoModelo ligacaoModelo = null)
        {
            string etiqueta = null;
            if (ligacaoModelo == null && !string.IsNullOrEmpty(Ligacao.LigacaoModelo.Nome))
            {
                ligacaoModelo = ModeloHelper.GetLigacao(App.Modelo, Ligacao.LigacaoModelo.Nome);
                etiqueta = Ligacao.GetEtiqueta(false);
                if (etiqueta == " ")
                {
                    etiqueta = "";
                }
            }
            EtiquetaVisual.FormatarTexto(etiqueta, Selecionado);

        }
        /// <summary>
        /// Caption text first, because Desenhar paints TextoFormatado as it stands.
        /// </summary>
        public void AtualizarVisual()
        {
            InserirEtiqueta();
            Desenhar();
        }

        #region Selecionar
        /// <summary>
        /// Setting the property always reformats the caption and redraws, even when the value does
        /// not change.
        /// </summary>
        public bool Selecionado
        {
            get => _selecionado;
            set
            {
                _selecionado = value;
                if (_selecionado)
                    Selecionar();
                else
                    RetirarSelecao();
            }
        }
        /// <summary>
        /// Backing field; drawing code reads it through Selecionado.
        /// </summary>
        bool _selecionado;

        /// <summary>
        /// Reformats the caption in the selected style with no new text and redraws. editado is
        /// false, so the board is not marked edited.
        /// </summary>
        public void Selecionar()
        {
            EtiquetaVisual.FormatarTexto(null, true);
            Desenhar(true);
        }
        /// <summary>
        /// Same steps for deselection.
        /// </summary>
        public void RetirarSelecao()
        {
            EtiquetaVisual.FormatarTexto(null, false);
            Desenhar(true);
        }
        #endregion Selecionar

        /// <summary>
        /// Inserts a corner into this link and adds a matching corner to every other link between
        /// the same two entities. The corner goes into the first gap whose direction matches both
        /// start-to-corner and corner-to-end within 1 degree; if none matches, it is appended. The
        /// link is then redrawn. Each other link gets a corner placed from its own stored ends and
        /// the same slopes, at the same index; the corner is registered with the board's
        /// BoardVirtual and the link redrawn.
        /// </summary>
        public void AdicionarCanto(Board board, CantoVisual canto)
        {
            int indiceParaInserirCanto = -1;
            double coeficienteAngularPontoInicioAteRef = 0, coeficienteAngularPontoRefAteFinal = 0;

            // First corner: appended with no angle test. The two slopes run from PontoInicial to
            // the corner and from the corner to PontoFinal.
            if (CantosVisuais.Count == 0)
            {
                Point pInicial = PontoInicial;
                Point pFinal = PontoFinal;

                double baseTriangulo = Math.Abs(canto.PontoDeReferencia.X - pInicial.X);
                // Slopes are |dy| / |dx|, so the sign of the direction is lost. A vertical piece
                // gives Infinity and a zero-length one NaN. Example: start (100,100) and corner
                // (150,120) give 20 / 50 = 0.4.
                coeficienteAngularPontoInicioAteRef = Math.Abs(canto.PontoDeReferencia.Y - pInicial.Y) / baseTriangulo;


                double alturaTriangulo = Math.Abs(pFinal.X - canto.PontoDeReferencia.X);
                coeficienteAngularPontoRefAteFinal = Math.Abs(pFinal.Y - canto.PontoDeReferencia.Y) / alturaTriangulo;
                CantosVisuais.Add(canto);
            }
            else
            {

                bool cantoInserido = false;
                // Gap i runs from PontoInicial (i = 0) or corner i-1 to corner i, or to PontoFinal
                // when i = Count, so Count + 1 gaps are tested.
                for (int i = 0; i <= CantosVisuais.Count; i++)
                {
                    Point pInicial;
                    if (i == 0)
                    {
                        pInicial = PontoInicial;
                    }
                    else
                    {
                        pInicial = CantosVisuais[i - 1].PontoDeReferencia;
                    }

                    Point pFinal;
                    if (i < CantosVisuais.Count)
                    {
                        pFinal = CantosVisuais[i].PontoDeReferencia;
                    }
                    else
                    {
                        pFinal = PontoFinal;
                    }

                    double baseTrianguloOriginal = Math.Abs(pFinal.X - pInicial.X);
                    double alturaTrianguloOriginal = Math.Abs(pFinal.Y - pInicial.Y);
                    // Angles are atan2(|dx|, |dy|), 0 to 90 degrees from the vertical, so
                    // direction is ignored. Example: the gap (100,100)-(300,200) measures 63.43. A
                    // new corner at (200,150) gives 63.43 on both sides, so it is inserted there.
                    double angulo_alfa_original = (Math.Atan2(baseTrianguloOriginal, alturaTrianguloOriginal) * 180 / Math.PI); //anguloA


                    double baseTrianguloPontoCentro = Math.Abs(canto.PontoDeReferencia.X - pInicial.X);
                    double alturaTrianguloPontoCentro = Math.Abs(canto.PontoDeReferencia.Y - pInicial.Y);
                    double angulo_alfa_pontoCentro = (Math.Atan2(baseTrianguloPontoCentro, alturaTrianguloPontoCentro) * 180 / Math.PI); //anguloA

                    // The slopes are overwritten on every pass. After the loop they hold the
                    // values for the gap where the corner went, or for the last gap when none
                    // matched.
                    coeficienteAngularPontoInicioAteRef = alturaTrianguloPontoCentro / baseTrianguloPontoCentro;


                    double baseTrianguloPontoFinal = Math.Abs(pFinal.X - canto.PontoDeReferencia.X);
                    double alturaTrianguloPontoFinal = Math.Abs(pFinal.Y - canto.PontoDeReferencia.Y);
                    double angulo_alfa_pontoFinal = (Math.Atan2(baseTrianguloPontoFinal, alturaTrianguloPontoFinal) * 180 / Math.PI); //anguloA

                    coeficienteAngularPontoRefAteFinal = alturaTrianguloPontoFinal / baseTrianguloPontoFinal;


                    //se os angulos A são iguais, outrotanto deve ocorrer para os angulos B. Deste modo, quando os angulos As e Bs forem iguais, deve-se criar o canto no ponto correto.

                    var diff1 = Math.Abs(angulo_alfa_original - angulo_alfa_pontoCentro);
                    var diff2 = Math.Abs(angulo_alfa_pontoCentro - angulo_alfa_pontoFinal);

                    // Both halves lie within 1 degree of the gap, so the corner sits on or near
                    // that gap's line.
                    if (diff1 < 1 && diff2 < 1)
                    {
                        CantosVisuais.Insert(i, canto);
                        indiceParaInserirCanto = i;
                        cantoInserido = true;
                        break;
                    }

                    //se nao for inserido, adicionar no fim. 
                }
                // No gap matched: the corner goes last and indiceParaInserirCanto stays -1, so the
                // other links also append.
                if (!cantoInserido)
                {
                    CantosVisuais.Add(canto);
                }


            }
            // This link is redrawn before the other links are touched; their corners come from
            // their own stored ends.
            Desenhar();
            foreach (var ligacaoVisual in LigacaoVisualHelper.GetLigacoesMesmasEntidades(this))
            {
                // This link is skipped if the helper returns it.
                if (ligacaoVisual != this)
                {
                    // The other link's corner position comes from
                    // LigacaoVisualHelper.GetPontoInterseccaoDasRetas, given that link's stored
                    // ends and the two slopes found above.
                    Point pontoPassagemCanto = LigacaoVisualHelper.GetPontoInterseccaoDasRetas(ligacaoVisual.PontoInicial, coeficienteAngularPontoInicioAteRef, ligacaoVisual.PontoFinal, coeficienteAngularPontoRefAteFinal);
                    var novoCanto = new CantoVisual(ligacaoVisual, pontoPassagemCanto);
                    // Same index as in this link, so corner order stays aligned across the
                    // parallel links.
                    if (indiceParaInserirCanto == -1)
                    {
                        ligacaoVisual.CantosVisuais.Add(novoCanto);
                    }
                    else
                    {
                        ligacaoVisual.CantosVisuais.Insert(indiceParaInserirCanto, novoCanto);
                    }
                    // The new corner is registered with the board's BoardVirtual, then the link is
                    // redrawn, which also redraws its corners.
                    board.BoardVisual.BoardVirtual.InserirCantoVisual(novoCanto);
                    ligacaoVisual.Desenhar();
                }
            }
        }
    }
}
