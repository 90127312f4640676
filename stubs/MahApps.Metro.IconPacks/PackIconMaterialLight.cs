// Stand-in for MahApps.Metro.IconPacks (not served): PackIconMaterialLight as the views use it.
// The icon font's paths are not shipped: the control shows the icon's name as text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/iconpacks", "MahApps.Metro.IconPacks")]

namespace MahApps.Metro.IconPacks
{
    public enum PackIconMaterialLightKind { None, Plus }

    public class PackIconMaterialLight : ContentControl
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind),
            typeof(PackIconMaterialLightKind), typeof(PackIconMaterialLight),
            new PropertyMetadata(PackIconMaterialLightKind.None, (d, e) => ((PackIconMaterialLight)d).Content = e.NewValue.ToString()));

        public PackIconMaterialLightKind Kind
        {
            get => (PackIconMaterialLightKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }
}
