/*
 * WPF value converter that turns a FiltroCaso enum value into its localized label for display in
 * bindings. A null value yields null, a value with no case in the switch yields an empty string,
 * and a value that cannot be cast to FiltroCaso shows the error message and yields null.
 * Converting back throws, so it only fits one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using _solrezo.Caseboard.Entities;
using _solrezo.Languages;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterFiltroCaso : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value == null)
                {
                    return null;
                }
                var filtro = (FiltroCaso)value;
                return GetFiltroCaso(filtro);
            }
            catch (Exception e)
            {
                CbMessageBox.Show(e.Message);
                return null;
            }
        }

        /// <summary>
        /// Each known filter maps to a label key, for example FiltroCaso.Atrasados maps to
        /// Lang.Label("Atrasados").
        /// </summary>
        private object GetFiltroCaso(FiltroCaso filtro)
        {
            switch (filtro)
            {
                case FiltroCaso.Todos:
                    return Lang.Label("Todos");
                case FiltroCaso.Atuais:
                    return Lang.Label("Atuais");
                case FiltroCaso.Atrasados:
                    return Lang.Label("Atrasados");
                case FiltroCaso.Pausados:
                    return Lang.Label("Pausados");
                case FiltroCaso.Cancelados:
                    return Lang.Label("Cancelados");
                case FiltroCaso.EmFinalizacao:
                    return Lang.Label("Em_Finalizacao");
                case FiltroCaso.Finalizados:
                    return Lang.Label("Finalizados");
                default:
                    return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is refused, so bindings that use this converter must not write
            // values back to the source.
            throw new NotSupportedException();
        }
    }
}
