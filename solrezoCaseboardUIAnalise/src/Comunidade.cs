using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// A community found on the board (SBDeteccaoDeComunidades): its caption, its entities and the
    /// colour they are painted with; the grid's colour picker follows Cor.
    /// </summary>
    public class Comunidade : INotifyPropertyChanged
    {
        public string Valor { get; set; }

        public List<EntidadeVisual> EntidadesVisuais { get; } = new List<EntidadeVisual>();

        private Brush _cor;
        public Brush Cor
        {
            get => _cor;
            set { _cor = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Cor))); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
