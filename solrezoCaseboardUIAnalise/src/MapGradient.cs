/*
 * Provides two map brushes, each built once on first request and then shared by every caller. Both
 * are frozen.
 */
using System.Windows;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class MapGradient
    {
        #region Instance

        private static SolidColorBrush _solidInstance;

        private static RadialGradientBrush _radialInstance;

        public static SolidColorBrush GetSolid()
        {
            if (_solidInstance is null)
            {
                _solidInstance = new SolidColorBrush { Color = Colors.Crimson };
                // A frozen brush cannot be changed, and WPF lets it be used from any thread.
                // Callers that try to modify it get an exception.
                _solidInstance.Freeze();
            }

            return _solidInstance;
        }

        public static RadialGradientBrush GetRadial()
        {
            if (_radialInstance is null)
            {
                // The origin and centre are both at the middle, and the radii fill the bounds, so
                // the fade is even from the centre out to the edge.
                _radialInstance = new RadialGradientBrush
                {
                    GradientOrigin = new Point(0.5, 0.5),
                    Center = new Point(0.5, 0.5),
                    RadiusX = 0.5,
                    RadiusY = 0.5
                };

                // Alpha 127 out of 255 gives roughly half-opaque black at the centre. This fades
                // to the fully transparent stop at offset 1.0.
                Color gradStart = new Color
                {
                    R = 0, // gradient brush color red hex
                    G = 0,
                    B = 0,
                    A = 127
                };

                Color gradEnd = new Color
                {
                    R = 0, // gradient brush color red hex
                    G = 0,
                    B = 0,
                    A = 0
                };

                _radialInstance.GradientStops.Add(new GradientStop(gradStart, 0.0));
                _radialInstance.GradientStops.Add(new GradientStop(gradEnd, 1.0));

                _radialInstance.Freeze();
            }

            return _radialInstance;
        }
        #endregion
    }
}
