/*
 * One-way WPF converter that narrows a bound collection of key-value items to the kinds that one
 * section of a web-service form lists. The binding's ConverterParameter names the section.
 */
using _solrezo.Caseboard.Entities;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace _solrezo.Caseboard.UI.Analise
{
    public class ConverterListaCamposWebService : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value == null)
            {
                return null;
            }

            // The value must be an ObservableCollection<ItemChaveValor>; any other type makes this
            // cast throw.
            var lista = (ObservableCollection<ItemChaveValor>)value;

            // Each case returns a deferred LINQ query over the collection, evaluated whenever the
            // result is enumerated. An unknown or missing parameter returns null.
            switch (parameter?.ToString())
            {
                case "params":
                    return lista.Where(x => x.Tipo == TipoDeChave.UrlParams || x.Tipo == TipoDeChave.Params);
                case "authKeyValue":
                    return lista.Where(x => x.Tipo == TipoDeChave.ChaveApiKey || x.Tipo == TipoDeChave.ValorApiKey);
                case "authToken":
                    return lista.Where(x => x.Tipo == TipoDeChave.Token);
                case "authUsuarioSenha":
                    return lista.Where(x => x.Tipo == TipoDeChave.UsuarioBasicAuth || x.Tipo == TipoDeChave.SenhaBasicAuth);
                case "header":
                    return lista.Where(x => x.Tipo == TipoDeChave.Header);
                case "formData":
                    return lista.Where(x => x.Tipo == TipoDeChave.FormData);
                case "body":
                    return lista.Where(x => x.Tipo == TipoDeChave.Body);
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back throws, so bindings using this converter must be one-way.
            throw new NotSupportedException();
        }
    }
}
