/*
 * Contract for a localization source that resolves keys for a WPF target and culture, and reports
 * its available cultures, changes and errors.
 */
using System.Globalization;
using System.Windows;
using WPFLocalizeExtension.Providers;
using System.Collections.ObjectModel;

namespace _solrezo.Languages
{
    public interface ILocalizationProvider
    {

        /// <summary>
        /// The result is typed object, so a lookup may return non-text values.
        /// </summary>
        object GetLocalizedObject(string key, DependencyObject target, CultureInfo culture);
        ObservableCollection<CultureInfo> AvailableCultures { get; }

        event ProviderChangedEventHandler ProviderChanged;
        event ProviderErrorEventHandler ProviderError;
    }
}
