/*
 * Wraps a task attribute as a selectable checkbox row whose selection is reported to bindings
 * through PropertyChanged. The row wraps either a given AtributoTarefa or a new one filled from an
 * AtributoModelo. A visibility flag shows the default-pattern part only for text attributes.
 */
namespace _solrezo.Caseboard.UI.Analise
{
    using _solrezo.Caseboard.Entities;
    using System;
    using System.ComponentModel;
    using System.Windows;

    public class ItemCheckBoxAtributo : INotifyPropertyChanged
    {
        private bool _selecionado;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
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

        public AtributoTarefa AtributoTarefa { get; set; }

        /// <summary>
        /// Computed on each read and never announced through PropertyChanged. It reads
        /// AtributoTarefa, so that property must be set first, which the parameterless constructor
        /// does not do.
        /// </summary>
        public Visibility PadraoAplicavel
        {
            get
            {
                // Tipo is stored as an int, so the enum is converted before comparing.
                if (AtributoTarefa.Tipo == Convert.ToInt32(TipoDeDado.Texto))
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ItemCheckBoxAtributo() { }

        /// <summary>
        /// A fresh AtributoTarefa is created and passed with the model to TarefaHelper.SetJAtributo
        /// to fill it.
        /// </summary>
        public ItemCheckBoxAtributo(AtributoModelo atributoModelo)
        {
            AtributoTarefa = new AtributoTarefa();
            TarefaHelper.SetJAtributo(AtributoTarefa, atributoModelo);
        }

        public ItemCheckBoxAtributo(AtributoTarefa atributoTarefa)
        {
            AtributoTarefa = atributoTarefa;
        }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
