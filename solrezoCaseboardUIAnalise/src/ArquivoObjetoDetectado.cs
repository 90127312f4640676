/*
 * Pairs a text label with a file on disk, holding no behavior.
 */
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
        public class ArquivoObjetoDetectado
        {
                public string Label { get; set; }
                public FileInfo Arquivo { get; set; }
        }
}
