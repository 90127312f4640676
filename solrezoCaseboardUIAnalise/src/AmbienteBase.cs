/*
 * Base for view models: a property setter calls OnPropertyChanged with no argument, and
 * CallerMemberName supplies that property's name to PropertyChanged.
 */
#region Bibliotecas
using _solrezo.Languages;
using System.Data.SQLite;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;
#endregion
namespace _solrezo.Caseboard.UI.Analise
{
    public class AmbienteBase : INotifyPropertyChanged
    {
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
