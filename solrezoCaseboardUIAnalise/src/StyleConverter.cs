/*
 * Picks a background from the bound value's text: a plus sign gives #ffb1b4, else a minus sign
 * gives #b2e0b9, other text gives white, and empty text gives a default (transparent)
 * SolidColorBrush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace _solrezo.Caseboard.UI.Analise
{
    public class StyleConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // ToString is called on the raw value, so a null binding value throws.
            if (!String.IsNullOrEmpty(value.ToString()))
            {
                string style = value.ToString();


                // Plus is tested first, so "+5" and "-3+1" both get #ffb1b4, "-3" gets #b2e0b9 and
                // "0" gets white.
                if (style.Contains("+"))
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#ffb1b4");
                }
                else if (style.Contains("-"))
                {
                    return (SolidColorBrush)new BrushConverter().ConvertFrom("#b2e0b9");
                }
                else
                {
                    return Brushes.White;
                }
            }
            else
            {
                return new SolidColorBrush();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
