/*
 * Turns fingerprint image files into SourceAFIS templates and Digital records, and scores pairs of
 * templates against each other. Each file is read and averaged down to an 8-bit grayscale buffer
 * by Decode. That buffer becomes a 500 dpi FingerprintImage and then a template. GetDigital and
 * GetDigitalDeImagem store the template as bytes alongside the image and the file name. Failures
 * become null results: GetTemplate and GetDigital also show the exception message,
 * GetDigitalDeImagem discards it, and GetImagemDigital rethrows it.
 */
using _solrezo.Caseboard.Entities;
using _solrezo.UTILS;
using SourceAFIS;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class DigitalHelper
    {
        public static FingerprintTemplate GetTemplate(string arquivo)
        {
            try
            {
                byte[] imageBytes = System.IO.File.ReadAllBytes(arquivo);

                Bitmap bitmap = new Bitmap(arquivo);

                FingerprintImageOptions options = new FingerprintImageOptions
                {
                    //custom dpi setting for 500 dpi device reader
                    Dpi = 500
                };
                Decode(imageBytes, options);
                return new FingerprintTemplate(Decode(imageBytes, options));
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return null;
            }
        }

        public static Digital GetDigital(string arquivo)
        {
            try
            {
                byte[] imageBytes = System.IO.File.ReadAllBytes(arquivo);
                FileInfo fi = new FileInfo(arquivo);
                Digital digital = new Digital();
                Bitmap bitmap = new Bitmap(arquivo);
                // If GetTemplate fails, it has already shown a message and returned null.
                // ToByteArray then throws, the catch below shows a second message, and null is
                // returned.
                digital.Template = GetTemplate(arquivo).ToByteArray();
                digital.Imagem = ImagemHelper.imagemParaByteArray(bitmap);
                digital.NomeArquivo = fi.Name;
                digital.CaminhoCompletoArquivo = fi.FullName;
                return digital;
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Decodes 8bit fingerprint image from byte array with custom gray encoding function.
        /// </summary>
        /// <param name="bytes">byte array</param>
        /// <param name="options">print image options. ex: {Dpi = 500}</param>
        private static FingerprintImage Decode(byte[] bytes, FingerprintImageOptions options)
        {

            // Locking the bits as 24bpp RGB makes GDI+ convert any source format, so each pixel is
            // read as exactly three bytes in blue, green, red order.
            using (MemoryStream ms = new MemoryStream(bytes))
            using (Image imageSource = Image.FromStream(ms))
            using (Bitmap image = new Bitmap(imageSource))
            {

                //8 bit grayscale
                byte[] buffer = new byte[image.Width * image.Height];

                BitmapData imageData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                try
                {
                    // Rows are Stride bytes apart, and padding can make Stride larger than Width *
                    // 3. For example, a width of 101 gives 303 pixel bytes in a 304-byte row.
                    // Source offsets therefore use Stride, while the output buffer is packed at
                    // Width bytes per row.
                    byte[] pixels = new byte[imageData.Stride * imageData.Height];
                    Marshal.Copy(imageData.Scan0, pixels, 0, pixels.Length);

                    for (int row = 0; row < image.Height; ++row)
                    {
                        for (int col = 0; col < image.Width; ++col)
                        {
                            //assuming a simple color format with the blue, green and red components
                            int gray = 0;
                            for (int i = 0; i < 3; i++)
                            {
                                // Gray is the plain mean of the three channels: bytes 30, 60 and
                                // 90 sum to 180 and give 60.
                                gray += pixels[row * imageData.Stride + col * 3 + i];
                            }
                            buffer[row * image.Width + col] = (byte)(gray / 3);
                        }
                    }
                }
                finally
                {
                    // Unlocking in finally releases the locked bitmap memory even when the copy or
                    // the averaging throws.
                    image.UnlockBits(imageData);
                }
                return new FingerprintImage(image.Width, image.Height, buffer, options);
            }
        }

        public static double CompararDuasDigitais(FingerprintTemplate templateA, FingerprintTemplate templateB)
        {
            // The matcher is built from the first template and scores the second. The result is
            // the library's similarity score, where larger values mean a closer match.
            var matcher = new FingerprintMatcher(templateA);
            return matcher.Match(templateB);
        }

        public static double CompararDuasDigitais(Digital digitalA, Digital digitalB)
        {
            // Stored byte templates are turned back into FingerprintTemplate objects before
            // matching.
            FingerprintTemplate templateA = new FingerprintTemplate(digitalA.Template);
            FingerprintTemplate templateB = new FingerprintTemplate(digitalB.Template);
            FingerprintMatcher fp = new FingerprintMatcher(templateA);

            return fp.Match(templateB);
        }
        public static Digital GetDigitalDeImagem(string arquivo)
        {
            try
            {
                FileInfo fi = new FileInfo(arquivo);
                // Unlike GetDigital, this keeps the path exactly as passed instead of expanding
                // it, stamps the creation date with the current time, and reads the image bytes
                // from the file path.
                Digital digital = new Digital()
                {
                    Template = GetTemplate(arquivo).ToByteArray(),
                    NomeArquivo = fi.Name,
                    CaminhoCompletoArquivo = arquivo,
                    DataCriacao = DateTime.Now,
                    Imagem = ImagemHelper.imagemParaByteArray(arquivo)
                };
                return digital;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public static ImageSource GetImagemDigital(Digital digital)
        {
            try
            {
                // Builds the image source from the stored image bytes through ImagemHelper, and
                // any failure propagates to the caller.
                return ImagemHelper.ByteArrayToBitmapImage(digital.Imagem,100,100);
            }
            catch (Exception ex)
            {
                throw;
            }
        }
    }
}
