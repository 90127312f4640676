/*
 * Maps a bool binding value to element visibility: true shows the element, and false collapses it
 * so it takes no layout space.
 */
using _solrezo.Languages;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterVisibilidadeBotao : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                return (bool)value == true ? Visibility.Visible : Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                // A null or non-bool value lands here. The message is shown first, then rethrown
                // so the binding still sees the failure.
                CbMessageBox.Show(ex.Message, Lang.Label("Workflow"), MessageBoxBotao.OK, MessageBoxImagem.Erro);
                throw;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
