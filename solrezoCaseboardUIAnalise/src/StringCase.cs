using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Converters
{
    /// <summary>Text case converters for bindings (ProcessarMetadados' headers and buttons).</summary>
    public static class StringCase
    {
        /// <summary>Upper-cases the first letter of each word; the other letters stay as they are.</summary>
        public static readonly IValueConverter UpperWordCaseConverter = new UpperWordCase();

        private class UpperWordCase : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value is string texto
                    ? string.Join(" ", texto.Split(' ').Select(p => p.Length == 0 ? p : char.ToUpper(p[0], culture) + p.Substring(1)))
                    : value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
