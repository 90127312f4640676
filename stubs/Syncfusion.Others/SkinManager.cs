// Stand-in for Syncfusion.SfSkinManager.WPF: themes are not applied; the theme set on an element is kept.
using System.Windows;

namespace Syncfusion.SfSkinManager
{
    public class Theme
    {
        public Theme() { }
        public Theme(string themeName) { ThemeName = themeName; }
        public string ThemeName { get; set; }
    }

    public static class SfSkinManager
    {
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.RegisterAttached("Theme", typeof(Theme), typeof(SfSkinManager));
        public static void SetTheme(DependencyObject obj, Theme theme) => obj.SetValue(ThemeProperty, theme);
        public static Theme GetTheme(DependencyObject obj) => (Theme)obj.GetValue(ThemeProperty);
    }
}
