/*
 * Turns a bound value into an icon by passing its string form to IconeHelper.GetIcone, and
 * converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI
{
    public class ConverterIconeEntidade:IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null value throws on ToString; like any other failure, it is shown in a
                // message box and null is returned.
                return IconeHelper.GetIcone(value.ToString());
            }
            catch (Exception ex)
            {
                CbMessageBox.Show(ex.Message, MessageBoxImagem.Erro);
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
