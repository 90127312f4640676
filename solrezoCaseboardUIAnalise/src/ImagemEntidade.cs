/*
 * Draws an entity icon at a fixed size and acts as a drag source. Pressing the left button and
 * moving starts a Move drag whose data is the element itself, so a drop target can read the
 * EntidadeModelo, icon name and image from it.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe utilizada para fonte de arrastar e soltar em entidade
    /// </summary>
    public class ImagemEntidade : FrameworkElement
    {
        public readonly string NomeIcone;
        public readonly EntidadeModelo EntidadeModelo;
        public readonly Size Tamanho;
        public readonly ImageSource Imagem;

        public ImagemEntidade(string nomeIcone, EntidadeModelo entidadeModelo, ImageSource imagem, Size tamanho)
        {
            NomeIcone = nomeIcone;
            EntidadeModelo = entidadeModelo;
            Tamanho = tamanho;
            Imagem = imagem;

            Height = tamanho.Height;
            Width = tamanho.Width;
            Margin = new Thickness(0);
            ToolTip = nomeIcone;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The image fills a rectangle at the element's origin, sized by Tamanho, which matches
            // the Width and Height set in the constructor.
            Rect recTipo = new Rect(Tamanho);
            drawingContext.DrawImage(Imagem, recTipo);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Cursor = Cursors.Hand;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            //vefica se o botão esquerdo do mouse esta pressionado enquanto se movimenta
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // DoDragDrop blocks until the drop ends, and the event is marked handled after it
            // returns.
            DragDrop.DoDragDrop(this, this, DragDropEffects.Move);
            e.Handled = true;
        }
    }
}
