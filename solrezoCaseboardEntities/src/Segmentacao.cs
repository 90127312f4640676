/*
 * Serializable base record tying a group to an object, with creation and change audit fields and
 * three restriction flags. Only the flags raise PropertyChanged, so bound views refresh on flag
 * changes but not on the plain auto-properties.
 */
using System;
using System.ComponentModel;

namespace _solrezo.Caseboard.Entities
{

    [Serializable]
    public class Segmentacao : INotifyPropertyChanged
    {
        public int GrupoID { get; set; }
        public string GrupoNome { get; set; }

        public int ObjetoID { get; set; }

        public DateTime DataCriacao { get; set; }

        public int UsuarioIDCriacao { get; set; }

        public DateTime? DataAlteracao { get; set; }

        public int? UsuarioIDAlteracao { get; set; }

        private bool _naoVisualizar;
        public bool NaoVisualizar
        {
            get { return _naoVisualizar; }
            set
            {
                _naoVisualizar = value;
                // The event is raised on every assignment, even when the value does not change.
                NotifyPropertyChanged("NaoVisualizar");
            }
        }

        private bool _naoAlterar;
        public bool NaoAlterar
        {
            get { return _naoAlterar; }
            set
            {
                _naoAlterar = value;
                NotifyPropertyChanged("NaoAlterar");
            }
        }

        private bool _naoMover;
        /// <summary>
        /// This property is backed by _naoMover, but it notifies under its own name, NaoRemover, so
        /// bindings to this property resolve.
        /// </summary>
        public bool NaoRemover
        {
            get { return _naoMover; }
            set
            {
                _naoMover = value;
                NotifyPropertyChanged("NaoRemover");
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
