/*
 * Provides pixel helpers for heat maps. GetPixels copies a BGRA bitmap into an [x, y] array of
 * PixelColor. ApplyHeatToAlpha recolors each visible source pixel from a theme ramp indexed by
 * that pixel's alpha, then returns the result as a frozen, PNG-backed BitmapImage through
 * ToBitmapImage.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace _solrezo.Caseboard.UI.Analise
{
    public static class MapUtils
    {
        public static RadialGradientBrush destacar = new RadialGradientBrush();

        static MapUtils()
        {
            destacar.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            destacar.GradientStops.Add(new GradientStop(Colors.LightPink, 0.6));
            // The last stop lies beyond the radius at 2.0, so the rim is a pink–red blend rather
            // than pure red. Freeze makes this shared static brush read-only.
            destacar.GradientStops.Add(new GradientStop(Colors.Red, 2.0));
            destacar.Freeze();
        }

        /// <summary>
        /// Gets a copy of all source pixels of a BitmapSource.
        /// </summary>
        public static PixelColor[,] GetPixels(BitmapSource source)
        {
            // Expects 4 bytes per pixel in blue, green, red, alpha order, with rows packed without
            // padding. The result is indexed [x, y], not [row, column].
            int bytesPerPixel = 4;
            int stride = source.PixelWidth * bytesPerPixel;

            var pixelData = new byte[source.PixelHeight * stride];
            source.CopyPixels(pixelData, stride, 0);

            var intWidth = source.PixelWidth;
            var intHeight = source.PixelHeight;

            var result = new PixelColor[intWidth, intHeight];

            for (int x = 0; x < intWidth; x++)
            {
                for (int y = 0; y < intHeight; y++)
                { 
                    // Byte offset of pixel (x, y): at width 10, pixel (2, 3) starts at 3 * 40 + 8
                    // = 128.
                    int startIndex = y * stride + 4 * x;
                    var blue = pixelData[startIndex];
                    var green = pixelData[startIndex + 1];
                    var red = pixelData[startIndex + 2];
                    var alpha = pixelData[startIndex + 3];

                    result[x, y] = new PixelColor { Red = red, Green = green, Blue = blue, Alpha = alpha, X = x, Y = y };
                }
            }

            return result;
        }

        private static BitmapImage ToBitmapImage(WriteableBitmap modifiedImage)
        {
            if (modifiedImage == null)
            {
                throw new ArgumentNullException("modifiedImage");
            } 

            var bmpImage = new BitmapImage();

            using (var memoryStream = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(modifiedImage));
                encoder.Save(memoryStream);

                bmpImage.BeginInit();
                bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                // OnLoad decodes during EndInit, so the image keeps no hold on the stream that the
                // using block disposes.
                bmpImage.StreamSource = memoryStream;
                bmpImage.EndInit();
                bmpImage.Freeze();
            }

            return bmpImage;
        }

        public static BitmapImage ApplyHeatToAlpha(BitmapSource source, BitmapSource heatTheme)
        {
            var modifiedImage = new WriteableBitmap(source);

            var pixelColors = GetPixels(heatTheme);
            var pixelColorsToChange = GetPixels(source);
            
            var imageWidth = source.PixelWidth;
            var imageHeight = source.PixelHeight;
            var bytesPerPixel = 4;
            var imageStride = imageWidth * bytesPerPixel;

            var pixelData = new byte[imageHeight * imageStride];
            source.CopyPixels(pixelData, imageStride, 0);

            for (int x = 0; x < imageWidth; x++)
            {
                for (int y = 0; y < imageHeight; y++)
                {
                    var alpha = pixelColorsToChange[x, y].Alpha;

                    // Fully transparent pixels keep their original bytes, which are already in
                    // pixelData.
                    if (alpha == 0)
                    {
                        continue;
                    }

                    // The alpha (1–255) selects a row of the theme's first column, so heatTheme
                    // must be at least 256 pixels tall. For example, alpha 127 takes row 127's
                    // color, including its alpha.
                    var heatThemeColor = pixelColors[0, alpha];

                    var pixelIndex = y * imageStride + 4 * x;
                    pixelData[pixelIndex] = heatThemeColor.Blue;
                    pixelData[pixelIndex + 1] = heatThemeColor.Green;
                    pixelData[pixelIndex + 2] = heatThemeColor.Red;
                    pixelData[pixelIndex+3] = heatThemeColor.Alpha;
                }
            }

            // All rows are written back at once over the WriteableBitmap copy, which is then
            // encoded into a frozen BitmapImage.
            modifiedImage.WritePixels(new Int32Rect(0, 0, imageWidth, imageHeight), pixelData, imageStride, 0);

            var bitmapImage = ToBitmapImage(modifiedImage);

            bitmapImage.Freeze();

            return bitmapImage;
        } 
    }
}
