/*
 * Bindable model for one tool tile. Selecionado and Habilitado raise PropertyChanged so bound
 * controls follow changes. Icon, name and color are recomputed from Ferramenta through application
 * resources on every read. Ferramenta and Count raise no notification.
 */
using _solrezo.Caseboard.Entities;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ItemFerramenta : INotifyPropertyChanged
    {
        public bool Selecionado { get { return _selecionado; } set { _selecionado = value; NotifyPropertyChanged("Selecionado"); } }

        public bool Habilitado { get { return _habilitado; } set { _habilitado = value; NotifyPropertyChanged("Habilitado"); } }

        public Ferramenta Ferramenta { get; set; }

        /// <summary>
        /// Null when the resource for the icon key is missing or is not an ImageSource; the same
        /// applies to Cor with SolidColorBrush.
        /// </summary>
        public ImageSource Source { get { return Application.Current.Resources[EnumsTransform.RetornaStringIconeFerramenta(Ferramenta)] as ImageSource; } }

        public string NomeFerramenta { get { return EnumsTransform.RetornaStringFerramenta(Ferramenta); } }

        public int Count { get; set; }

        public SolidColorBrush Cor { get { return Application.Current.Resources[EnumsTransform.RetornaStringCorClaraFerramenta(Ferramenta)] as SolidColorBrush; } }

        /// <summary>
        /// Raises the event only when there are subscribers.
        /// </summary>
        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private bool _selecionado;

        private bool _habilitado;
    }
}
