/*
 * One-way converter that formats JSON values for display: strings are wrapped in double quotes,
 * JSON null becomes the text Null, and everything else passes through unchanged.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public sealed class JValueConverter : IValueConverter
    {
   
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value is JValue val)
            {
                switch (val.Type)
                {
                    case JTokenType.String:
                        return $"\"{val.Value}\"";
                    case JTokenType.Null:
                        return "Null";
                }
            }

            // Numbers, booleans and non-JValue tokens such as objects or arrays are returned as
            // the same object.
            return value;
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can only be used for one way conversion.");
        }

    }
}
