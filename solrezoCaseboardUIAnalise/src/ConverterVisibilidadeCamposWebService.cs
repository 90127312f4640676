/*
 * Decides whether a section of the web-service form is shown. It turns a bound
 * ObservableCollection<ItemChaveValor> into Visible when the collection holds an item of that
 * section's kinds and into Collapsed otherwise. It uses the same ConverterParameter names and kind
 * groups as ConverterListaCamposWebService.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterVisibilidadeCamposWebService : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value returns null, while a list with an unknown or missing parameter falls
            // through to Collapsed.
            if(value == null)
            {
                return null;
            }

            // Any other value type makes this cast throw.
            var lista = (ObservableCollection<ItemChaveValor>)value;

            // Example: a list holding one Header item gives Visible for header and Collapsed for
            // body. The result is a fixed Visibility computed once per call, so adding items to
            // the same collection does not by itself re-run the converter.
            switch (parameter?.ToString())
            {
                // Items of kind UrlParams are counted with Params, so they appear in the params
                // section.
                case "params":
                    return lista.Any(x => x.Tipo == TipoDeChave.UrlParams || x.Tipo == TipoDeChave.Params) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "authKeyValue":
                    return lista.Any(x => x.Tipo == TipoDeChave.ChaveApiKey || x.Tipo == TipoDeChave.ValorApiKey) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "authToken":
                    return lista.Any(x => x.Tipo == TipoDeChave.Token) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "authUsuarioSenha":
                    return lista.Any(x => x.Tipo == TipoDeChave.UsuarioBasicAuth || x.Tipo == TipoDeChave.SenhaBasicAuth) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "header":
                    return lista.Any(x => x.Tipo == TipoDeChave.Header) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "formData":
                    return lista.Any(x => x.Tipo == TipoDeChave.FormData) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                case "body":
                    return lista.Any(x => x.Tipo == TipoDeChave.Body) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                default:
                    return System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Converting back throws, so the binding must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
