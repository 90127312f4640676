/*
 * Pairs a device string with a FileInfo; the constructor sets both, though the public setters
 * allow later null.
 */
using System.IO;


namespace _solrezo.Caseboard.UI.Analise
{
    public class ArquivoDispositivo
    {
        public string? Dispositivo { get; set; }
        public FileInfo? Arquivo { get; set; }

        public ArquivoDispositivo(string dispositivo, FileInfo arquivo)
        {
            Dispositivo = dispositivo;
            Arquivo = arquivo;
        }
    }
}
