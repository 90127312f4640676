/*
 * Provides static helpers for WPF and System.Drawing images and colours: shell file icons, a
 * video-frame thumbnail, conversions between images, byte arrays and streams, EXIF orientation,
 * and colour tweaks. Shell icons come from the Win32 icon lookup, are cloned into managed icons
 * and turned into WPF bitmaps, and the results are cached in three process-wide dictionaries keyed
 * by file extension. Most conversions go through a MemoryStream encoded as PNG, BMP or JPEG, then
 * decode it on the other side. Several methods call each other in chains, such as ImagemDrawing
 * and ConvertedeURI, which go from a URI to a BitmapImage, then to bytes, then to a System.Drawing
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using _solrezo.Languages;
using Image = System.Drawing.Image;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using ColorConverter = System.Windows.Media.ColorConverter;

namespace _solrezo.UTILS;

public static class ImagemHelper
{
    /// <summary>
    /// Small-icon cache keyed by extension, shared by every caller for the process lifetime.
    /// FindIconForFilename only adds to it and never removes entries.
    /// </summary>
    private static readonly Dictionary<string, ImageSource> _smallIconCache
        = new Dictionary<string, ImageSource>();
    private static readonly Dictionary<string, ImageSource> _largeIconCache
        = new Dictionary<string, ImageSource>();
    /// <summary>
    /// Extra-large cache. FindExtraLargeIconForFilename only overwrites keys that already exist and
    /// never adds new ones.
    /// </summary>
    private static readonly Dictionary<string, ImageSource> _extraLargeIconCache
        = new Dictionary<string, ImageSource>();

    private static class IconReader
    {
        public enum IconSize
        {
            Large,
            Small,
            ExtraLarge
        }

        /// <summary>
        /// Asks the shell for the icon of a name. With the use-file-attributes flag and the
        /// normal-file attribute, the shell answers from the name and extension, so the file does
        /// not have to exist. linkOverlay adds the shortcut arrow.
        /// </summary>
        public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
        {
            Shell32.Shfileinfo shfi = new Shell32.Shfileinfo();
            uint flags = Shell32.ShgfiIcon | Shell32.ShgfiUsefileattributes;

            // The flags are distinct bits, so adding them works the same as OR-ing them.
            if (linkOverlay) flags += Shell32.ShgfiLinkoverlay;

            /* Check the size specified for return. */
            if (IconSize.Small == size)
                flags += Shell32.ShgfiSmallicon;
            else if (IconSize.Large == size)
                flags += Shell32.ShgfiLargeicon;
            else
                flags += 0x4000;

            // Fills shfi.hIcon with a native icon handle that the caller owns and has to destroy.
            Shell32.SHGetFileInfo(name, Shell32.FileAttributeNormal, ref shfi,
                (uint)Marshal.SizeOf(shfi), flags);

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            Icon icon = (Icon)System.Drawing.Icon.FromHandle(shfi.hIcon).Clone();
            // The Clone above gives a managed copy that does not depend on the handle, so the
            // native icon can be destroyed here without invalidating the returned Icon.
            User32.DestroyIcon(shfi.hIcon);     // Cleanup
            return icon;
        }
    }

    /// <summary>
    /// Creates an ImageSource from a file name using the small or large icon size
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="large">Whether to use the large icon size.</param>
    /// <returns>ImageSource for the icon</returns>
    public static ImageSource FindIconForFilename(string fileName, bool large)
    {
        // Icons are cached by extension alone, so "a.txt" and "b.txt" share the first icon
        // fetched. A null fileName gives a null extension, and the method returns null.
        string ext = Path.GetExtension(fileName);

        if (ext == null) return null;
        var cache = large ? _largeIconCache : _smallIconCache;
        if (cache.TryGetValue(ext, out var icon))
            return icon;

        // The cache is checked first, so the shell call runs only on a miss for this size.
        icon = ToImageSource(IconReader.GetFileIcon(fileName,
            large ? IconReader.IconSize.Large : IconReader.IconSize.Small, false));

        // Add throws on a duplicate key. The TryGetValue check above keeps the key absent on this
        // path.
        cache.Add(ext, icon);

        return icon;
    }

    /// <summary>
    /// Creates an ImageSource from a file name using the extra large icon size
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <returns>ImageSource for the icon</returns>
    public static ImageSource FindExtraLargeIconForFilename(string fileName)
    {
        // Unlike FindIconForFilename, this always asks the shell first and only then touches the
        // cache.
        string ext = Path.GetExtension(fileName);
        if (ext == null) return null;

        Dictionary<string, ImageSource> cache = _extraLargeIconCache;
        ImageSource icon = ToImageSource(IconReader.GetFileIcon(fileName, IconReader.IconSize.ExtraLarge, false));

        // The entry is refreshed only when the key is already present, so the returned icon always
        // matches the current fileName.
        if (cache.ContainsKey(ext))
        {
            cache[ext] = icon; //Código incluido para não dar erro ao trocar de fileName
        }

        return icon;
    }

    private static ImageSource ToImageSource(Icon icon)
    {
        // Int32Rect.Empty takes the whole icon, and the empty size options keep its native pixel
        // size.
        return System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty,
            BitmapSizeOptions.FromEmptyOptions());
    }

    /// <summary>
    /// Plain sequential-layout structs. Their field order is the layout used if they are passed to
    /// native code.
    /// </summary>
    public struct ShDragImage
    {
        public Win32Size sizeDragImage;
        public Win32Point ptOffset;
        public nint hbmpDragImage;
        public int crColorKey;
    }

    public struct Win32Point
    {
        public int x;
        public int y;
    }

    public struct Win32Size
    {
        public int cx;
        public int cy;
    }

    /// <summary>
    /// Cria uma imagem a partir do frame de um video.
    /// </summary>
    /// <param name="arquivo"></param>
    /// <returns></returns>
    public static string CriarThumbTemporariaVideo(FileInfo arquivo)
    {
        try
        {
            // The base name is cut at the first dot, so "clip.final.mp4" gives "<temp>clip.jpg".
            // Two videos with the same base name map to the same file.
            string pathTemp =
                Path.GetTempPath() + arquivo.Name.Split('.')[0] + ".jpg";
            MediaPlayer mPlayer = new MediaPlayer();
            // The handler receives pathTemp but only draws into a local visual. The thumbnail
            // itself is produced by the synchronous code below.
            mPlayer.MediaOpened += (s, e) => MPlayer_MediaOpened(s, e, pathTemp);
            // Scrubbing lets a paused player show the frame at Position. Play for 200 ms and then
            // Pause gives the player time to decode around the 2-second mark before drawing.
            mPlayer.ScrubbingEnabled = true;
            mPlayer.Open(new Uri(arquivo.FullName, UriKind.RelativeOrAbsolute));
            mPlayer.Position = TimeSpan.FromSeconds(2);
            mPlayer.Play();
            Thread.Sleep(200);
            mPlayer.Pause();

            DrawingVisual drawingVisual = new DrawingVisual();
            DrawingContext drawingContext = drawingVisual.RenderOpen();
            // The frame is drawn into a fixed 160x105 rectangle whatever the video's aspect ratio.
            drawingContext.DrawVideo(mPlayer, new System.Windows.Rect(0, 0, 160, 105));
            drawingContext.Close();

            // The bitmap is 160x105 pixels with 120 DPI horizontally and 96 DPI vertically, in
            // premultiplied 32-bit BGRA.
            RenderTargetBitmap renderTargetBitmap =
                new RenderTargetBitmap(160, 105, 120, 96, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(drawingVisual);
            ImageSource imageSource = renderTargetBitmap;

            // The WPF bitmap goes to a System.Drawing Image through an in-memory BMP, because
            // Image.Save is what writes the file.
            var memory = new MemoryStream();
            BmpBitmapEncoder encoder = new BmpBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imageSource as RenderTargetBitmap));
            encoder.Save(memory);

            Image image = Image.FromStream(memory);
            // An existing file is kept as it is, so a second call with the same base name returns
            // the earlier thumbnail's path.
            if (!File.Exists(pathTemp))
            {
                image.Save(pathTemp);
            }

            mPlayer.Close();

            return pathTemp;
        }
        catch (Exception)
        {
            throw;
        }
    }

    private static void MPlayer_MediaOpened(object sender, EventArgs e, string filename)
    {
        MediaPlayer mp = sender as MediaPlayer;
        DrawingVisual drawingVisual = new DrawingVisual();
        DrawingContext drawingContext = drawingVisual.RenderOpen();
        drawingContext.DrawVideo(mp, new System.Windows.Rect(0, 0, 160, 105));
        drawingContext.Close();
    }


    /// <summary>
    /// salvar imagem WPF.
    /// </summary>
    /// <param name="ImageParaSalvar"></param>
    /// <param name="Caminho"></param>
    public static bool SalvarWpfImageToJPEG(System.Windows.Controls.Image ImageParaSalvar, string Caminho)
    {
        bool retorno = false;

        try
        {
            // Works only when Source is a BitmapImage. Any other source type fails the cast and
            // the method returns false.
            System.Windows.Controls.Image i = ImageParaSalvar;
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage = (BitmapImage)i.Source;
            // Despite the method name, the file is written with an interlaced PNG encoder.
            var encoder = new PngBitmapEncoder();
            var stream = new FileStream(Caminho, FileMode.Create);
            encoder.Interlace = PngInterlaceOption.On;
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));
            encoder.Save(stream);
            stream.Flush();
            stream.Close();
            // Reaching this line means the encode and the close both succeeded. Any exception
            // above leaves the result false.
            retorno = true;
        }
        catch (Exception)
        {
            retorno = false;
            return retorno;
        }

        return retorno;
    }

    public static BitmapImage imagemBitmapDeUriString(string uriString)
    {
        try
        {
            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();

            // Only absolute URIs are accepted. A relative path throws UriFormatException, which is
            // caught, and the method returns null.
            bitmap.UriSource = new Uri(uriString, UriKind.Absolute);
            bitmap.EndInit();

            return bitmap;
        }
        catch
        {
            return null;
        }
    }

    /// <param name="uriString">caminha da imagem</param>
    /// <param name="altura">decodepixel</param>
    /// <param name="largura">decodepixel</param>
    /// <returns>
    /// retorna BitmapImage usada em objetos graficos.
    /// </returns>
    public static BitmapImage imagemBitmapDeUriString(string uriString, int altura, int largura)
    {
        try
        {
            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();
            // Setting both decode dimensions scales to exactly largura x altura, which can stretch
            // the image. The single-width overload below keeps the aspect ratio.
            bitmap.DecodePixelWidth = largura;
            bitmap.DecodePixelHeight = altura;

            bitmap.UriSource = new Uri(uriString, UriKind.Absolute);
            bitmap.EndInit();

            return bitmap;
        }
        catch
        {
            return null;
        }
    }

    public static BitmapImage ImagemBitmapDeUriString(string uriString, int largura)
    {
        try
        {
            BitmapImage bitmap = new BitmapImage();

            bitmap.BeginInit();
            // Only the width is fixed, so WPF derives the height from the aspect ratio. For
            // example, an 800x600 image with largura 200 decodes to 200x150.
            bitmap.DecodePixelWidth = largura;
            bitmap.UriSource = new Uri(uriString, UriKind.Absolute);
            bitmap.EndInit();

            return bitmap;
        }
        catch
        {
            return null;
        }
    }

    public static System.Windows.Controls.Image imagemDePah(string path)
    {
        using Image imagemOrigem = Image.FromFile(path);
        // The using disposes the GDI+ source when the method returns. The WPF image reads from its
        // own PNG copy made in ConverteParaImagemWpf.
        System.Windows.Controls.Image image =
            ConverteParaImagemWpf(imagemOrigem);

        // Hit testing is turned off, so the image lets mouse input through to whatever lies
        // beneath it.
        image.IsHitTestVisible = false;
        image.Stretch = Stretch.Uniform;

        return image;
    }

    public static System.Windows.Controls.Image imagemDeUriString(string uriString)
    {
        // If imagemBitmapDeUriString fails, Source is null and the control shows nothing; it does
        // not throw.
        System.Windows.Controls.Image image = new()
        {
            Source = imagemBitmapDeUriString(uriString)
        };
        image.IsHitTestVisible = false;
        image.Stretch = Stretch.Uniform;
        return image;
    }

    /// <summary>
    /// Converter imagem para formato WPF.
    /// </summary>
    /// <param name="imagem"></param>
    /// <returns></returns>
    public static System.Windows.Controls.Image ConverteParaImagemWpf(Image imagem)
    {
        BitmapImage bitmapImage = new BitmapImage();

        //Salva a imagem em um Stream
        MemoryStream ms = new MemoryStream();
        // PNG keeps transparency on the way into WPF.
        imagem.Save(ms, System.Drawing.Imaging.ImageFormat.Png);

        //Define a posição como 0(para atualizar o stream)
        ms.Position = 0;

        bitmapImage.BeginInit();
        // The stream is never disposed here, because it becomes the BitmapImage's StreamSource.
        bitmapImage.StreamSource = ms;
        bitmapImage.EndInit();

        //O componente Image da Microsoft
        System.Windows.Controls.Image imageWPF = new()
        {
            Source = bitmapImage
        };

        return imageWPF;
    }

    public static BitmapImage ConverteImagemFormsBitmapImagem(Image imagem)
    {
        BitmapImage bitmapImage = new BitmapImage();

        MemoryStream ms = new MemoryStream();
        // BMP is used here, not PNG, so alpha handling depends on what the BMP encoder writes.
        imagem.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
        ms.Position = 0;

        bitmapImage.BeginInit();
        bitmapImage.StreamSource = ms;
        bitmapImage.EndInit();


        return bitmapImage;
    }

    /// <summary>
    ///  Carregar e rotacionar imagem com fase nas informações do Exif.
    /// </summary>
    /// <param name="caminho"></param>
    /// <returns></returns>
    public static BitmapImage BitmapSource(Uri caminho)
    {
        const string queryPath = "System.Photo.Orientation";

        var rotation = Rotation.Rotate0;
        // DelayCreation reads only the header and metadata, without decoding pixels. The file is
        // read again in full by the BitmapImage below.
        var frame = BitmapFrame.Create(caminho, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

        if (frame.Metadata is BitmapMetadata { } metadata && metadata.ContainsQuery(queryPath))
        {
            if (metadata.GetQuery(queryPath) is { } rotationQuery)
            {
                // Only the pure rotation values map to a rotation: 6 gives 90, 3 gives 180, 8
                // gives 270. Mirrored values and unknown values leave Rotate0.
                switch ((ushort)rotationQuery)
                {
                    case 6:
                        rotation = Rotation.Rotate90;
                        break;
                    case 3:
                        rotation = Rotation.Rotate180;
                        break;
                    case 8:
                        rotation = Rotation.Rotate270;
                        break;
                }
            }
        }

        var bi8 = new BitmapImage();
        bi8.BeginInit();
        bi8.UriSource = caminho;
        // Rotation has to be set between BeginInit and EndInit to take effect on decode.
        bi8.Rotation = rotation;
        bi8.EndInit();
        return bi8;
    }

    ///<summary>
    ///Metodo que rotaciona uma imagem apartir de suas informações EXIF.
    ///</summary>
    public static void RotacionarImagem(Image image)
    {
        const int exifOrientationID = 0x0112; //274

        // Images without the orientation tag are left as they are.
        if (image.PropertyIdList.Contains(exifOrientationID))
        {
            // pegar o metadata exif da imagem
            var prop = image.GetPropertyItem(exifOrientationID);

            // pegar o inteiro das duas primeiras bytes do valor da propriedade
            var val = BitConverter.ToUInt16(prop.Value, 0);

            // Will be set to the proper orientation
            var rotateFlipType = RotateFlipType.RotateNoneFlipNone;

            // Set orientation of the image based on the exif orientation value
            if (val is 3 or 4)
                rotateFlipType = RotateFlipType.Rotate180FlipNone;
            else if (val is 5 or 6)
                rotateFlipType = RotateFlipType.Rotate90FlipNone;
            else if (val is 7 or 8)
                rotateFlipType = RotateFlipType.Rotate270FlipNone;

            // Flip the orientation horizontally if needed (2,4,5,7)
            if (val is 2 or 4 or 5 or 7)
                rotateFlipType |= RotateFlipType.RotateNoneFlipX;

            // Rotate/flip image if appropriate
            if (rotateFlipType != RotateFlipType.RotateNoneFlipNone)
            {
                image.RotateFlip(rotateFlipType);
                // The tag is removed after the change, so a viewer or a second call does not apply
                // the orientation again. It is kept when the value needs no change.
                image.RemovePropertyItem(exifOrientationID);
            }
        }
    }

    /// <summary>
    /// Converter a imagem em formato Bitmap para ImageSource.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public static ImageSource ConvertBitmapParaImageSource(Bitmap image)
    {
        // GetHbitmap creates a new GDI bitmap that the caller owns. The finally block frees it
        // even if the WPF conversion throws.
        IntPtr hBitmap = image.GetHbitmap();
        try
        {
            return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero,
                System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
        finally
        {
            DeleteObject(hBitmap);
        }
    }

    [DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// Coverte uma Imagem parar um Byte para gravavação em Banco de dados.
    /// </summary>
    /// <param name="pathDaImagem">caminho da Imagem em disco, lê a imagem em disco.</param>
    /// <returns>retorna um array de bytes.</returns>
    public static byte[] imagemParaByteArray(string pathDaImagem)
    {
        using Image img = Image.FromFile(pathDaImagem);

        using (System.IO.MemoryStream ms = new MemoryStream())
        {
            // RawFormat re-encodes in the file's own format, for example JPEG stays JPEG.
            img.Save(ms, img.RawFormat);
            return ms.ToArray();
        }
    }

    public static byte[] imagemParaByteArray(BitmapImage imagem)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            // A BitmapImage is always stored as PNG bytes.
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(imagem));
            encoder.Save(memory);
            return memory.ToArray();
        }
    }

    public static byte[] imagemParaByteArray(Image imagem)
    {
        using (MemoryStream memory = new MemoryStream())
        {
            // A System.Drawing image is always stored as JPEG bytes, so its transparency is lost.
            imagem.Save(memory, System.Drawing.Imaging.ImageFormat.Jpeg);
            return memory.ToArray();
        }
    }

    public static Image byteArrayParaImagem(byte[] byteArray)
    {
        MemoryStream ms = null;
        try
        {
            ms = new MemoryStream(byteArray);
            // GDI+ needs the source stream to stay open for the Image's whole lifetime, so on
            // success the stream is left undisposed.
            return System.Drawing.Image.FromStream(ms);
        }
        catch
        {
            // On failure, including a null array or undecodable bytes, the stream is released and
            // null is returned.
            if (ms != null) ms.Dispose();
            return null;
        }
    }

    /// <summary>
    /// Decoding is forced to altura x largura, by default 100x100, whatever the stored aspect
    /// ratio.
    /// </summary>
    public static BitmapImage ByteArrayToBitmapImage(byte[] byteArray, int altura = 100, int largura = 100)
    {
        try
        {
            BitmapImage img = new BitmapImage();

            using (var stream = new MemoryStream(byteArray))
            {
                img.BeginInit();
                img.DecodePixelHeight = altura;
                img.DecodePixelWidth = largura;
                // OnLoad decodes everything inside EndInit, so the stream can be disposed when the
                // using block ends.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.StreamSource = stream;
                img.EndInit();
            }

            // Freezing makes the bitmap read-only, so it can be used from threads other than the
            // one that created it.
            img.Freeze();
            return img;
        }
        catch
        {
            return null;
        }
    }

    public static System.Windows.Controls.Image byteArrayParaWPFImage(byte[] img)
    {
        System.Windows.Controls.Image im = new();
        try
        {
            using (MemoryStream mem = new MemoryStream(img))
            {
                BitmapImage bi = new();
                bi.BeginInit();
                // OnLoad is what keeps the bitmap valid after the MemoryStream is disposed at the
                // end of the using block.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = mem;
                bi.EndInit();
                im.Source = bi;
                return im;
            }
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// NO COD DE "TODOS ESSES/IFS" CONSIDEREAR "NULL"
    /// </summary>
    /// <param name="myColor"></param>
    /// <returns></returns>
    public static System.Windows.Media.SolidColorBrush GetColorFromHex(string myColor)
    {
        if (string.IsNullOrEmpty(myColor))
        {
            return Brushes.Black;
        }

        // Expects "#AARRGGBB", with at least 9 characters and the leading character skipped. For
        // example, "#80FF0000" gives A=128, R=255, G=0, B=0. A shorter or non-hex string throws.
        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(Convert.ToByte(myColor.Substring(1, 2), 16),
            Convert.ToByte(myColor.Substring(3, 2), 16), Convert.ToByte(myColor.Substring(5, 2), 16),
            Convert.ToByte(myColor.Substring(7, 2), 16)));
    }

    /// <summary>
    /// Extension on string. BrushConverter accepts colour names and hex forms. Null or empty gives
    /// Transparent instead of throwing, and invalid text throws.
    /// </summary>
    public static Brush GetBrushFromHex(this string color)
    {
        if (string.IsNullOrEmpty(color))
        {
            return Brushes.Transparent;
        }

        var convertFromString = new BrushConverter();
        return (Brush)convertFromString.ConvertFrom(color);
    }

    public static System.Windows.Media.SolidColorBrush InverterCor(SolidColorBrush corOrigem)
    {
        if (corOrigem != null)
        {
            // Rebuilding with FromRgb drops the source alpha, so the result is always fully
            // opaque.
            System.Windows.Media.Color corOriginal =
                System.Windows.Media.Color.FromRgb(corOrigem.Color.R, corOrigem.Color.G, corOrigem.Color.B);
            // Each channel is inverted in linear scRGB, not in 8-bit sRGB, so mid-tones do not map
            // to 255 minus the value. White still gives black.
            return new SolidColorBrush(new System.Windows.Media.Color()
            {
                ScR = 1.0f - corOriginal.ScR, ScG = 1.0f - corOriginal.ScG, ScB = 1.0f - corOriginal.ScB,
                ScA = corOriginal.ScA
            });
        }

        return null;
    }

    public static Image ImagemDrawing(System.Windows.Controls.Image imagem)
    {
        Image image = null;
        bool retorno = false;

        try
        {
            // The URI route is tried first. ConvertedeURI runs the whole chain once as a test, and
            // the chain is then run again for real.
            if (ConvertedeURI(imagem.Source.ToString()))
            {
                var teste = imagemParaByteArray(imagemBitmapDeUriString(new Uri(imagem.Source.ToString()).ToString()));

                image = byteArrayParaImagem(teste);

                retorno = true;
            }
            else if (ConvertedeSource(imagem))
            {
                // The fallback is for stream-backed BitmapImages. It reads StreamSource from its
                // current position.
                image = Image.FromStream(((BitmapImage)imagem.Source).StreamSource);

                retorno = true;
            }
        }
        catch
        {
            // ignored
        }

        // A caught exception and a source that fits neither route both end here, with a localized
        // error.
        if (!retorno)
            throw new Exception(Lang.Message("Erro_ao_converter"));

        return image;
    }

    public static Image ImagemDrawing(string uriImagem)
    {
        Image image = null;
        bool retorno = false;

        try
        {
            // The URI is normalized through Uri, loaded as a BitmapImage, encoded to PNG bytes and
            // decoded by GDI+.
            image = byteArrayParaImagem(imagemParaByteArray(imagemBitmapDeUriString(new Uri(uriImagem).ToString())));

            retorno = true;
        }
        catch
        {
            // ignored
        }

        if (!retorno)
            throw new Exception(Lang.Message("Erro_ao_converter"));

        return image;
    }

    public static bool ConvertedeURI(string caminho)
    {
        try
        {
            // True means no exception was raised. byteArrayParaImagem returns null rather than
            // throwing, so that step alone cannot make this false.
            byteArrayParaImagem(imagemParaByteArray(imagemBitmapDeUriString(caminho)));
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool ConvertedeSource(System.Windows.Controls.Image imagem)
    {
        try
        {
            // The result is discarded. This checks only that the stream can be decoded, and it
            // moves the stream position as a side effect.
            Image.FromStream(((BitmapImage)imagem.Source).StreamSource);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static void CanvasToImage(System.Windows.Controls.Canvas canvas)
    {
        // Renders at 96 DPI, so the bitmap's pixel size equals the canvas's rendered size
        // truncated to integers.
        RenderTargetBitmap renderTargetBitmap
            = new RenderTargetBitmap((int)canvas.RenderSize.Width, (int)canvas.RenderSize.Height, 96.0, 96.0,
                PixelFormats.Default);

        renderTargetBitmap.Render(canvas);

        // Crops a fixed 250x250 region starting at (50,50). The canvas has to render at least
        // 300x300 for the rectangle to fit.
        CroppedBitmap cropRTBmp = new CroppedBitmap(renderTargetBitmap, new System.Windows.Int32Rect(50, 50, 250, 250));

        var encoder = new PngBitmapEncoder();
        encoder.Frames.Add(BitmapFrame.Create(cropRTBmp));

        // The fixed relative name is resolved against the process's current directory.
        using (Stream fileStream = File.OpenWrite("0000teste.png"))
        {
            encoder.Save(fileStream);
        }
    }

    /// <summary>
    /// Responsável por receber uma cor do tipo string e retornar a cor do tipo brushes um pouco mais escura.
    /// Obs.: Sempre usar o iferror como o retorno da função pois se caso der algum erro vai ser retornado null.
    /// </summary>
    /// <param name="corHexadecimal"></param>
    /// <returns></returns>
    public static Brush EscurecerCor(string corHexadecimal)
    {
        // ColorConverter accepts hex forms and colour names. An unrecognized string throws here.
        var cor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(corHexadecimal);

        int R = cor.R, G = cor.G, B = cor.B;
        // Each channel drops by 15 and is clamped at 0. For example, (10,100,255) becomes
        // (0,85,240). FromRgb then makes the result opaque whatever the input alpha.
        R = (R - 15) < 0 ? 0 : R - 15;
        G = (G - 15) < 0 ? 0 : G - 15;
        B = (B - 15) < 0 ? 0 : B - 15;

        return new SolidColorBrush(
            System.Windows.Media.Color.FromRgb(Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B)));
    }

    public static Brush EscurecerCor(Brush corInicial)
    {
        try
        {
            if (corInicial != null)
            {
                // Reads the ColorProperty dependency value, so a SolidColorBrush is expected. Any
                // exception in the conversion makes the method return null.
                int R = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).R;
                int G = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).G;
                int B = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).B;
                R = (R - 15) < 0 ? 0 : R - 15;
                G = (G - 15) < 0 ? 0 : G - 15;
                B = (B - 15) < 0 ? 0 : B - 15;

                return new SolidColorBrush(
                    System.Windows.Media.Color.FromRgb(Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B)));
            }

            return null;
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Receber uma variavel do tipo string representado uma cor em hexadecimal e retorna ela com um tom mais claro.
    /// </summary>
    /// <param name="corHexadecimal"></param>
    /// <returns></returns>
    public static Brush ClarearCor(string corHexadecimal)
    {
        var cor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(corHexadecimal);

        var R = cor.R;
        var G = cor.G;
        var B = cor.B;

        // The colour is not changed. The effect comes from setting alpha to 50 of 255 (about 20%),
        // so the colour looks lighter over a light background.
        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(50, Convert.ToByte(R), Convert.ToByte(G),
            Convert.ToByte(B)));
    }

    public static Brush ClarearCor(Brush corInicial)
    {
        // No null check: a null brush throws NullReferenceException to the caller, unlike the
        // darkening overload.
        int R = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).R;
        int G = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).G;
        int B = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).B;

        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(50, Convert.ToByte(R), Convert.ToByte(G),
            Convert.ToByte(B)));
    }

    public static System.Windows.Media.Color ClarearCorColor(
        string corHexadecimal)
    {
        var cor = (System.Windows.Media.Color)ColorConverter.ConvertFromString(corHexadecimal);

        var R = cor.R;
        var G = cor.G;
        var B = cor.B;

        // Same rule as ClarearCor, but returns the Color itself with alpha 50 instead of a brush.
        return System.Windows.Media.Color.FromArgb(50, Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B));
    }

    public static System.Windows.Media.Color ClarearCorColor(
        Brush corInicial)
    {
        int R = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).R;
        int G = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).G;
        int B = ((System.Windows.Media.Color)corInicial.GetValue(SolidColorBrush.ColorProperty)).B;

        return System.Windows.Media.Color
            .FromArgb(50, Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B));
    }

    public static System.Drawing.Color ConverterCor(System.Windows.Media.Color cor)
    {
        // Copies all four channels, alpha included, between the two colour types.
        return System.Drawing.Color.FromArgb(cor.A, cor.R, cor.G, cor.B);
    }

    public static Brush ConverterCor(System.Drawing.Color cor)
    {
        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(cor.A, cor.R, cor.G, cor.B));
    }

    /// <summary>
    /// Retorna os nomes das cores de System.Drawing.Color.
    /// </summary>
    /// <returns></returns>
    public static List<string> GetListaDeCores()
    {
        // Lists the names of the static public properties declared on System.Drawing.Color, which
        // are its named colours such as "Red" or "Transparent".
        return typeof(System.Drawing.Color)
            .GetProperties(BindingFlags.Static | BindingFlags.DeclaredOnly | BindingFlags.Public)
            .ToList()
            .Select(cor => cor.Name)
            .ToList();
    }

    public static Brush GetCorPeloNome(string nome)
    {
        // FromName gives an all-zero colour for an unknown name. FromRgb then discards alpha, so
        // "Transparent" (A=0, RGB 255) becomes opaque white.
        System.Drawing.Color cor = System.Drawing.Color.FromName(nome);

        return new SolidColorBrush(System.Windows.Media.Color.FromRgb(cor.R, cor.G, cor.B));
    }

    public static string GetHexadecimal(Brush cor)
    {
        if (cor == null)
        {
            return "";
        }

        // Color.ToString gives "#AARRGGBB" even for named colours. A brush that is not a
        // SolidColorBrush throws InvalidCastException.
        return ((SolidColorBrush)cor).Color.ToString();
    }

    public static Brush GetCorNegativa(Brush cor)
    {
        // Only SolidColorBrush is supported. Any other brush throws InvalidCastException.
        var scb = (SolidColorBrush)cor;

        System.Drawing.Color color = System.Drawing.Color.FromArgb(scb.Color.R, scb.Color.G,
            scb.Color.B);
        // XOR with 0xFFFFFF flips RGB and keeps alpha 255. For example, (255,0,128) becomes
        // (0,255,127).
        System.Drawing.Color invColor = System.Drawing.Color.FromArgb(color.ToArgb() ^ 0xffffff);

        return new SolidColorBrush(System.Windows.Media.Color.FromArgb(invColor.A, invColor.R, invColor.G, invColor.B));
    }

    public static ImageSource AlterarCorDrawingImage(ImageSource imgSource, Brush cor)
    {
        try
        {
            // The clone keeps the original DrawingImage untouched, which matters for shared or
            // frozen resources.
            DrawingImage clone = ((DrawingImage)imgSource).Clone();

            //obtenha as cores do ícone e altere
            var drawingsExistentes = ((DrawingGroup)clone.Drawing).Children;

            // Every child of the root DrawingGroup has to be a GeometryDrawing. A nested group or
            // an image drawing throws InvalidCastException.
            for (var numDrawing = 0; numDrawing <= drawingsExistentes.Count - 1; numDrawing++)
            {
                ((GeometryDrawing)((DrawingGroup)clone.Drawing).Children[numDrawing]).Brush = cor;
            }

            return clone;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static ImageSource AlterarCorDoIcone(ImageSource imgSource, Brush cor, int index)
    {
        try
        {
            DrawingImage clone = ((DrawingImage)imgSource).Clone();

            //obtenha as cores do ícone e altere
            var drawingsExistentes = ((DrawingGroup)clone.Drawing).Children;

            ((GeometryDrawing)((DrawingGroup)clone.Drawing).Children[index]).Brush = cor;
            return clone;
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Converter a imegem de BitmapSource para Drawing.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static Bitmap BitmapSourceParaBitmap(BitmapSource source)
    {
        try
        {
            using (var outStream = new MemoryStream())
            {
                PngBitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                // The Bitmap read from the stream depends on that stream, which the using block
                // disposes. Copying with new Bitmap gives an independent bitmap.
                Bitmap bitmap = new Bitmap(outStream);
                return new Bitmap(bitmap);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Converter e imagem de Drawing para BitmapSource.
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static BitmapSource BitmapParaBitmapSource(Bitmap source)
    {
        try
        {
            using (var memory = new MemoryStream())
            {
                source.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                memory.Position = 0;

                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad decodes during EndInit, so the returned image stays valid after the
                // stream is disposed.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();

                return bitmapImage;
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Converter a imagem de BitmapImage para Drawing.
    /// </summary>
    /// <param name="bitmapImage"></param>
    /// <returns></returns>
    public static Bitmap BitmapImageToBitmap(BitmapImage bitmapImage)
    {
        try
        {
            using (var outStream = new MemoryStream())
            {
                BmpBitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(bitmapImage));
                enc.Save(outStream);
                // Same detach-by-copy as BitmapSourceParaBitmap, but the intermediate encoding
                // here is BMP.
                Bitmap bitmap = new Bitmap(outStream);
                return new Bitmap(bitmap);
            }
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static Bitmap SetOpacityBitmap(Bitmap img_bmp, float opacidade)
    {
        try
        {
            // A new Bitmap uses 32bpp ARGB by default, so it can hold the scaled alpha.
            Bitmap flagBmp = new Bitmap(img_bmp.Width, img_bmp.Height);
            flagBmp.MakeTransparent();
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(flagBmp))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // A new ColorMatrix is the identity. Matrix33 scales only alpha, so 0.5 turns a
                // fully opaque pixel into about half alpha (≈128) and leaves RGB as it was.
                System.Drawing.Imaging.ColorMatrix matrizCores = new System.Drawing.Imaging.ColorMatrix();
                matrizCores.Matrix33 = opacidade;
                System.Drawing.Imaging.ImageAttributes atributos = new System.Drawing.Imaging.ImageAttributes();
                atributos.SetColorMatrix(matrizCores,
                    System.Drawing.Imaging.ColorMatrixFlag.Default,
                    System.Drawing.Imaging.ColorAdjustType.Bitmap);

                Rectangle r1 = new Rectangle(0, 0, flagBmp.Width, flagBmp.Height);

                // Source and target sizes are equal, so this is a 1:1 copy with the colour matrix
                // applied.
                g.DrawImage(img_bmp,
                    r1,
                    0, 0, img_bmp.Width, img_bmp.Height,
                    GraphicsUnit.Pixel,
                    atributos);
            }

            return flagBmp;
        }
        catch (Exception)
        {
            throw;
        }
    }

    public static void ConvertImageToGrayScaleImagePath(System.Windows.Controls.Image control, string path)
    {
        BitmapImage eimg = new BitmapImage();
        eimg.BeginInit();
        // Relative URIs are allowed here, unlike in imagemBitmapDeUriString.
        eimg.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
        eimg.EndInit();

        var conv = new FormatConvertedBitmap();
        conv.BeginInit();
        conv.Source = eimg;
        // Gray8 has one 8-bit gray channel and no alpha, so transparent areas lose their
        // transparency.
        conv.DestinationFormat = PixelFormats.Gray8;
        conv.EndInit();

        control.Source = conv;
    }

    public static ImageSource ConvertImageToGrayScaleImagePath(string path)
    {
        BitmapImage eimg = new BitmapImage();
        eimg.BeginInit();
        eimg.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
        eimg.EndInit();

        var conv = new FormatConvertedBitmap();
        conv.BeginInit();
        conv.Source = eimg;
        conv.DestinationFormat = PixelFormats.Gray8;
        conv.EndInit();

        return conv;
    }

    /// <summary>
    /// Usado quando a imagem em exibição vai ser rederizada.
    /// </summary>
    /// <param name="imagemExibicao"></param>
    /// <returns></returns>
    public static double SetScale(
        ImageSource imagemExibicao, System.Windows.Size tamanhoImagemExibicao)
    {
        // Picks the smaller ratio so the whole image fits. For example, a 400x200 image in a
        // 200x200 area gives min(0.5, 1.0) = 0.5.
        var scaleY = tamanhoImagemExibicao.Height / imagemExibicao.Height;
        return Math.Min(tamanhoImagemExibicao.Width / imagemExibicao.Width, scaleY);
    }

    /// <summary>
    /// Usado para visualizar imagem em tela caso seja necessario.
    /// </summary>
    /// <param name="imagemExibicao"></param>
    /// <returns></returns>
    public static double SetScale(ImageSource imagemExibicao, int altura, int largura)
    {
        // Height is a double, so altura / Height is floating-point division even though altura is
        // an int.
        double scaleY = altura / imagemExibicao.Height;
        return Math.Min(largura / imagemExibicao.Width, scaleY);
    }
}
