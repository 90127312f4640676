// Stand-in for WebPWrapper's WebP (a wrapper of the native libwebp, not served): only Load, which decodes a .webp
// file through the served Sdcb.SimdCodecs.Webp decoder into a Bitmap.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Sdcb.SimdCodecs.Webp;

namespace WebPWrapper
{
    public sealed class WebP : IDisposable
    {
        public Bitmap Load(string pathFileName)
        {
            var imagem = WebpDecoder.Decode(File.ReadAllBytes(pathFileName), default);
            byte[] rgba = imagem.Rgba.ToArray();
            // A 32-bit ARGB bitmap keeps its pixels in B, G, R, A byte order.
            for (int i = 0; i < rgba.Length; i += 4)
            {
                (rgba[i], rgba[i + 2]) = (rgba[i + 2], rgba[i]);
            }
            var bitmap = new Bitmap(imagem.Width, imagem.Height, PixelFormat.Format32bppArgb);
            BitmapData dados = bitmap.LockBits(new Rectangle(0, 0, imagem.Width, imagem.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (int linha = 0; linha < imagem.Height; linha++)
                {
                    Marshal.Copy(rgba, linha * imagem.Width * 4, dados.Scan0 + linha * dados.Stride, imagem.Width * 4);
                }
            }
            finally
            {
                bitmap.UnlockBits(dados);
            }
            return bitmap;
        }

        public void Dispose() { }
    }
}
