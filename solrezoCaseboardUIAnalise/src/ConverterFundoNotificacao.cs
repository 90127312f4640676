/*
 * Turns a bool binding value into the caption for a read/unread toggle: true gives the
 * mark-as-unread text and false gives the mark-as-read text.
 */
using _solrezo.Languages;
using System;
using System.Globalization;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterFundoNotificacao : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // A null or non-bool value fails the unboxing cast. The error box is then shown
                // and the exception is rethrown to the binding.
                return (bool)value ? "Marcar como não lido" : "Marcar como lido";
            }
            catch (Exception ex)
            {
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
