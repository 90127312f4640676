/*
 * One-way WPF converter: calls the public parameterless method named by the string parameter on
 * the bound value and returns the children of the first JToken it yields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Newtonsoft.Json.Linq;

namespace _solrezo.Caseboard.UI.Analise
{
    internal class ComplexPropertyMethodToValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            String methodName = parameter as String;

            if (value == null || methodName == null)
            {
                return null;
            }

            // The empty Type array limits the lookup to a parameterless overload; no match returns
            // null.
            if (value.GetType().GetMethod(methodName, new Type[0]) is not { } method)
            {
                return null;
            }

            // An empty sequence makes First throw.
            return ((IEnumerable<JToken>)method.Invoke(value, new Object[0])).First().Children();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can only be used for one way conversion.");
        }

        #endregion
    }
}
