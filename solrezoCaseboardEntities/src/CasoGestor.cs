/*
 * Holds one case's summary for a manager's list: its id, name, start time, optional expected end
 * time, folder path and its target and involved entity lists. The two underscore properties turn
 * the dates into text for display. Only Selecionado raises PropertyChanged, so a bound view sees
 * changes to the selection but not to any other property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;

namespace _solrezo.Caseboard.Entities
{
    public class CasoGestor : INotifyPropertyChanged
    {
        public int IdBanco { get; set; }
        public string Nome { get; set; }

        public DateTime DataHoraInicio { get; set; }
        /// <summary>
        /// "G" in the current culture gives the general form, short date plus long time, so the
        /// text changes with the user's locale.
        /// </summary>
        public string _dataInicio { get { return this.DataHoraInicio.ToString("G", CultureInfo.CurrentCulture); } }

        public DateTime? DataHoraPrevistaFim { get; set; }
        public string _dataFim { get
            {
                // With no expected end the text is empty rather than a formatted default date.
                if (this.DataHoraPrevistaFim.HasValue)
                    return this.DataHoraPrevistaFim.Value.ToString("G", CultureInfo.CurrentCulture);
                else
                    return "";
            } }
        public string CaminhoPasta { get; set; }

        public List<Entidade> Alvos { get; set; }
        public List<Entidade> Envolvidos { get; set; }

        #region Propriedades e Metodos da classe de Notificacao
        // Declare the event 
        public event PropertyChangedEventHandler PropertyChanged;

        // NotifyPropertyChanged will raise the PropertyChanged event passing the
        // source property that is being updated.
        private void NotifyPropertyChanged(String info)
        {
            // With no subscribers the null check makes the call a no-op.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion

        private bool _selecionado;
        public bool Selecionado
        {
            get { return _selecionado; }
            // The event is raised on every set, even when the value has not changed.
            set { _selecionado = value; NotifyPropertyChanged("Selecionado"); }
        }
    }
}
