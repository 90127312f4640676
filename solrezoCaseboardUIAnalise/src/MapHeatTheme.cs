/*
 * Abstract base whose subclasses produce their theme as a BitmapImage through BuildTheme.
 */
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    public abstract class MapHeatTheme
    {
        public abstract BitmapImage BuildTheme();
    }
}
