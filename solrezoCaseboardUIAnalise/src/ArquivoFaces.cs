/*
 * Holds face results per file: ArquivoFaces pairs a device identifier and a file with a list of
 * FotoFace entries, while ArquivoFace carries one face.
 */
using _solrezo.Caseboard.Entities;
using MetadataExtractor;
using System.Collections.Generic;
using System.IO;

namespace _solrezo.Caseboard.UI.Analise
{
   public class ArquivoFaces
   {
        public string GuidDispositivo { get; set; }
        public FileInfo Arquivo { get; set; }
        public List<FotoFace> Faces { get; set; }
   }

   public class ArquivoFace
   {
        public string GuidDispositivo { get; set; }
        public FileInfo Arquivo { get; set; }
        public FotoFace Face { get; set; }
   }
}
