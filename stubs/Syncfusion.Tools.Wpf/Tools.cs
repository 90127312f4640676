// Stand-in for Syncfusion.Tools.Wpf (Syncfusion.Windows.Tools.Controls): TabControlExt, TabItemExt, DockingManager,
// DropDownButtonAdv and ColorPickerPalette as plain WPF controls, with only the members the UI uses.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]

namespace Syncfusion.Windows.Tools.Controls
{
    public enum CloseButtonType { Hide }

    public class SelectedItemChangedEventArgs : EventArgs { }

    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);

    public class CloseTabEventArgs : RoutedEventArgs { }

    public delegate void CloseTabEventHandler(object sender, CloseTabEventArgs e);

    /// <summary>Tab control: here a TabControl that also reports its selection through SelectedItemChangedEvent.</summary>
    public class TabControlExt : TabControl
    {
        public CloseButtonType CloseButtonType { get; set; }
        public bool ShowTabListContextMenu { get; set; }
        public bool ShowTabItemContextMenu { get; set; }
        public event SelectedItemChangedEventHandler SelectedItemChangedEvent;
        public event PropertyChangedCallback SelectedIndexChanged;
        /// <summary>Raised by the real control when a tab's close button is clicked; this stand-in's tabs have no close button.</summary>
        public event CloseTabEventHandler TabClosed;

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (!ReferenceEquals(e.OriginalSource, this)) return;
            SelectedItemChangedEvent?.Invoke(this, new SelectedItemChangedEventArgs());
            var oldIndex = e.RemovedItems.Count > 0 ? Items.IndexOf(e.RemovedItems[0]) : -1;
            SelectedIndexChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(SelectedIndexProperty, oldIndex, SelectedIndex));
        }

        protected override DependencyObject GetContainerForItemOverride() => new TabItemExt();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is TabItem;
    }

    public class TabItemExt : TabItem
    {
    }

    public enum DockState { Dock, Document }
    public enum DockSide { Left, Top, Right, Bottom }

    /// <summary>Docking host: here a ContentControl laying its children out in a DockPanel, each docked child on the
    /// side given by SideInDockedMode and the last child (the document) filling the rest.</summary>
    [ContentProperty(nameof(Children))]
    public class DockingManager : ContentControl
    {
        private readonly DockPanel host = new DockPanel { LastChildFill = true };
        public DockingManager() { Content = host; }
        public UIElementCollection Children => host.Children;
        public bool UseDocumentContainer { get; set; }

        public static readonly DependencyProperty StateProperty = DependencyProperty.RegisterAttached("State", typeof(DockState), typeof(DockingManager), new PropertyMetadata(DockState.Dock));
        public static DockState GetState(DependencyObject o) => (DockState)o.GetValue(StateProperty);
        public static void SetState(DependencyObject o, DockState v) => o.SetValue(StateProperty, v);

        public static readonly DependencyProperty SideInDockedModeProperty = DependencyProperty.RegisterAttached("SideInDockedMode", typeof(DockSide), typeof(DockingManager),
            new PropertyMetadata(DockSide.Left, (d, e) => DockPanel.SetDock((UIElement)d, (DockSide)e.NewValue switch
            {
                DockSide.Top => Dock.Top,
                DockSide.Right => Dock.Right,
                DockSide.Bottom => Dock.Bottom,
                _ => Dock.Left
            })));
        public static DockSide GetSideInDockedMode(DependencyObject o) => (DockSide)o.GetValue(SideInDockedModeProperty);
        public static void SetSideInDockedMode(DependencyObject o, DockSide v) => o.SetValue(SideInDockedModeProperty, v);
    }

    public enum SizeMode { Normal, Large }
    public enum DropDownPlacement { Bottom, Right }

    /// <summary>Button with a drop-down: here a ToggleButton that shows its content in a popup below it.</summary>
    [ContentProperty(nameof(DropDownContent))]
    public class DropDownButtonAdv : ToggleButton
    {
        private readonly Popup popup = new Popup { StaysOpen = false };

        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(DropDownButtonAdv),
            new PropertyMetadata(null, (d, e) => ((DropDownButtonAdv)d).UpdateFace()));
        public static readonly DependencyProperty SmallIconProperty = DependencyProperty.Register(nameof(SmallIcon), typeof(ImageSource), typeof(DropDownButtonAdv),
            new PropertyMetadata(null, (d, e) => ((DropDownButtonAdv)d).UpdateFace()));
        public static readonly DependencyProperty LargeIconProperty = DependencyProperty.Register(nameof(LargeIcon), typeof(ImageSource), typeof(DropDownButtonAdv),
            new PropertyMetadata(null, (d, e) => ((DropDownButtonAdv)d).UpdateFace()));
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(nameof(IsDropDownOpen), typeof(bool), typeof(DropDownButtonAdv),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DropDownButtonAdv)d).OnIsDropDownOpenChanged((bool)e.NewValue)));

        public DropDownButtonAdv()
        {
            popup.PlacementTarget = this;
            popup.Closed += (s, e) => { IsDropDownOpen = false; DropDownClosed?.Invoke(this, new RoutedEventArgs()); };
            Click += (s, e) => IsDropDownOpen = IsChecked == true;
        }

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public ImageSource SmallIcon { get => (ImageSource)GetValue(SmallIconProperty); set => SetValue(SmallIconProperty, value); }
        public ImageSource LargeIcon { get => (ImageSource)GetValue(LargeIconProperty); set => SetValue(LargeIconProperty, value); }
        public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }
        public SizeMode SizeMode { get; set; }
        public DropDownPlacement DropDownContextMenuPlacement
        {
            get => popup.Placement == PlacementMode.Right ? DropDownPlacement.Right : DropDownPlacement.Bottom;
            set => popup.Placement = value == DropDownPlacement.Right ? PlacementMode.Right : PlacementMode.Bottom;
        }
        public object DropDownContent { get => popup.Child; set => popup.Child = value as UIElement ?? new ContentControl { Content = value }; }
        public event RoutedEventHandler DropDownClosed;
        public event RoutedEventHandler DropDownOpened;
        public bool StaysOpen { get => popup.StaysOpen; set => popup.StaysOpen = value; }

        private void OnIsDropDownOpenChanged(bool open)
        {
            popup.IsOpen = open;
            IsChecked = open;
            if (open) DropDownOpened?.Invoke(this, new RoutedEventArgs());
        }

        private void UpdateFace()
        {
            var icon = SizeMode == SizeMode.Large ? LargeIcon ?? SmallIcon : SmallIcon ?? LargeIcon;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            if (icon != null) panel.Children.Add(new Image { Source = icon, Width = 16, Height = 16, Margin = new Thickness(0, 0, 4, 0) });
            if (Label != null) panel.Children.Add(new TextBlock { Text = Label, VerticalAlignment = VerticalAlignment.Center });
            Content = panel;
        }
    }

    public class SelectedBrushChangedEventArgs : EventArgs
    {
        public SelectedBrushChangedEventArgs(Brush newBrush) { NewBrush = newBrush; }
        public Brush NewBrush { get; }
        public Color NewColor => (NewBrush as SolidColorBrush)?.Color ?? Colors.Transparent;
    }

    /// <summary>Parameter of a colour-selection command: the brush chosen.</summary>
    public class ColorSelectedCommandArgs
    {
        public ColorSelectedCommandArgs(Brush brush) { Brush = brush; }
        public Brush Brush { get; }
    }

    /// <summary>Colour picker: here a ComboBox of the named colours; the chosen one is SelectedBrush/Color.</summary>
    public class ColorPickerPalette : ComboBox
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Color), typeof(ColorPickerPalette),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPickerPalette)d).OnColorChanged((Color)e.NewValue, e)));
        public static readonly DependencyProperty SelectedBrushProperty = DependencyProperty.Register(nameof(SelectedBrush), typeof(Brush), typeof(ColorPickerPalette),
            new PropertyMetadata(null, (d, e) => ((ColorPickerPalette)d).OnBrushChanged((Brush)e.NewValue)));

        public ColorPickerPalette()
        {
            foreach (var p in typeof(Colors).GetProperties())
            {
                var c = (Color)p.GetValue(null);
                var b = new SolidColorBrush(c);
                Items.Add(new ComboBoxItem { Content = new Border { Background = b, Width = 40, Height = 14, ToolTip = p.Name }, Tag = c });
            }
        }

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public Brush SelectedBrush { get => (Brush)GetValue(SelectedBrushProperty); set => SetValue(SelectedBrushProperty, value); }
        public event EventHandler<SelectedBrushChangedEventArgs> SelectedBrushChanged;
        public event PropertyChangedCallback ColorChanged;
        /// <summary>Executed with a ColorSelectedCommandArgs each time the user picks a colour.</summary>
        public ICommand SelectedCommand { get; set; }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is not ComboBoxItem { Tag: Color c }) return;
            Color = c;
            var args = new ColorSelectedCommandArgs(SelectedBrush);
            if (SelectedCommand?.CanExecute(args) == true) SelectedCommand.Execute(args);
        }

        private void OnColorChanged(Color c, DependencyPropertyChangedEventArgs e)
        {
            ColorChanged?.Invoke(this, e);
            if ((SelectedBrush as SolidColorBrush)?.Color != c) SelectedBrush = new SolidColorBrush(c);
        }

        private void OnBrushChanged(Brush n)
        {
            if (n is SolidColorBrush s && s.Color != Color) Color = s.Color;
            SelectedBrushChanged?.Invoke(this, new SelectedBrushChangedEventArgs(n));
        }
    }
}
