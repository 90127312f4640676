/*
 * One-way converter that calls the public parameterless method named by the string parameter on
 * the bound value and returns its result, or null when the value, the name or a matching method is
 * missing.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public sealed class MethodToValueConverter : IValueConverter
    {
        #region IValueConverter Members

        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            String methodName = parameter as String;

            if (value == null || methodName == null)
            {
                return null;
            }

            if (value.GetType().GetMethod(methodName, new Type[0]) is not { } method)
            {
                return null;
            }

            // A void method also yields null from Invoke.
            return method.Invoke(value, new Object[0]);
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotSupportedException(GetType().Name + " can only be used for one way conversion.");
        }

        #endregion
    }
}
