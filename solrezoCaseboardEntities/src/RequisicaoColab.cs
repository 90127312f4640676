/*
 * Represents a collaboration request: its user ID, name, description, status, attached
 * visual-search file, creation and finish dates, and a read flag. The read flag raises
 * PropertyChanged when assigned.
 */
using System;

namespace _solrezo.Caseboard.Entities
{
    public class RequisicaoColab : System.ComponentModel.INotifyPropertyChanged
    {
        private bool _leitura;

        public int ID { get; set; }
        public int UsuarioColabID { get; set; }
        public string Nome { get; set; }
        public string Descricao { get; set; }
        public StatusRequisicaoColab Status { get; set; }
        public ArquivoCaseboard PesquisaVisual { get; set; }
        /// <summary>
        /// Only Leitura raises PropertyChanged. The other properties change without notice, so
        /// bound views do not refresh for them.
        /// </summary>
        public bool Leitura
        {
            get
            {
                return _leitura;
            }
            set
            {
                // The event is raised on every set, even when the value stays the same.
                _leitura = value;
                NotifyPropertyChanged("Leitura");
            }
        }
        public DateTime DataCriacao { get; set; }
        public DateTime? DataFinalizacao { get; set; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            // Without this check, raising the event with no subscribers would throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(info));
            }
        }
    }

    
}
