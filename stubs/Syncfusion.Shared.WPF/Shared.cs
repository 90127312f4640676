// Stand-in for Syncfusion.Shared.WPF (Syncfusion.Windows.Shared): ChromelessWindow, TitleBarControl and
// TileViewControl as plain WPF controls, with only the members the UI uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]

namespace Syncfusion.Windows.Shared
{
    /// <summary>Window with a title bar: here a plain Window.</summary>
    public class ChromelessWindow : Window
    {
        public static readonly DependencyProperty TitleBarHeightProperty =
            DependencyProperty.Register(nameof(TitleBarHeight), typeof(double), typeof(ChromelessWindow), new PropertyMetadata(30d));
        public double TitleBarHeight { get => (double)GetValue(TitleBarHeightProperty); set => SetValue(TitleBarHeightProperty, value); }
        public ControlTemplate CloseButtonTemplate { get; set; }

        /// <summary>Caption-button command: parameter "Minimize", "Maximize", "Restore" or "Close" on the button's window.</summary>
        public static ICommand DelegateCommand { get; } = new WindowCommand();

        private sealed class WindowCommand : ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter)
            {
                var w = Application.Current?.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive);
                if (w == null) return;
                switch (parameter as string)
                {
                    case "Minimize": w.WindowState = WindowState.Minimized; break;
                    case "Maximize": w.WindowState = WindowState.Maximized; break;
                    case "Restore": w.WindowState = WindowState.Normal; break;
                    case "Close": w.Close(); break;
                }
            }
        }
    }

    /// <summary>Title bar with an icon, a title and left header content.</summary>
    public class TitleBarControl : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(TitleBarControl));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(ImageSource), typeof(TitleBarControl));
        public static readonly DependencyProperty LeftHeaderContentProperty = DependencyProperty.Register(nameof(LeftHeaderContent), typeof(object), typeof(TitleBarControl));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource Icon { get => (ImageSource)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public object LeftHeaderContent { get => GetValue(LeftHeaderContentProperty); set => SetValue(LeftHeaderContentProperty, value); }
        public double IconWidth { get; set; }
        public double IconHeight { get; set; }
    }

    /// <summary>Tiles of items: here a ListBox.</summary>
    public class TileViewControl : ListBox
    {
    }
}
