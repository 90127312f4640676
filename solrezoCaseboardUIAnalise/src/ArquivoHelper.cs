using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using _solrezo.Caseboard.Entities;
using MetadataExtractor;

namespace _solrezo.Caseboard.UI
{
    /// <summary>
    /// Files the tools show or attach: open one in its program (or a folder in the explorer), read one into an
    /// Arquivo, its MIME type and a media file's duration.
    /// </summary>
    public static class ArquivoHelper
    {
        public static void AbrirArquivosExternamente(this string caminho, bool pasta = false)
        {
            if (pasta)
                Process.Start("explorer.exe", "\"" + caminho + "\"");
            else
                Process.Start(new ProcessStartInfo(caminho) { UseShellExecute = true });
        }

        /// <summary>The file at the path, with its bytes, as an attribute's Arquivo.</summary>
        public static Arquivo GetArquivoPathString(string caminho, TipoObjeto tipo = TipoObjeto.Documento)
        {
            return new Arquivo
            {
                NomeArquivoCompleto = caminho,
                NomeArquivo = Path.GetFileName(caminho),
                Extensao = Path.GetExtension(caminho),
                Binario = File.ReadAllBytes(caminho),
                TipoObjeto = tipo
            };
        }

        [DllImport("urlmon.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        private static extern int FindMimeFromData(IntPtr pBC, string pwzUrl, byte[] pBuffer, int cbSize,
            string pwzMimeProposed, int dwMimeFlags, out IntPtr ppwzMimeOut, int dwReserved);

        /// <summary>The MIME type Windows finds from the file's first bytes and name.</summary>
        public static string GetMimeFromFile(string caminho)
        {
            var inicio = new byte[256];
            int lidos;
            using (var fs = File.OpenRead(caminho))
                lidos = fs.Read(inicio, 0, inicio.Length);
            if (FindMimeFromData(IntPtr.Zero, caminho, inicio, lidos, null, 0, out IntPtr mime, 0) != 0)
                return "application/octet-stream";
            var tipo = Marshal.PtrToStringUni(mime);
            Marshal.FreeCoTaskMem(mime);
            return tipo;
        }

        /// <summary>The duration the media file's header gives; empty when its format is not read.</summary>
        public static string GetDuracaoArquivoMidia(string caminho)
        {
            try
            {
                return ImageMetadataReader.ReadMetadata(caminho).SelectMany(d => d.Tags)
                    .FirstOrDefault(t => t.Name == "Duration")?.Description ?? string.Empty;
            }
            catch (ImageProcessingException)
            {
                return string.Empty;
            }
        }
    }
}
