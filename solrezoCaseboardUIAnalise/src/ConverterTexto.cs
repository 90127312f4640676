/*
 * Converts a bound ConclusaoDoCaso value into a fill brush through a switch, with one colour per
 * case state and #ff9696 for any value not listed.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using _solrezo.Caseboard.Entities;

namespace _solrezo.Caseboard.UI.Analise
{
    /// <summary>
    /// Maps a case's closing state to a fill brush; DentroDoPrazo and Cancelado share the same
    /// colour.
    /// </summary>
    public class ConverterTexto : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so a null or a non-ConclusaoDoCaso value throws here;
            // unlike ConverterGanttNode, there is no catch that falls back to a default brush.
            switch ((ConclusaoDoCaso)value)
            {
                case ConclusaoDoCaso.DentroDoPrazo: return (SolidColorBrush)new BrushConverter().ConvertFrom("#75baec");
                case ConclusaoDoCaso.Pausado: return (SolidColorBrush)new BrushConverter().ConvertFrom("#6c7c96");
                case ConclusaoDoCaso.Cancelado: return (SolidColorBrush)new BrushConverter().ConvertFrom("#75baec");
                case ConclusaoDoCaso.Encerrado: return (SolidColorBrush)new BrushConverter().ConvertFrom("#abecca");
                case ConclusaoDoCaso.Atrasado: return (SolidColorBrush)new BrushConverter().ConvertFrom("#fdcbcc");
                // Reached by any enum value without its own case, including numeric values outside
                // the named members.
                default: return (SolidColorBrush)new BrushConverter().ConvertFrom("#ff9696");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
