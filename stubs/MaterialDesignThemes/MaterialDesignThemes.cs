// Stand-in for MaterialDesignThemes (not served): Card, PackIcon, HintAssist and Flipper as the views and
// their code use them. The icon font's paths are not shipped: a PackIcon shows its kind's name as text.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://materialdesigninxaml.net/winfx/xaml/themes", "MaterialDesignThemes.Wpf")]

namespace MaterialDesignThemes.Wpf
{
    public enum PackIconKind
    {
        AircraftCancel, Alert, AlertCircle, AlertCircleOutline, CancelBold, Check, CheckBlankCircle, CheckCircle,
        CheckCircleOutline, CheckDecagram, CheckboxIntermediate, ChevronLeft, ChevronRight, Close, CloseCircle,
        CursorDefault, CursorDefaultOutline, Delete, DotsHorizontal, FileDocument, FileFind, FolderOutline,
        FolderPlus, HandBackRight, HandBackRightOutline, HandLeft, HandPointing, Magnify, Minus, Mouse, MouseLeft,
        MouseLeftOutline, MouseOff, OrderAlphabeticalAscending, Pause, PauseOutline, Pencil, PencilOutline, Play,
        Plus, Regex, Restore, Shuffle, SortAlphabeticalAscending, SortAlphabeticalDescending,
        SortAlphabeticalReverseVariant, SortAlphabeticalVariant, SortAscending, SortDescending,
        SortVariantAscending, SortVariantDescending, Spinner, ToggleSwitch, ToggleSwitchOutline, TrashCanOutline,
        TrashOutline, VolumeHigh, VolumeMute,
    }

    public class PackIcon : ContentControl
    {
        public static readonly DependencyProperty KindProperty = DependencyProperty.Register(nameof(Kind),
            typeof(PackIconKind), typeof(PackIcon),
            new PropertyMetadata(default(PackIconKind), (d, e) => ((PackIcon)d).Content = e.NewValue.ToString()));

        public PackIconKind Kind
        {
            get => (PackIconKind)GetValue(KindProperty);
            set => SetValue(KindProperty, value);
        }
    }

    /// <summary>{materialDesign:PackIcon Kind=...} used as a value.</summary>
    public class PackIconExtension : MarkupExtension
    {
        public PackIconKind Kind { get; set; }

        public override object ProvideValue(System.IServiceProvider serviceProvider) => new PackIcon { Kind = Kind };
    }

    public class Card : ContentControl
    {
        public double UniformCornerRadius { get; set; }
    }

    public static class HintAssist
    {
        public static readonly DependencyProperty HintProperty = DependencyProperty.RegisterAttached("Hint",
            typeof(object), typeof(HintAssist), new PropertyMetadata(null));

        public static readonly DependencyProperty IsFloatingProperty = DependencyProperty.RegisterAttached("IsFloating",
            typeof(bool), typeof(HintAssist), new PropertyMetadata(false));

        public static void SetHint(DependencyObject element, object value) => element.SetValue(HintProperty, value);
        public static object GetHint(DependencyObject element) => element.GetValue(HintProperty);
        public static void SetIsFloating(DependencyObject element, bool value) => element.SetValue(IsFloatingProperty, value);
        public static bool GetIsFloating(DependencyObject element) => (bool)element.GetValue(IsFloatingProperty);
    }

    /// <summary>Shows FrontContent, or BackContent while IsFlipped.</summary>
    public class Flipper : ContentControl
    {
        private object front, back;
        private bool flipped;

        public object FrontContent { get => front; set { front = value; Show(); } }
        public object BackContent { get => back; set { back = value; Show(); } }
        public bool IsFlipped { get => flipped; set { flipped = value; Show(); } }

        private void Show() => Content = flipped ? back : front;
    }
}
