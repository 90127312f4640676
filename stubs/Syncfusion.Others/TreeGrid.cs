// Stand-in for Syncfusion.SfTreeGrid.WPF (Syncfusion.UI.Xaml.TreeGrid): SfTreeGrid as a plain WPF DataGrid listing
// its records with their children below them; the parent/child property names are kept.
using System.Collections;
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

        private IEnumerable source;

        /// <summary>The root records; the grid lists each one followed by its child records (all nodes expanded) when
        /// ChildPropertyName names a collection of children, else the records as given.</summary>
        public new IEnumerable ItemsSource
        {
            get => source;
            set { source = value; base.ItemsSource = value == null ? null : Flatten(value).ToList(); }
        }

        private IEnumerable<object> Flatten(IEnumerable items)
        {
            foreach (var item in items)
            {
                yield return item;
                if (ParentPropertyName == null && ChildPropertyName != null
                    && item?.GetType().GetProperty(ChildPropertyName)?.GetValue(item) is IEnumerable children and not string)
                    foreach (var child in Flatten(children)) yield return child;
            }
        }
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
