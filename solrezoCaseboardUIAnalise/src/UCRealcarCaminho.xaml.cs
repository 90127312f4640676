/*
 * Shows a highlight for a path on the map and keeps its marker centred on the control as the
 * control's size or scale changes. The Scale setter and the SizeChanged handler do the same
 * calculation. Each takes half of the scaled size as the transform centre and uses its negative as
 * the marker offset.
 */
using _solrezo.Caseboard.Entities;
using GMap.NET.WindowsPresentation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Lógica interna para UCRealcarCaminho.xaml
    /// </summary>
    public partial class UCRealcarCaminho : UserControl
    {
        public readonly GMapMarker Marker;

        public UCRealcarCaminho(string tituloObjeto, ToolTip tooltip, GMapMarker marcador)
        {
            InitializeComponent();
            Marker = marcador;
            this.SizeChanged += caminho_sizeChanged;
        }

        /// <summary>
        /// ScaleTransform for the pin image, changing scaling on zoom
        /// </summary>
        public ScaleTransform Scale
        {
            get
            {
                return scale;
            }
            set
            {
                // Assigning the same instance returns early, so nothing is recalculated.
                if (scale == value)
                {
                    return;
                }

                scale = value;

                // For example, a 40x20 control at scale 2 gives w = -40 and h = -20. The centre
                // becomes (40, 20) and the marker offset (-40, -20).
                double w = this.ActualWidth * scale.ScaleX;
                double h = this.ActualHeight * scale.ScaleY;

                w = -w / 2;
                h = -h / 2;

                scale.CenterX = -w;
                scale.CenterY = -h;

                LayoutTransform = scale;

                // center of bitmap pin is about 50% height of image
                Marker.Offset = new Point(w, h);
            }
        }

        ScaleTransform scale = new ScaleTransform(1, 1);

        /// <summary>
        /// Recomputes with the current scale whenever the layout size changes, so the offset
        /// follows the new size.
        /// </summary>
        private void caminho_sizeChanged(object sender, SizeChangedEventArgs e)
        {
            double w = this.ActualWidth * scale.ScaleX;
            double h = this.ActualHeight * scale.ScaleY;

            w = -w / 2;
            h = -h / 2;

            scale.CenterX = -w;
            scale.CenterY = -h;
            // center of bitmap pin is about 50% height of image
            Marker.Offset = new Point(w, h);
        }
    }
}
