using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Pairs an OCR output file with the device it came from.
    /// </summary>
    public class ArquivoOCR
    {
        /// <summary>
        /// Set only when the file comes from an additional device.
        /// </summary>
        public string GuidDispositivo { get; set; }//Guid do dispositivo associado a este arquivo, caso seja de um dispositivo adicional
        public System.IO.FileInfo Arquivo { get; set; }//Informações do arquivo de saída do OCR

        public ArquivoOCR(System.IO.FileInfo arquivo, string guidDispositivo)
        {
            this.Arquivo = arquivo;
            this.GuidDispositivo = guidDispositivo;
        }
    }
}
