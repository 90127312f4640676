using System.Windows.Markup;

namespace _solrezo.Languages
{
    /// <summary>
    /// XAML {custom:Label Label=key}: the text of key in the Labels resource.
    /// </summary>
    public class LabelExtension : MarkupExtension
    {
        public string Label { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Lang.Label(Label);
        }
    }

    /// <summary>
    /// XAML {custom:BindingLang key}: the text of key in the Labels resource.
    /// </summary>
    public class BindingLangExtension : MarkupExtension
    {
        public BindingLangExtension() { }

        public BindingLangExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return Lang.Label(Key);
        }
    }
}
