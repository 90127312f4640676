/*
 * Holds one performance sample and appends it as a semicolon-separated line to an existing report
 * file, numbering lines with a counter shared by all instances.
 */
using _solrezo.UTILS;
using System;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Security.AccessControl;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemRelatorioPerformance
    {
        /// <summary>
        /// Static, so numbering continues across every sample in the process; it is incremented
        /// before writing, so the first line carries 1.
        /// </summary>
        static int Contador { get; set; }

        public ItemRelatorioPerformance()
        {
        }

        public ItemRelatorioPerformance(double usoCPU, double usoMemoria, double porcentagemMemoria, double usoDisco)
        {
            UsoCPU = usoCPU;
            UsoMemoria = usoMemoria;
            PorcentagemMemoria = porcentagemMemoria;
            UsoDisco = usoDisco;
            DataHora = DateTime.Now;
            UsoDisco = usoDisco;
        }

        public DateTime DataHora { get; set; }

        public double UsoCPU { get; set; }

        public double UsoDisco { get; set; }
        
        public double UsoMemoria { get; set; }
        
        public double PorcentagemMemoria { get; set; }

        /// <summary>
        /// Fields: counter, date in the culture's general format, CPU, raw memory, memory as
        /// formatted size, memory percentage and disk, numbers with two decimals.
        /// </summary>
        string LinhaRelatorio => $"{Contador};{DataHora.ToString("G", CultureInfo.CurrentCulture)};{UsoCPU:N2};{UsoMemoria:N2};{StringHelper.FormatarTamanhoDoArquivo(UsoMemoria)};{PorcentagemMemoria:N2};{UsoDisco:N2}\n";

        internal void EscreverItemNoArquivo(string caminhoRelatorio)
        {
            // A missing file is not created, and the counter does not advance.
            if (!File.Exists(caminhoRelatorio))
                return;

            Contador++;
            File.AppendAllText(caminhoRelatorio, LinhaRelatorio);
        }
    }
}
