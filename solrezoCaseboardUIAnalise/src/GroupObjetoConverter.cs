/*
 * A one-way WPF value converter that turns every bound value into an empty string and throws
 * NotSupportedException when asked to convert back.
 */
using System;

namespace _solrezo.Caseboard.UI.Analise
{
    public class GroupObjetoConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }   
}
