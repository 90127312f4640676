/*
 * Converts a TipoWorkflow value for one-way bindings through EnumsTransform.GetTipoWorkflow; null
 * passes through as null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterTipoWorkflow : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }

                return EnumsTransform.GetTipoWorkflow((TipoWorkflow)value);

            }
            catch(Exception ex)
            {
                CbMessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Converting back is not supported, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
