/*
 * Keeps a WPF board of drawn visuals and lays it out. A scroll viewer hosts a Canvas, which wraps
 * one FrameworkElement that owns a VisualCollection of entity, link and corner visuals, plus
 * Hashtable indexes into them. Callers add visuals through the Inserir methods, which keep
 * Children and the indexes in step, and remove them through the Excluir methods. On each layout
 * pass the Canvas measures itself from the bounds of the ILimites children. Corner handles and a
 * temporary line are small standalone drawing helpers.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

using System.Windows.Controls;
using GMap.NET.WindowsPresentation;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Scroll viewer for the board that lets Ctrl+wheel events continue upward after scrolling.
    /// </summary>
    public class BoardScrollViewer : ScrollViewer
    {
        public BoardScrollViewer() : base()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            VerticalScrollBarVisibility = ScrollBarVisibility.Visible;

            Focusable = false;

            // Logical scrolling only takes effect when the content implements IScrollInfo;
            // otherwise the viewer scrolls physically.
            CanContentScroll = true;
        }

        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // The base call scrolls and marks the event handled. Resetting Handled while either
            // Ctrl key is down lets elements above the viewer still receive the wheel event.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                e.Handled = false;
        }
    }

    /// <summary>
    /// Hosts the board's visuals directly in a VisualCollection. The Hashtables index them by model
    /// object (entities and links) or by the visual itself (corners). Children order is drawing
    /// order: index 0 is drawn first, behind everything else.
    /// </summary>
    public class BoardVirtual : FrameworkElement
    {
        private VisualCollection Children { get; set; }

        /// <summary>
        /// Keyed by each visual's Entidade. Hashtable.Add throws ArgumentException on a duplicate
        /// key.
        /// </summary>
        public Hashtable EntidadesVisuais { get; set; } = new Hashtable();

        public Hashtable LigacoesVisuais { get; set; } = new Hashtable();

        public Hashtable CantosVisuais { get; set; } = new Hashtable();

        /// <summary>
        /// Reset to null by ZerarBoard.
        /// </summary>
        public EntidadeVisual EntidadeComMouseOver { get; set; }

        public List<EntidadeVisual> EntidadesVisuaisSelecionadas { get; set; } = new List<EntidadeVisual>();

        public List<LigacaoVisual> LigacoesVisuaisSelecionadas { get; set; } = new List<LigacaoVisual>();

        public List<CantoVisual> CantosVisuaisSelecionados { get; set; } = new List<CantoVisual>();

        public BoardVirtual() : base()
        {
            Children = new VisualCollection(this);
        }

        /// <summary>
        /// Hit-test callback. Each hit entity toggles between opacity 1 and 0.4; at 0.4 it is
        /// added to the selection once, and at 1 it is removed from it. Stop ends the hit test
        /// after the first result.
        /// </summary>
        public HitTestResultBehavior BoardVisual_Callback(HitTestResult result)
        {
            // The exact type comparison skips subclasses of EntidadeVisual. Any hit still returns
            // Stop.
            if (result.VisualHit.GetType() == typeof(EntidadeVisual))
            {
                EntidadeVisual entidadeVisualClicada = (EntidadeVisual)result.VisualHit;

                // Opacity is compared exactly with 1, so any other value, such as 0.7, flips to 1
                // and deselects the entity.
                entidadeVisualClicada.Opacity = ((EntidadeVisual)result.VisualHit).Opacity.Equals(1) ? 0.4 : 1;

                if (entidadeVisualClicada.Opacity.Equals(1))
                    EntidadesVisuaisSelecionadas.Remove(entidadeVisualClicada);
                else if (!EntidadesVisuaisSelecionadas.Contains(entidadeVisualClicada))
                    EntidadesVisuaisSelecionadas.Add(entidadeVisualClicada);
            }

            return HitTestResultBehavior.Stop;
        }

        /// <summary>
        /// Indexes the visual by its Entidade and, unless told otherwise, appends it on top of
        /// every existing child.
        /// </summary>
        public void InserirEntidadeVisual(EntidadeVisual entidadeVisual, bool inserirChildren = true)
        {
            if (inserirChildren)
            {
                Children.Add(entidadeVisual);
            }
            EntidadesVisuais.Add(entidadeVisual.Entidade, entidadeVisual);
        }

        /// <summary>
        /// Adds the visual to Children only, with no index entry, so ZerarBoard and
        /// EntidadesVisuais do not see it.
        /// </summary>
        public void InserirEntidadeVisualChildren(EntidadeVisual entidadeVisual)
        {
            Children.Add(entidadeVisual);
        }

        /// <summary>
        /// posicao is an index into Children. Inserting at 0 draws the link beneath every entity,
        /// and a value above Children.Count throws ArgumentOutOfRangeException.
        /// </summary>
        public void InserirLigacaoVisual(LigacaoVisual ligacaoVisual, int posicao, bool inserirChildren = true)
        {
            if (inserirChildren)
            {
                Children.Insert(posicao, ligacaoVisual);
            }
            LigacoesVisuais.Add(ligacaoVisual.Ligacao, ligacaoVisual);
        }

        /// <summary>
        /// Appends on top and skips LigacoesVisuais, unlike InserirLigacaoVisual.
        /// </summary>
        public void InserirLigacaoVisualChildren(LigacaoVisual ligacaoVisual)
        {
            Children.Add(ligacaoVisual);
        }

        /// <summary>
        /// Corners are their own key, and each one lands on top of the children present when it is
        /// added.
        /// </summary>
        public void InserirCantoVisual(CantoVisual cantoVisual)
        {
            Children.Add(cantoVisual);
            CantosVisuais.Add(cantoVisual, cantoVisual);
        }

        /// <summary>
        /// Clears the index entry that matches the visual's runtime type, then removes it from
        /// Children. A child of any other type is only removed from Children.
        /// </summary>
        public void ExcluirObjetoVisual(int posicao)
        {
            Visual obj = Children[posicao];

            if (obj is EntidadeVisual)
            {
                EntidadesVisuais.Remove(((EntidadeVisual)obj).Entidade);
            }
            else if (obj is LigacaoVisual)
            {
                LigacoesVisuais.Remove(((LigacaoVisual)obj).Ligacao);
            }
            else if (obj is CantoVisual)
            {
                CantosVisuais.Remove(obj);
            }
            Children.RemoveAt(posicao);
        }

        /// <summary>
        /// An object that is not one of the three visual types is ignored. Removing a key that is
        /// not in a Hashtable does nothing.
        /// </summary>
        public void ExcluirObjetoVisual(object objeto)
        {
            if (objeto is EntidadeVisual)
            {
                EntidadesVisuais.Remove(((EntidadeVisual)objeto).Entidade);
                Children.Remove((Visual)objeto);
            }
            else if (objeto is LigacaoVisual)
            {
                LigacoesVisuais.Remove(((LigacaoVisual)objeto).Ligacao);
                Children.Remove((Visual)objeto);
            }
            else if (objeto is CantoVisual)
            {
                CantosVisuais.Remove(objeto);
                Children.Remove((Visual)objeto);
            }
        }

        public void ZerarBoard()
        {
            EntidadesVisuaisSelecionadas.Clear();
            LigacoesVisuaisSelecionadas.Clear();
            CantosVisuaisSelecionados.Clear();

            // ToList snapshots the values first, because ExcluirObjetoVisual removes from the same
            // Hashtable, and changing a Hashtable while enumerating it throws
            // InvalidOperationException. Visuals added through the Children-only methods are not
            // indexed, so they stay.
            EntidadesVisuais.Values.Cast<EntidadeVisual>().ToList().ForEach(ent => ExcluirObjetoVisual(ent));
            LigacoesVisuais.Values.Cast<LigacaoVisual>().ToList().ForEach(lig => ExcluirObjetoVisual(lig));
            CantosVisuais.Values.Cast<CantoVisual>().ToList().ForEach(can => ExcluirObjetoVisual(can));

            EntidadesVisuais.Clear();
            LigacoesVisuais.Clear();
            CantosVisuais.Clear();
            EntidadeComMouseOver = null;
        }

        /// <summary>
        /// The visual goes to index LigacoesVisuais.Count. With three links at indices 0 to 2, it
        /// lands at index 3, above the links and beneath every other entity.
        /// </summary>
        public void EnviarParaTras(EntidadeVisual entidadeVisual)
        {
            Children.Remove(entidadeVisual);
            Children.Insert(LigacoesVisuais.Count, entidadeVisual);
        }

        /// <summary>
        /// The last child is drawn last, so the visual appears on top.
        /// </summary>
        public void TrazerParaFrente(EntidadeVisual entidadeVisual)
        {
            Children.Remove(entidadeVisual);
            Children.Add(entidadeVisual);
        }

        /// <summary>
        /// Starts from the sentinel 1000000, which is returned when there are no visuals. An event
        /// box uses half its box width. Other entities use half the wider of label text and
        /// highlight or image rect. For example, centre 500, text 120 and image 80 give 500 - 60 =
        /// 440. Links contribute only PontoInicial.X.
        /// </summary>
        public double GetCoordenadaXMaisAEsquerda()
        {
            double minValue = (double)1000000;

            foreach (var item in EntidadesVisuais.Values.Cast<EntidadeVisual>().ToList())
            {
                double valor = (double)1000000;
                switch (item.TipoDeEntidade)
                {
                    case TipoEntidade.CaixaDeEvento:
                        valor = item.PontoCentral.X - item.RectCaixaDeEvento.Width / 2;
                        break;
                    default:
                        if (item.Destacado)
                        {
                            if (item.EtiquetaVisual.TextoFormatado.Width > item.RectDestaque.Width)
                            {
                                valor = item.PontoCentral.X - item.EtiquetaVisual.TextoFormatado.Width / 2;
                            }
                            else
                            {
                                valor = item.PontoCentral.X - item.RectDestaque.Width / 2;
                            }
                        }
                        else
                        {
                            if(item.EtiquetaVisual.TextoFormatado.Width > item.RectImagemExibicao.Width)
                            {
                                valor = item.PontoCentral.X - item.EtiquetaVisual.TextoFormatado.Width / 2;
                            }
                            else
                            {
                                valor = item.PontoCentral.X - item.RectImagemExibicao.Width / 2;
                            }
                        }
                        break;
                }
                if(valor < minValue)
                {
                    minValue = valor;
                }
            }

            foreach (var itemLigacao in LigacoesVisuais.Values.Cast<LigacaoVisual>().ToList())
            {
                if(itemLigacao.PontoInicial.X < minValue)
                {
                    minValue = itemLigacao.PontoInicial.X;
                }
            }
            return minValue;
        }

        /// <summary>
        /// Mirrors GetCoordenadaXMaisAEsquerda with the sentinel -1000000 and added half-widths.
        /// The same example entity gives 500 + 60 = 560.
        /// </summary>
        public double GetCoordenadaXMaisADireita()
        {
            double maxValue = (double)-1000000;
            foreach (var item in EntidadesVisuais.Values.Cast<EntidadeVisual>().ToList())
            {
                double valor = (double)-1000000;
                switch (item.TipoDeEntidade)
                {
                    case TipoEntidade.CaixaDeEvento:
                        valor = item.PontoCentral.X + item.RectCaixaDeEvento.Width / 2;
                        break;
                    default:
                        if (item.Destacado)
                        {
                            if (item.EtiquetaVisual.TextoFormatado.Width > item.RectDestaque.Width)
                            {
                                valor = item.PontoCentral.X + item.EtiquetaVisual.TextoFormatado.Width / 2;
                            }
                            else
                            {
                                valor = item.PontoCentral.X + item.RectDestaque.Width / 2;
                            }
                        }
                        else
                        {
                            if (item.EtiquetaVisual.TextoFormatado.Width > item.RectImagemExibicao.Width)
                            {
                                valor = item.PontoCentral.X + item.EtiquetaVisual.TextoFormatado.Width / 2;
                            }
                            else
                            {
                                valor = item.PontoCentral.X + item.RectImagemExibicao.Width / 2;
                            }
                        }
                        break;
                }
                if (valor > maxValue)
                {
                    maxValue = valor;
                }
            }

            foreach (var itemLigacao in LigacoesVisuais.Values.Cast<LigacaoVisual>().ToList())
            {
                if (itemLigacao.PontoInicial.X > maxValue)
                {
                    maxValue = itemLigacao.PontoInicial.X;
                }
            }
            return maxValue;
        }

        /// <summary>
        /// Lazily filters Children on every enumeration, so each caller pass rescans the whole
        /// collection.
        /// </summary>
        public IEnumerable<ILimites> GetILimites()
        {
            return this.Children.OfType<ILimites>();
        }

        /// <summary>
        /// This override and GetVisualChild make WPF render and hit-test the VisualCollection.
        /// Without them the children are never drawn.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get { return Children.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index >= Children.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
            return Children[index];
        }

        /// <summary>
        /// Counts every child, including corners and visuals that are not indexed.
        /// </summary>
        public int Count()
        {
            return Children.Count;
        }
    }

    [Serializable]
    public class BoardVisual : Canvas
    {
        /// <summary>
        /// The constructor adds this initial instance as the Canvas's child.
        /// </summary>
        private BoardVirtual _boardVirtual = new BoardVirtual();
        public BoardVirtual BoardVirtual
        {
            get { return _boardVirtual; }

            set { _boardVirtual = value; }
        }

        /// <summary>
        /// Public fields recomputed by CalculaPontoMaisAEsquerdaEMaisADireita. The measured size is
        /// derived from them.
        /// </summary>
        public Point PontoLeftTop = new Point();
        public Point PontoRightBottom = new Point();

        public BoardVisual() : base()
        {
            IniciaBoadVisual();
        }

        public BoardVisual( List<_solrezo.Caseboard.Entities.Entidade> entidades, List<_solrezo.Caseboard.Entities.Ligacao> ligacoes) : base()
        {
            IniciaBoadVisual();
        }

        private void IniciaBoadVisual()
        {
            this.Children.Add(_boardVirtual);
        }

        /// <summary>
        /// Ignores availableSize and asks for the bounding box of the children. For example,
        /// left-top (-50, 20) and right-bottom (450, 320) give a size of 500 x 300.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            CalculaPontoMaisAEsquerdaEMaisADireita();
            double w = Math.Abs(PontoRightBottom.X - PontoLeftTop.X);
            double h = Math.Abs(PontoRightBottom.Y - PontoLeftTop.Y);
            return new Size { Width = w, Height = h };
        }

        /// <summary>
        /// Computes the bounding box of all ILimites children from the highlight rect, the image
        /// rect and the label box. Clearing Width and Height drops the explicit zeros set by the
        /// else branch, so layout uses the measured size again.
        /// </summary>
        public void CalculaPontoMaisAEsquerdaEMaisADireita()
        {
            if (BoardVirtual.GetILimites().Any())
            {
                ClearValue(WidthProperty);
                ClearValue(HeightProperty);
                // A highlight with zero width is replaced by Int32.MaxValue so it never wins the
                // minimum. For example, an image starting at X 100 and a label at X 90 give a left
                // edge of 90.
                PontoLeftTop.X = BoardVirtual.GetILimites().Min(lim => Math.Min(Math.Min((lim.RectDestaque.Width > 0 ? lim.RectDestaque.Left : Int32.MaxValue), lim.RectImagemExibicao.Left), lim.EtiquetaVisual.PosicaoTopLeft.X));
                PontoLeftTop.Y = BoardVirtual.GetILimites().Min(lim => Math.Min(Math.Min((lim.RectDestaque.Height > 0 ? lim.RectDestaque.Top : Int32.MaxValue), lim.RectImagemExibicao.Top), lim.EtiquetaVisual.PosicaoTopLeft.Y));
                // The label's right edge is its top-left X plus its text width. A label at X 90
                // with width 60 reaches 150, beyond an image ending at 140.
                PontoRightBottom.X = BoardVirtual.GetILimites().Max(lim => Math.Max(Math.Max((lim.RectDestaque.Width > 0 ? lim.RectDestaque.Right : Int32.MinValue), lim.RectImagemExibicao.Right), (lim.EtiquetaVisual.PosicaoTopLeft.X + lim.EtiquetaVisual.TextoFormatado.Width)));
                PontoRightBottom.Y = BoardVirtual.GetILimites().Max(lim => Math.Max(Math.Max((lim.RectDestaque.Height > 0 ? lim.RectDestaque.Bottom : Int32.MinValue), lim.RectImagemExibicao.Bottom), (lim.EtiquetaVisual.PosicaoTopLeft.Y + lim.EtiquetaVisual.TextoFormatado.Height)));
            }
            else
            {
                PontoLeftTop.X = 0;
                PontoLeftTop.Y = 0;

                PontoRightBottom.X = 0;
                PontoRightBottom.Y = 0;
                // With no ILimites children the board shrinks to nothing. Explicit Width and
                // Height of 0 are set here and cleared by the branch above once children exist.
                Height = 0;
                Width = 0;
            }
        }
    }

    /// <summary>
    /// Small circular handle drawn at PontoDeReferencia. It has a white fill when unselected and a
    /// light gray fill when selected.
    /// </summary>
    public class CantoVisual : DrawingVisual
    {
        private Pen _pen;
        private Brush _preenchimento = Brushes.White;
        private bool _selecionado;

        public LigacaoVisual LigacaoVisual { get; set; }

        public Point PontoDeReferencia { get; set; }
        /// <summary>
        /// Top-left of the box that holds the circle. With reference (10, 10) and a radius of 3
        /// this gives (8.5, 8.5). Desenhar does not use it.
        /// </summary>
        public Point PontoParaDesenhar { get { return new Point { X = PontoDeReferencia.X - Raio.Width / 2, Y = PontoDeReferencia.Y - Raio.Height / 2 }; } }

        /// <summary>
        /// Each radius is 3, so the circle is 6 units across.
        /// </summary>
        public readonly Size Raio = new Size(3, 3);

        /// <summary>
        /// Setting the property changes the fill and redraws at once.
        /// </summary>
        public bool Selecionado
        {
            get { return _selecionado; }
            set
            {
                _selecionado = value;
                if (_selecionado)
                {
                    Selecionar();
                }
                else
                {
                    RetirarSelecao();
                }
            }
        }

        public CantoVisual(LigacaoVisual ligacaoVisual, Point pontoDeReferencia)
        {
            // A frozen pen cannot be modified afterwards and WPF can reuse it freely.
            _pen = new Pen(Brushes.LightGray, 1.0d);
            _pen.Freeze();

            LigacaoVisual = ligacaoVisual;
            PontoDeReferencia = pontoDeReferencia;
        }

        /// <summary>
        /// RenderOpen replaces whatever was drawn before, and Close commits the new content. The
        /// constructor draws nothing, so the handle stays invisible until this runs.
        /// </summary>
        public void Desenhar()
        {
            DrawingContext drawingContext = RenderOpen();

            Desenhar(drawingContext);
            drawingContext.Close();
        }

        public void Desenhar(DrawingContext drawingContext)
        {
            // DrawEllipse takes radiusX and then radiusY. Height and Width are passed in that
            // order, which makes no difference while they are equal.
            drawingContext.DrawEllipse(_preenchimento, _pen, PontoDeReferencia, Raio.Height, Raio.Width);
        }

        /// <summary>
        /// Changes only the fill and leaves _selecionado unchanged. The Selecionado property
        /// updates both.
        /// </summary>
        public void Selecionar()
        {
            _preenchimento = Brushes.LightGray;
            Desenhar();
        }

        public void RetirarSelecao()
        {
            _preenchimento = Brushes.White;
            Desenhar();
        }
    }

    /// <summary>
    /// Carries the corner and, optionally, the clicked point.
    /// </summary>
    public class CantoVisualEventArgs : EventArgs
    {
        public readonly CantoVisual CantoVisual;
        public readonly Point PontoClicado;
        /// <summary>
        /// The only writable member, so event handlers can set it.
        /// </summary>
        public bool Prosseguir;

        /// <summary>
        /// Leaves PontoClicado at its default of (0, 0).
        /// </summary>
        public CantoVisualEventArgs(CantoVisual cantoVisual)
        {
            this.CantoVisual = cantoVisual;
        }
        public CantoVisualEventArgs(CantoVisual cantoVisual, Point pontoClicado)
        {
            this.CantoVisual = cantoVisual;
            this.PontoClicado = pontoClicado;
        }
    }

    /// <summary>
    /// Element that draws a single black line between two points, or nothing after Apagar.
    /// </summary>
    public class ConnectionDrawing : UIElement
    {
        private Point _pontoInicial;
        private Point _pontoFinal;
        private bool _apagar;

        private readonly Pen _pen = new Pen(Brushes.Black, 1.0);

        public ConnectionDrawing() : base()
        {

        }

        /// <summary>
        /// WPF calls this after InvalidateVisual. While _apagar is set, nothing is drawn.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (!_apagar)
            {
                drawingContext.DrawLine(_pen, _pontoInicial, _pontoFinal);
            }
        }

        /// <summary>
        /// Stores the new endpoints and requests a re-render. Each call replaces the previous line.
        /// </summary>
        public void Desenhar(Point pontoInicial, Point pontoFinal)
        {
            _apagar = false;
            _pontoInicial = pontoInicial;
            _pontoFinal = pontoFinal;
            this.InvalidateVisual();
        }

        /// <summary>
        /// Sets the flag so the next render draws nothing. The endpoints are also reset to the
        /// origin.
        /// </summary>
        public void Apagar()
        {
            _apagar = true;
            _pontoInicial = new Point(0, 0);
            _pontoFinal = new Point(0, 0);

            this.InvalidateVisual();
        }
    }
}
