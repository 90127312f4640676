/*
 * Turns an Entidade bound in XAML into its label through GetEtiqueta(true), and converts one way
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI
{
    public class ConverterEtiquetaEntidade : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Null passes through as null; a value that isn't an Entidade fails the cast,
                // which is caught and shown, and null is returned.
                if (value == null)
                    return null;
                else
                    return ((Entidade)value).GetEtiqueta(true);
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
