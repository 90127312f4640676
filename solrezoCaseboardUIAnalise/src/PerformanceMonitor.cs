/*
 * View model for live performance readings. AtualizarDadosDePerformance stores the four raw
 * values, and each setter raises change notification for the raw property and for every formatted
 * string derived from it, so bound text refreshes while the formatted properties store nothing.
 */
using _solrezo.UTILS;
using System.ComponentModel;
using System.Security.AccessControl;

namespace _solrezo.Caseboard.UI.Analise
{
    public class PerformanceMonitor : INotifyPropertyChanged
    {
        private double _usoCPU;
        private double _usoDisco;
        private double _usoRAM;
        private double _totalRAM;
        private double _disponivelRAM;

        public PerformanceMonitor()
        {
        }

        public PerformanceMonitor(double totalRAM)
        {
            // Set once here, since the samples passed to AtualizarDadosDePerformance do not
            // include the total.
            TotalRAM = totalRAM;
        }

        public double UsoCPU 
        { 
            get => _usoCPU;
            set 
            {
                _usoCPU = value > 1000 ? 100 : value;
                OnPropertyChanged(nameof(UsoCPU));
                OnPropertyChanged(nameof(UsoCPUFormat));
            }
        }

        public string UsoCPUFormat => $"{UsoCPU:N2}%";

        public double UsoDisco
        {
            get => _usoDisco;
            set
            {
                _usoDisco = value;
                OnPropertyChanged(nameof(UsoDisco));
                OnPropertyChanged(nameof(UsoDiscoFormat));
            }
        }

        /// <summary>
        /// The helper formats UsoDisco as a size, and /s marks it as a rate.
        /// </summary>
        public string UsoDiscoFormat => StringHelper.FormatarTamanhoDoArquivo(UsoDisco) + "/s";

        public double UsoRAM
        {
            get => _usoRAM;
            set
            {
                _usoRAM = value;
                OnPropertyChanged(nameof(UsoRAM));
                OnPropertyChanged(nameof(UsoRAMFormat));
                // PorcentagemRAM depends on both UsoRAM and TotalRAM, so both setters announce it.
                OnPropertyChanged(nameof(PorcentagemRAM));
            }
        }

        public string UsoRAMFormat => StringHelper.FormatarTamanhoDoArquivo(UsoRAM);

        public double  TotalRAM
        {
            get => _totalRAM;
            set
            {
                _totalRAM = value;
                OnPropertyChanged(nameof(TotalRAM));
                OnPropertyChanged(nameof(TotalRAMFormat));
                OnPropertyChanged(nameof(PorcentagemRAM));
            }
        }

        public string TotalRAMFormat => StringHelper.FormatarTamanhoDoArquivo(TotalRAM);

        /// <summary>
        /// P2 multiplies the ratio by 100: 2147483648 used of 8589934592 total gives 0.25, shown as
        /// 25.00 with the current culture's percent sign. With TotalRAM at zero, the double
        /// division gives infinity or NaN instead of throwing.
        /// </summary>
        public string PorcentagemRAM => (UsoRAM / TotalRAM).ToString("P2");

        public double DisponivelRAM
        {
            get => _disponivelRAM;
            set
            {
                _disponivelRAM = value;
                OnPropertyChanged(nameof(DisponivelRAM));
                OnPropertyChanged(nameof(DisponivelRAMFormat));
            }
        }

        public string DisponivelRAMFormat => StringHelper.FormatarTamanhoDoArquivo(DisponivelRAM);



        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged is not null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Values widen from long and float to double, and each assignment fires its own
        /// notifications, so listeners see four separate updates in this order.
        /// </summary>
        internal void AtualizarDadosDePerformance(long usoMemoria, float usoCPU, float usoDisco, float memoriaDisponivel)
        {
            UsoRAM = usoMemoria;
            UsoCPU = usoCPU;
            UsoDisco = usoDisco;
            DisponivelRAM = memoriaDisponivel;
        }
    }
}
