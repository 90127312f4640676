/*
 * Wraps a user as a bindable list entry with a display color and a selection flag, filled from a
 * Usuario through SetUsuario; only Selecionado raises PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemUsuario : INotifyPropertyChanged
    {
        private bool _selecionado;
        public bool Selecionado
        {
            get { return _selecionado; }
            set
            {
                _selecionado = value;
                NotifyPropertyChanged("Selecionado");
            }
        }
        public int UsuarioID { get; set; }
        public string Nome { get; set; }
        /// <summary>
        /// Uses the first character of Nome, upper-cased with the current culture; Nome must be
        /// non-null and non-empty, or the indexing throws.
        /// </summary>
        public string Letra
        {
            get
            {
                return Nome[0].ToString().ToUpper();
            }
        }
        public SolidColorBrush Cor { get; set; }

        #region [ EVENTOS ]

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region [ MÉTODOS ]

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        /// <summary>
        /// Copies the user's id and full name and stores the given brush. It then marks the item
        /// selected through the property, so bound views are notified.
        /// </summary>
        internal void SetUsuario(Usuario usuario, SolidColorBrush cor)
        {
            UsuarioID = usuario.UsuarioID;
            Nome = usuario.NomeCompleto;
            Cor = cor;
            Selecionado = true;
        }
       #endregion
    }
}
