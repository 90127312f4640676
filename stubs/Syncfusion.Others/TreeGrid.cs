// Stand-in for Syncfusion.SfTreeGrid.WPF (Syncfusion.UI.Xaml.TreeGrid): SfTreeGrid as a plain WPF DataGrid listing
// its ItemsSource; the parent/child property names are kept.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Syncfusion.UI.Xaml.Grid;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.TreeGrid")]

namespace Syncfusion.UI.Xaml.TreeGrid
{
    public enum AutoExpandMode { None, AllNodesExpanded }

    public class SfTreeGrid : DataGrid
    {
        public static readonly DependencyProperty SelfRelationRootValueProperty = DependencyProperty.Register(nameof(SelfRelationRootValue), typeof(object), typeof(SfTreeGrid));
        public SfTreeGrid() { AutoGenerateColumns = false; }
        public object SelfRelationRootValue { get => GetValue(SelfRelationRootValueProperty); set => SetValue(SelfRelationRootValueProperty, value); }
        public string ChildPropertyName { get; set; }
        public string ParentPropertyName { get; set; }
        public AutoExpandMode AutoExpandMode { get; set; }
        public new TreeGridColumn CurrentColumn => base.CurrentColumn as TreeGridColumn;
        public GridLengthUnitType ColumnSizer
        {
            get => ColumnWidth.IsStar ? GridLengthUnitType.Star : GridLengthUnitType.Auto;
            set => ColumnWidth = value == GridLengthUnitType.Star ? new DataGridLength(1, DataGridLengthUnitType.Star) : DataGridLength.Auto;
        }
    }

    public class TreeGridColumn : GridColumn { }
    public class TreeGridTextColumn : TreeGridColumn { }
    public class TreeGridTemplateColumn : TreeGridColumn { }
}
