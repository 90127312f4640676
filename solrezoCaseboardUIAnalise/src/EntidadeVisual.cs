using _solrezo.Caseboard.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// An entity drawn on the board (BoardVirtual holds it as a visual child): an icon, a geometric
    /// shape, an event box or a theme line, with its label under it. PosicaoTopLeft is the top-left
    /// of the icon rectangle, in board coordinates; everything else is laid out around it.
    /// </summary>
    public class EntidadeVisual : DrawingVisual, ILimites
    {
        /// <summary>
        /// Side of the icon at ProporcaoImagemExibicao 1 (a drop places the icon 16 units up and to
        /// the left of the mouse, so the drop point is its centre).
        /// </summary>
        private const double TamanhoIcone = 32;
        private const double Margem = 4;

        public Entidade Entidade { get; set; }
        // Negative while the visual is a drawn item not stored in the database; the visual search reads ID < 0 as
        // "part of the search pattern". Nothing assigns another value yet.
        public int ID { get; set; } = -1;
        public TipoEntidade TipoDeEntidade { get; set; }
        public List<LigacaoVisual> LigacoesVisuais { get; set; } = new List<LigacaoVisual>();
        public EtiquetaVisual EtiquetaVisual { get; set; } = new EtiquetaVisual();
        public AdornoLigacao AdornoLigacao { get; set; }

        public Point PosicaoTopLeft { get; set; }
        public double ProporcaoImagemExibicao { get; set; } = 1;
        public ImageSource ImagemExibicao { get; set; }
        public EstiloIcone EstiloDeIcone { get; set; }

        private Brush _corIcone = Brushes.Black;
        /// <summary>
        /// Setting the colour reloads the icon in that colour (monochrome icons take it).
        /// </summary>
        public Brush CorIcone
        {
            get => _corIcone;
            set
            {
                _corIcone = value;
                if (Entidade != null)
                    ImagemExibicao = IconeHelper.GetIcone(Entidade.Icone, _corIcone);
            }
        }

        public bool ExibirEtiqueta { get; set; } = true;
        public bool Destacado { get; set; }
        public string NomeDestaque { get; set; } = "";
        public Brush CorDestaque { get; set; } = Brushes.Gold;

        public FormaSimplificada FormaGeometrica { get; set; }
        public Brush CorContornoFormaGeometrica { get; set; } = Brushes.Black;
        public Brush CorCentroFormaGeometrica { get; set; } = Brushes.White;
        public int EspessuraLinhaFormaGeometrica { get; set; } = 1;

        public EstiloLinha EstiloLinhaCaixaDeEvento { get; set; }
        public Brush CorLinhaCaixaDeEvento { get; set; } = Brushes.Black;
        public Brush CorBackgroundCaixaDeEvento { get; set; } = Brushes.White;
        public int EspessuraLinhaCaixaDeEvento { get; set; } = 1;

        public EstiloLinha EstiloLinhaDeTema { get; set; }
        public Brush CorLinhaDeTema { get; set; } = Brushes.Black;
        public int EspessuraLinhaDeTema { get; set; } = 3;
        public FormaTerminacaoLinhaDeTema FormaInicioLinhaDeTema { get; set; }
        public FormaTerminacaoLinhaDeTema FormaFimLinhaDeTema { get; set; }
        public AbrangenciaLinhaDeTema AbrangenciaDaLinhaDeTema { get; set; }

        /// <summary>
        /// Horizontal extent of the board the theme line spans, set by Desenhar(x1, x2).
        /// </summary>
        private double _xInicioLinhaDeTema = double.NaN;
        private double _xFimLinhaDeTema = double.NaN;

        private bool _selecionado;
        /// <summary>
        /// Every assignment reformats the label and redraws.
        /// </summary>
        public bool Selecionado
        {
            get => _selecionado;
            set
            {
                _selecionado = value;
                if (EtiquetaVisual.TextoFormatado != null)
                    EtiquetaVisual.FormatarTexto(null, value);
                Desenhar();
            }
        }

        #region Construtor

        /// <summary>
        /// posicao is the top-left of the icon. With iniciarVisual the icon and label are loaded
        /// and the entity drawn at once; otherwise the caller sets its format first and then calls
        /// IniciarVisual and Desenhar.
        /// </summary>
        public EntidadeVisual(Entidade entidade, Point posicao, TipoEntidade tipoEntidade = TipoEntidade.Icone, bool iniciarVisual = false)
        {
            Entidade = entidade;
            PosicaoTopLeft = posicao;
            TipoDeEntidade = tipoEntidade;
            if (iniciarVisual)
            {
                IniciarVisual();
                Desenhar();
            }
        }

        /// <summary>
        /// A copy of another entity visual (same entity, position and format) with no links yet;
        /// the label settings are shared with the original.
        /// </summary>
        public EntidadeVisual(EntidadeVisual origem, bool iniciarVisual = false)
        {
            Entidade = origem.Entidade;
            PosicaoTopLeft = origem.PosicaoTopLeft;
            TipoDeEntidade = origem.TipoDeEntidade;
            EtiquetaVisual = origem.EtiquetaVisual;
            ProporcaoImagemExibicao = origem.ProporcaoImagemExibicao;
            ImagemExibicao = origem.ImagemExibicao;
            EstiloDeIcone = origem.EstiloDeIcone;
            _corIcone = origem.CorIcone;
            ExibirEtiqueta = origem.ExibirEtiqueta;
            Destacado = origem.Destacado;
            NomeDestaque = origem.NomeDestaque;
            CorDestaque = origem.CorDestaque;
            FormaGeometrica = origem.FormaGeometrica;
            CorContornoFormaGeometrica = origem.CorContornoFormaGeometrica;
            CorCentroFormaGeometrica = origem.CorCentroFormaGeometrica;
            EspessuraLinhaFormaGeometrica = origem.EspessuraLinhaFormaGeometrica;
            EstiloLinhaCaixaDeEvento = origem.EstiloLinhaCaixaDeEvento;
            CorLinhaCaixaDeEvento = origem.CorLinhaCaixaDeEvento;
            CorBackgroundCaixaDeEvento = origem.CorBackgroundCaixaDeEvento;
            EspessuraLinhaCaixaDeEvento = origem.EspessuraLinhaCaixaDeEvento;
            EstiloLinhaDeTema = origem.EstiloLinhaDeTema;
            CorLinhaDeTema = origem.CorLinhaDeTema;
            EspessuraLinhaDeTema = origem.EspessuraLinhaDeTema;
            FormaInicioLinhaDeTema = origem.FormaInicioLinhaDeTema;
            FormaFimLinhaDeTema = origem.FormaFimLinhaDeTema;
            AbrangenciaDaLinhaDeTema = origem.AbrangenciaDaLinhaDeTema;
            _xInicioLinhaDeTema = origem._xInicioLinhaDeTema;
            _xFimLinhaDeTema = origem._xFimLinhaDeTema;
            if (iniciarVisual)
            {
                IniciarVisual();
                Desenhar();
            }
        }

        #endregion Construtor

        #region Geometria

        public Size TamanhoImagemExibicao => new Size(TamanhoIcone * ProporcaoImagemExibicao, TamanhoIcone * ProporcaoImagemExibicao);

        public Rect RectImagemExibicao => new Rect(PosicaoTopLeft, TamanhoImagemExibicao);

        public Point PontoCentral => new Point(PosicaoTopLeft.X + TamanhoImagemExibicao.Width / 2, PosicaoTopLeft.Y + TamanhoImagemExibicao.Height / 2);

        /// <summary>
        /// The highlight around the icon; empty (0 by 0) when the entity is not highlighted.
        /// </summary>
        public Rect RectDestaque { get; set; }

        /// <summary>
        /// The event box: the icon and the label inside a frame centred on the icon.
        /// </summary>
        public Rect RectCaixaDeEvento { get; set; }

        /// <summary>
        /// What the entity takes on the board: icon, highlight, event box and label.
        /// </summary>
        private Rect LimitesAbsolutos
        {
            get
            {
                Rect limites = RectImagemExibicao;
                if (Destacado && RectDestaque.Width > 0)
                    limites.Union(RectDestaque);
                if (TipoDeEntidade == TipoEntidade.CaixaDeEvento && RectCaixaDeEvento.Width > 0)
                    limites.Union(RectCaixaDeEvento);
                if (ExibirEtiqueta && EtiquetaVisual.TextoFormatado != null)
                    limites.Union(new Rect(EtiquetaVisual.PosicaoTopLeft, new Size(EtiquetaVisual.TextoFormatado.Width, EtiquetaVisual.TextoFormatado.Height)));
                return limites;
            }
        }

        public Point PosicaoTopLeftAbsoluto => LimitesAbsolutos.TopLeft;
        public Point PosicaoTopRightAbsoluto => LimitesAbsolutos.TopRight;
        public Point PosicaoBottonRightAbsoluto => LimitesAbsolutos.BottomRight;
        public double Largura => LimitesAbsolutos.Width;
        public double Altura => LimitesAbsolutos.Height;

        /// <summary>
        /// Moves the entity, its highlight, box and label by the given offsets and redraws it; the
        /// caller redraws the links.
        /// </summary>
        public void Movimentar(double deslocamentoX, double deslocamentoY)
        {
            PosicaoTopLeft = new Point(PosicaoTopLeft.X + deslocamentoX, PosicaoTopLeft.Y + deslocamentoY);
            Desenhar();
        }

        #endregion Geometria

        #region Entidades ligadas

        private List<EntidadeVisual> _entidadesLigadas;
        private int _ligacoesContadas = -1;

        /// <summary>
        /// The distinct entities at the other end of this entity's links. The list is kept until the
        /// number of links changes or ReiniciarEntidadesLigadas is called.
        /// </summary>
        public List<EntidadeVisual> EntidadesLigadas
        {
            get
            {
                if (_entidadesLigadas == null || _ligacoesContadas != LigacoesVisuais.Count)
                {
                    _entidadesLigadas = LigacoesVisuais.Select(lig => lig.EntidadeVisualA == this ? lig.EntidadeVisualB : lig.EntidadeVisualA)
                        .Where(ent => ent != this).Distinct().ToList();
                    _ligacoesContadas = LigacoesVisuais.Count;
                }
                return _entidadesLigadas;
            }
        }

        public int QuantidadeDeEntidadesLigadas => EntidadesLigadas.Count;

        public void ReiniciarEntidadesLigadas()
        {
            _entidadesLigadas = null;
        }

        /// <summary>
        /// One link per linked entity: parallel links between the same two entities count once.
        /// </summary>
        public IEnumerable<LigacaoVisual> GetLigacoesUnicas()
        {
            return LigacoesVisuais.Where(lig => lig.EntidadeVisualA != lig.EntidadeVisualB)
                .GroupBy(lig => lig.EntidadeVisualA == this ? lig.EntidadeVisualB : lig.EntidadeVisualA)
                .Select(grupo => grupo.First());
        }

        public void RedesenharLigacoes()
        {
            foreach (LigacaoVisual ligacaoVisual in LigacoesVisuais)
            {
                ligacaoVisual.Desenhar();
            }
        }

        #endregion Entidades ligadas

        #region Visual

        /// <summary>
        /// Loads the icon and formats the label from the entity; needed after the entity changes.
        /// </summary>
        public void IniciarVisual()
        {
            ImagemExibicao = IconeHelper.GetIcone(Entidade.Icone, CorIcone);
            InserirEtiqueta();
        }

        public void InserirEtiqueta()
        {
            EtiquetaVisual.FormatarTexto(Entidade.GetEtiqueta() ?? "", Selecionado);
        }

        public void AtualizarVisual()
        {
            IniciarVisual();
            Desenhar();
        }

        public void Desenhar()
        {
            Desenhar(-1, -1);
        }

        /// <summary>
        /// Draws the entity. xInicio and xFim are the board's horizontal extent, which a theme line
        /// spans; -1 for both keeps the extent given before.
        /// </summary>
        public void Desenhar(double xInicioLinhaDeTema, double xFimLinhaDeTema)
        {
            if (xInicioLinhaDeTema != -1 || xFimLinhaDeTema != -1)
            {
                _xInicioLinhaDeTema = xInicioLinhaDeTema;
                _xFimLinhaDeTema = xFimLinhaDeTema;
            }
            if (EtiquetaVisual.TextoFormatado == null)
            {
                InserirEtiqueta();
            }

            Rect rectImagem = RectImagemExibicao;
            FormattedText texto = EtiquetaVisual.TextoFormatado;
            RectDestaque = Destacado ? Rect.Inflate(rectImagem, rectImagem.Width / 4, rectImagem.Height / 4) : new Rect();
            double baseVisual = Destacado ? RectDestaque.Bottom : rectImagem.Bottom;

            if (TipoDeEntidade == TipoEntidade.CaixaDeEvento)
            {
                double largura = Math.Max(rectImagem.Width, ExibirEtiqueta ? texto.Width : 0) + 2 * Margem;
                double altura = rectImagem.Height + (ExibirEtiqueta ? texto.Height : 0) + 3 * Margem;
                RectCaixaDeEvento = new Rect(PontoCentral.X - largura / 2, rectImagem.Top - Margem, largura, altura);
            }
            EtiquetaVisual.PosicaoTopLeft = new Point(PontoCentral.X - texto.Width / 2, baseVisual + (TipoDeEntidade == TipoEntidade.CaixaDeEvento ? Margem : 0));

            using (DrawingContext drawingContext = RenderOpen())
            {
                switch (TipoDeEntidade)
                {
                    case TipoEntidade.CaixaDeEvento:
                        drawingContext.DrawRectangle(CorBackgroundCaixaDeEvento, CriarPen(CorLinhaCaixaDeEvento, EspessuraLinhaCaixaDeEvento, EstiloLinhaCaixaDeEvento), RectCaixaDeEvento);
                        DesenharIcone(drawingContext, rectImagem);
                        break;
                    case TipoEntidade.LinhaDeTema:
                        DesenharLinhaDeTema(drawingContext);
                        DesenharIcone(drawingContext, rectImagem);
                        break;
                    case TipoEntidade.FormaGeometrica:
                        DesenharDestaque(drawingContext);
                        DesenharForma(drawingContext, FormaGeometrica, CorCentroFormaGeometrica, CriarPen(CorContornoFormaGeometrica, EspessuraLinhaFormaGeometrica, EstiloLinha.LinhaCheia), rectImagem);
                        break;
                    default:
                        DesenharDestaque(drawingContext);
                        DesenharIcone(drawingContext, rectImagem);
                        break;
                }

                if (Selecionado)
                {
                    Pen penSelecao = new Pen(Brushes.DodgerBlue, 1) { DashStyle = DashStyles.Dash };
                    drawingContext.DrawRectangle(null, penSelecao, Rect.Inflate(Destacado ? RectDestaque : rectImagem, 2, 2));
                }
                if (ExibirEtiqueta)
                {
                    drawingContext.DrawText(texto, EtiquetaVisual.PosicaoTopLeft);
                }
                AdornoLigacao?.InserirAdornoLigacao(drawingContext);
            }
        }

        private void DesenharIcone(DrawingContext drawingContext, Rect rectImagem)
        {
            if (ImagemExibicao != null)
            {
                drawingContext.DrawImage(ImagemExibicao, rectImagem);
            }
        }

        private void DesenharDestaque(DrawingContext drawingContext)
        {
            if (Destacado)
            {
                drawingContext.DrawEllipse(CorDestaque, null, new Point(RectDestaque.X + RectDestaque.Width / 2, RectDestaque.Y + RectDestaque.Height / 2), RectDestaque.Width / 2, RectDestaque.Height / 2);
            }
        }

        /// <summary>
        /// The theme line runs at the icon's height across the board's extent, or only the part
        /// that its AbrangenciaDaLinhaDeTema covers.
        /// </summary>
        private void DesenharLinhaDeTema(DrawingContext drawingContext)
        {
            double xInicio = double.IsNaN(_xInicioLinhaDeTema) ? RectImagemExibicao.Left : Math.Min(_xInicioLinhaDeTema, RectImagemExibicao.Left);
            double xFim = double.IsNaN(_xFimLinhaDeTema) ? RectImagemExibicao.Right : Math.Max(_xFimLinhaDeTema, RectImagemExibicao.Right);
            switch (AbrangenciaDaLinhaDeTema)
            {
                case AbrangenciaLinhaDeTema.TudoAEsquerda:
                    xFim = PontoCentral.X;
                    break;
                case AbrangenciaLinhaDeTema.TudoADireita:
                    xInicio = PontoCentral.X;
                    break;
                case AbrangenciaLinhaDeTema.SomenteLigacoesDiretas:
                    List<double> xs = EntidadesLigadas.Select(ent => ent.PontoCentral.X).Append(PontoCentral.X).ToList();
                    xInicio = xs.Min();
                    xFim = xs.Max();
                    break;
            }
            double y = PontoCentral.Y;
            Pen pen = CriarPen(CorLinhaDeTema, EspessuraLinhaDeTema, EstiloLinhaDeTema);
            drawingContext.DrawLine(pen, new Point(xInicio, y), new Point(xFim, y));
            double lado = EspessuraLinhaDeTema * 3;
            DesenharTerminacao(drawingContext, FormaInicioLinhaDeTema, new Rect(xInicio - lado / 2, y - lado / 2, lado, lado));
            DesenharTerminacao(drawingContext, FormaFimLinhaDeTema, new Rect(xFim - lado / 2, y - lado / 2, lado, lado));
        }

        private void DesenharTerminacao(DrawingContext drawingContext, FormaTerminacaoLinhaDeTema forma, Rect rect)
        {
            switch (forma)
            {
                case FormaTerminacaoLinhaDeTema.Quadrado:
                    DesenharForma(drawingContext, FormaSimplificada.Quadrado, CorLinhaDeTema, null, rect);
                    break;
                case FormaTerminacaoLinhaDeTema.Círculo:
                    DesenharForma(drawingContext, FormaSimplificada.Circulo, CorLinhaDeTema, null, rect);
                    break;
                case FormaTerminacaoLinhaDeTema.Triangulo:
                    DesenharForma(drawingContext, FormaSimplificada.Triangulo, CorLinhaDeTema, null, rect);
                    break;
            }
        }

        private static void DesenharForma(DrawingContext drawingContext, FormaSimplificada forma, Brush preenchimento, Pen pen, Rect rect)
        {
            switch (forma)
            {
                case FormaSimplificada.Circulo:
                    drawingContext.DrawEllipse(preenchimento, pen, new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2), rect.Width / 2, rect.Height / 2);
                    break;
                case FormaSimplificada.Triangulo:
                    StreamGeometry triangulo = new StreamGeometry();
                    using (StreamGeometryContext ctx = triangulo.Open())
                    {
                        ctx.BeginFigure(new Point(rect.X + rect.Width / 2, rect.Top), true, true);
                        ctx.LineTo(rect.BottomRight, true, false);
                        ctx.LineTo(rect.BottomLeft, true, false);
                    }
                    triangulo.Freeze();
                    drawingContext.DrawGeometry(preenchimento, pen, triangulo);
                    break;
                default:
                    drawingContext.DrawRectangle(preenchimento, pen, rect);
                    break;
            }
        }

        private static Pen CriarPen(Brush cor, double espessura, EstiloLinha estilo)
        {
            Pen pen = new Pen(cor, espessura);
            switch (estilo)
            {
                case EstiloLinha.Tracejado:
                    pen.DashStyle = DashStyles.Dash;
                    break;
                case EstiloLinha.Pontilhado:
                    pen.DashStyle = DashStyles.Dot;
                    break;
                case EstiloLinha.PontoTracoPonto:
                    pen.DashStyle = DashStyles.DashDotDot;
                    break;
                case EstiloLinha.TracoPonto:
                    pen.DashStyle = DashStyles.DashDot;
                    break;
            }
            pen.Freeze();
            return pen;
        }

        #endregion Visual
    }
}
