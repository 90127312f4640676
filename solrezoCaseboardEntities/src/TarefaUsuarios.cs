/*
 * A selectable row for assigning users or teams to a task. Integrantes nests more rows of the same
 * type, so a team row can hold its member rows. Selecionado and Automatico raise PropertyChanged
 * so check boxes stay in sync; the other properties do not notify.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace _solrezo.Caseboard.Entities
{
    public class TarefaUsuarios : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts as an empty list, so members can be added at once; its rows can hold their own
        /// Integrantes.
        /// </summary>
        public List<TarefaUsuarios> Integrantes { get; set; } = new List<TarefaUsuarios>();
        public int UsuarioID { get; set; }
        public int EquipeID { get; set; }
        public int TarefaID { get; set; }
        public String NomeTarefa { get; set; }
        public ImageSource Icone { get; set; }

        #region Propriedades e Metodos da classe de NotifyPropertyChanged

        private bool _selecionado;
        public bool Selecionado
        {
            get { return _selecionado; }
            // Raises the event on every set, even with an unchanged value.
            set { _selecionado = value; NotifyPropertyChanged("Selecionado"); }
        }

        private bool _automatico;
        public bool Automatico
        {
            get { return _automatico; }
            set { _automatico = value; NotifyPropertyChanged("Automatico"); }
        }

        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged will raise the PropertyChanged event passing the
        // source property that is being updated.
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers, nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
