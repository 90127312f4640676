namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Classe base para objetos de tela que dão suporte a multiseleção em colunas dod tipo CheckBox
    /// </summary>
    public class ObjetoSelecao : ObjetoDeTela
    {
        /// <summary>
        /// Both setters raise the change event even when the value is unchanged.
        /// </summary>
        bool _selecionado;
        bool _habilitado;

        public bool Selecionado
        {
            get
            {
                return _selecionado;
            }
            set
            {
                _selecionado = value;
                NotifyPropertyChanged("Selecionado");
            }
        }

        public bool Habilitado
        {
            get
            {
                return _habilitado;
            }
            set
            {
                _habilitado = value;
                NotifyPropertyChanged("Habilitado");
            }
        }
    }
}
