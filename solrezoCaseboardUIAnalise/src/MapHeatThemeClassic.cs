/*
 * Builds a heat-map color ramp by filling a 1×256 rectangle with a four-stop gradient, rendering
 * it to a 32-bit bitmap, and reloading that bitmap from PNG as a BitmapImage. Each of its 256 rows
 * can then be looked up by alpha value in MapUtils.ApplyHeatToAlpha.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace _solrezo.Caseboard.UI.Analise
{
    public class MapHeatThemeClassic : MapHeatTheme
    {
        public override BitmapImage BuildTheme()
        {
            var themeCanvas = new Canvas();
            var lineGradient = new LinearGradientBrush();

            var transparente = Colors.Blue;
            // Only the alpha byte of each copied color changes, so stop opacity climbs 0, 63, 127,
            // 255 along the ramp.
            transparente.A = 0;
            var amarelo = Colors.Green;
            amarelo.A = 63;
            var vermelho = Colors.Yellow;
            vermelho.A = 127;
            var vermelhoescuro = Colors.Red;
            vermelhoescuro.A = 255;

            lineGradient.GradientStops.Add(new GradientStop(transparente, 0.2));
            lineGradient.GradientStops.Add(new GradientStop(amarelo, 0.4));
            lineGradient.GradientStops.Add(new GradientStop(vermelho, 0.6));
            // This stop sits past 1.0, so the bar's far end is interpolated toward it and stays
            // just short of full red.
            lineGradient.GradientStops.Add(new GradientStop(vermelhoescuro, 1.05));
            lineGradient.Freeze();

            var heatBar = new Rectangle()
            {
                Fill = lineGradient,
                Width = 1,
                Height = 256
            };

            Canvas.SetLeft(heatBar, 0);
            Canvas.SetTop(heatBar, 0);

            themeCanvas.Children.Add(heatBar);

            var size = new Size(1, 256);
            // Measure and Arrange give the detached canvas a 1×256 layout, which
            // RenderTargetBitmap needs to draw it at that size.
            themeCanvas.Measure(size);
            themeCanvas.Arrange(new Rect(size));

            // At 96 DPI one device-independent unit is one pixel, so the bar fills the bitmap
            // exactly.
            var bmp = new RenderTargetBitmap(1, 256, 96, 96, PixelFormats.Pbgra32);
            bmp.Render(themeCanvas);

            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));

            var imageSrc = new BitmapImage();

            using (var ms = new MemoryStream())
            {
                encoder.Save(ms);
                // Save leaves the stream at its end, so it is rewound before decoding; with
                // OnLoad, the image no longer needs the stream after EndInit.
                ms.Seek(0, SeekOrigin.Begin);

                imageSrc.BeginInit();
                imageSrc.CacheOption = BitmapCacheOption.OnLoad;
                imageSrc.StreamSource = ms;
                imageSrc.EndInit();
            }

            return imageSrc;
        }
    }
}
