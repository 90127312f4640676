using _solrezo.Caseboard.Entities;
using System.ComponentModel;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// An entity model in the explode filter's tree (ExplodirComFiltro): ticked, its table is searched.
    /// The tree's check box follows Selecionado, also when "all" sets it.
    /// </summary>
    public class EntidadeSelecionadaExpandir : INotifyPropertyChanged
    {
        private bool _selecionado;
        public bool Selecionado
        {
            get => _selecionado;
            set { _selecionado = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selecionado))); }
        }

        public Entidade Entidade { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// A link model in the explode filter's tree: ticked, its table is searched.
    /// </summary>
    public class LigacaoSelecionadaExpandir : INotifyPropertyChanged
    {
        private bool _selecionado;
        public bool Selecionado
        {
            get => _selecionado;
            set { _selecionado = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Selecionado))); }
        }

        public Ligacao Ligacao { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
