// Stand-in for Syncfusion.SfGrid.WPF (Syncfusion.UI.Xaml.Grid): SfDataGrid as a plain WPF DataGrid, its columns as
// DataGrid template columns showing the MappingName property, with only the members, events and enums the UI uses.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.UI.Xaml.Grid")]

namespace Syncfusion.UI.Xaml.Grid
{
    public enum GridSelectionMode { None, Single, Multiple, Extended }
    public enum GridSelectionUnit { Row, Cell }
    public enum GridLengthUnitType { None, Auto, AutoWithLastColumnFill, SizeToHeader, Star }
    public enum FilterRowPosition { None, Top, Bottom }

    public class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(IEnumerable added, IEnumerable removed) { AddedItems = added.Cast<object>().ToList(); RemovedItems = removed.Cast<object>().ToList(); }
        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public class GridCellToolTipOpeningEventArgs : EventArgs
    {
        public ToolTip ToolTip { get; set; }
    }
    public class CurrentCellActivatedEventArgs : EventArgs { }
    public class GridDetailsViewExpandedEventArgs : EventArgs { }
    public class CurrentCellRequestNavigateEventArgs : EventArgs
    {
        public object RowData { get; set; }
    }
    public class GridDetailsViewCollapsingEventArgs : EventArgs { }

    /// <summary>Grid: a DataGrid with the Syncfusion names for selection, sizing and editing.</summary>
    public class SfDataGrid : DataGrid
    {
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(nameof(SelectionMode), typeof(GridSelectionMode), typeof(SfDataGrid),
            new PropertyMetadata(GridSelectionMode.Single, (d, e) => ((DataGrid)d).SetValue(DataGrid.SelectionModeProperty,
                (GridSelectionMode)e.NewValue is GridSelectionMode.Single or GridSelectionMode.None ? DataGridSelectionMode.Single : DataGridSelectionMode.Extended)));
        public static readonly DependencyProperty ColumnSizerProperty = DependencyProperty.Register(nameof(ColumnSizer), typeof(GridLengthUnitType), typeof(SfDataGrid),
            new PropertyMetadata(GridLengthUnitType.None, (d, e) => ((DataGrid)d).ColumnWidth = (GridLengthUnitType)e.NewValue switch
            {
                GridLengthUnitType.Star or GridLengthUnitType.AutoWithLastColumnFill => new DataGridLength(1, DataGridLengthUnitType.Star),
                GridLengthUnitType.SizeToHeader => DataGridLength.SizeToHeader,
                _ => DataGridLength.Auto
            }));

        private bool syncing;
        private GridQueryableCollectionView view;

        public SfDataGrid()
        {
            base.SelectionMode = DataGridSelectionMode.Single;
            // Columns holds the grid columns; the DataGrid's own column list follows it, and the DataGrid's
            // automatic columns are made grid columns too.
            Columns.CollectionChanged += (s, e) => Sync(() => { base.Columns.Clear(); foreach (var c in Columns) base.Columns.Add(c); });
            base.Columns.CollectionChanged += (s, e) => Sync(() => { Columns.Clear(); foreach (var c in base.Columns.OfType<GridColumn>()) Columns.Add(c); });
            AutoGeneratingColumn += (s, e) => e.Column = new GridTextColumn { MappingName = e.PropertyName, HeaderText = e.PropertyName };
            // SelectedItems follows the DataGrid's selection, and the DataGrid's selection follows SelectedItems.
            SelectedItems.CollectionChanged += (s, e) => Sync(() =>
            {
                if (base.SelectionMode == DataGridSelectionMode.Single) { SelectedItem = SelectedItems.LastOrDefault(); return; }
                base.SelectedItems.Clear();
                foreach (var i in SelectedItems) base.SelectedItems.Add(i);
            });
            base.SelectionChanged += (s, e) =>
            {
                if (!ReferenceEquals(e.OriginalSource, this)) return;
                Sync(() => { SelectedItems.Clear(); foreach (var i in base.SelectedItems) SelectedItems.Add(i); });
                SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(e.AddedItems, e.RemovedItems));
            };
            // In cell selection the DataGrid reports cells, not rows: they are handed on as GridCellInfo.
            SelectedCellsChanged += (s, e) =>
            {
                if (base.SelectionUnit == DataGridSelectionUnit.Cell)
                    SelectionChanged?.Invoke(this, new GridSelectionChangedEventArgs(e.AddedCells.Select(c => new GridCellInfo(c)), e.RemovedCells.Select(c => new GridCellInfo(c))));
            };
        }

        public new Columns Columns { get; } = new Columns();
        private ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        public new ObservableCollection<object> SelectedItems
        {
            get => selectedItems;
            set { selectedItems.Clear(); foreach (var i in value ?? new ObservableCollection<object>()) selectedItems.Add(i); }
        }
        public new GridSelectionMode SelectionMode { get => (GridSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public new GridSelectionUnit SelectionUnit
        {
            get => base.SelectionUnit == DataGridSelectionUnit.Cell ? GridSelectionUnit.Cell : GridSelectionUnit.Row;
            set => base.SelectionUnit = value == GridSelectionUnit.Cell ? DataGridSelectionUnit.Cell : DataGridSelectionUnit.FullRow;
        }
        public new event GridSelectionChangedEventHandler SelectionChanged;
        public GridLengthUnitType ColumnSizer { get => (GridLengthUnitType)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public bool AllowEditing { get => !IsReadOnly; set => IsReadOnly = !value; }
        public bool AllowSorting { get => CanUserSortColumns; set => CanUserSortColumns = value; }
        public bool AllowGrouping { get; set; }
        public bool AllowFiltering { get; set; }
        public bool AllowDraggingRows { get; set; }
        public bool ShowGroupDropArea { get; set; }
        public bool ShowToolTip { get; set; }
        public bool AutoGenerateRelations { get; set; }
        public bool EnableDataVirtualization { get => EnableRowVirtualization; set => EnableRowVirtualization = value; }
        public FilterRowPosition FilterRowPosition { get; set; }
        public double HeaderRowHeight { get => ColumnHeaderHeight; set => ColumnHeaderHeight = value; }
        public bool ShowRowHeader
        {
            get => HeadersVisibility.HasFlag(DataGridHeadersVisibility.Row);
            set => HeadersVisibility = value ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column;
        }
        public ObservableCollection<GridViewDefinition> DetailsViewDefinition { get; } = new ObservableCollection<GridViewDefinition>();
        public ContextMenu GroupCaptionContextMenu { get; set; }
        public ContextMenu RecordContextMenu { get; set; }
        public GroupColumnDescriptions GroupColumnDescriptions { get; } = new GroupColumnDescriptions();
        public GridSelectionController SelectionController { get; set; }
        public GridRowDragDropController RowDragDropController { get; set; } = new GridRowDragDropController();
        public GridQueryableCollectionView View => view ??= new GridQueryableCollectionView(Items);

        /// <summary>Selects the rows from startRowIndex to endRowIndex (row indexes as GridIndexResolver gives them).</summary>
        public void SelectRows(int startRowIndex, int endRowIndex)
        {
            var from = GridIndexResolver.ResolveToRecordIndex(this, Math.Min(startRowIndex, endRowIndex));
            var to = GridIndexResolver.ResolveToRecordIndex(this, Math.Max(startRowIndex, endRowIndex));
            UnselectAll();
            for (int i = Math.Max(0, from); i <= to && i < Items.Count; i++)
                SelectedItems.Add(Items[i]);
        }

        public void SelectAll(bool canFocus) => SelectAll();

        public void ClearSelections(bool exceptCurrentRow)
        {
            var current = CurrentItem;
            UnselectAll();
            if (exceptCurrentRow && current != null) SelectedItem = current;
        }

        public void RefreshColumns() => Items.Refresh();
        public List<GridCellInfo> GetSelectedCells() => SelectedCells.Select(c => new GridCellInfo(c)).ToList();
        public void ExpandAllDetailsView() { }

        public event EventHandler<GridCellToolTipOpeningEventArgs> CellToolTipOpening;
        public event EventHandler<CurrentCellActivatedEventArgs> CurrentCellActivated;
        public event EventHandler<CurrentCellRequestNavigateEventArgs> CurrentCellRequestNavigate;
        public event EventHandler<GridDetailsViewCollapsingEventArgs> DetailsViewCollapsing;

        /// <summary>Runs one side of a two-way copy, unless the other side's copy is what caused it.</summary>
        private void Sync(Action sync)
        {
            if (syncing) return;
            syncing = true;
            try { sync(); } finally { syncing = false; }
        }

        protected override void OnItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            view = null;
        }

        internal void RaiseCellToolTipOpening(ToolTip toolTip) => CellToolTipOpening?.Invoke(this, new GridCellToolTipOpeningEventArgs { ToolTip = toolTip });
        internal void RaiseRequestNavigate(object rowData) => CurrentCellRequestNavigate?.Invoke(this, new CurrentCellRequestNavigateEventArgs { RowData = rowData });

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            CurrentCellActivated?.Invoke(this, new CurrentCellActivatedEventArgs());
        }
    }

    public class Columns : ObservableCollection<GridColumn>
    {
        /// <summary>The column with this MappingName, or null.</summary>
        public GridColumn this[string mappingName] => System.Linq.Enumerable.FirstOrDefault(this, c => c.MappingName == mappingName);
    }

    /// <summary>Relation shown under a record: the property holding the child rows and the grid showing them.</summary>
    [ContentProperty(nameof(DataGrid))]
    public class GridViewDefinition : DependencyObject
    {
        public string RelationalColumn { get; set; }
        public SfDataGrid DataGrid { get; set; }
    }

    /// <summary>Column: a DataGrid template column; with no CellTemplate it shows the MappingName property as text.</summary>
    public class GridColumn : DataGridTemplateColumn
    {
        public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(nameof(HeaderText), typeof(string), typeof(GridColumn),
            new PropertyMetadata(null, (d, e) => ((GridColumn)d).Header = e.NewValue));
        public static readonly DependencyProperty MappingNameProperty = DependencyProperty.Register(nameof(MappingName), typeof(string), typeof(GridColumn),
            new PropertyMetadata(null, (d, e) => ((GridColumn)d).SortMemberPath = (string)e.NewValue));

        public string HeaderText { get => (string)GetValue(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public string MappingName { get => (string)GetValue(MappingNameProperty); set => SetValue(MappingNameProperty, value); }
        public bool IsHidden { get => Visibility != Visibility.Visible; set => Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        public bool ShowToolTip { get; set; }
        public bool ShowHeaderToolTip { get; set; }
        public bool AllowEditing { get => !IsReadOnly; set => IsReadOnly = !value; }
        public TextAlignment TextAlignment { get; set; }
        public string StringFormat { get; set; }
        public GridLengthUnitType ColumnSizer { get; set; }
        public bool UseBindingValue { get; set; }
        public BindingBase ValueBinding { get; set; }

        protected override FrameworkElement GenerateElement(DataGridCell cell, object dataItem)
        {
            if (CellTemplate != null || (string.IsNullOrEmpty(MappingName) && ValueBinding == null)) return base.GenerateElement(cell, dataItem);
            var text = new TextBlock { TextAlignment = TextAlignment, Margin = new Thickness(2, 0, 2, 0) };
            var binding = ValueBinding ?? new Binding(MappingName) { StringFormat = StringFormat };
            var grid = DataGridOwner as SfDataGrid;
            if (this is GridHyperlinkColumn)
            {
                // A link cell asks its grid to navigate, handing on the row's record.
                var run = new System.Windows.Documents.Run();
                run.SetBinding(System.Windows.Documents.Run.TextProperty, binding);
                var link = new System.Windows.Documents.Hyperlink(run);
                link.Click += (s, e) => grid?.RaiseRequestNavigate(dataItem);
                text.Inlines.Add(link);
            }
            else text.SetBinding(TextBlock.TextProperty, binding);
            if (ShowToolTip || grid?.ShowToolTip == true)
            {
                var tip = new ToolTip();
                text.ToolTip = tip;
                text.ToolTipOpening += (s, e) => { tip.Content = text.Text; grid?.RaiseCellToolTipOpening(tip); };
            }
            return text;
        }
    }

    public class GridTextColumn : GridColumn { }
    public class GridTemplateColumn : GridColumn { }
    public class GridHyperlinkColumn : GridColumn { }
    public class GridDateTimeColumn : GridColumn { }
    public class GridNumericColumn : GridColumn
    {
        public int NumberDecimalDigits { get => digits; set { digits = value; StringFormat = "N" + value; } }
        private int digits;
    }
    public class GridCurrencyColumn : GridColumn
    {
        public GridCurrencyColumn() { StringFormat = "C"; }
    }

    public class GroupColumnDescription
    {
        public string ColumnName { get; set; }
        public IValueConverter Converter { get; set; }
    }
    public class GroupColumnDescriptions : ObservableCollection<GroupColumnDescription> { }

    /// <summary>The grid's records seen as one top-level group (the stand-in grid does not group).</summary>
    public class GridQueryableCollectionView
    {
        public GridQueryableCollectionView(IEnumerable items)
        {
            var top = new Syncfusion.Data.Group();
            foreach (var i in items) { var r = new Syncfusion.Data.RecordEntry(i); top.Records.Add(r); top.DisplayElements.Add(r); }
            TopLevelGroup = top;
        }
        public Syncfusion.Data.Group TopLevelGroup { get; }
        public IList<Syncfusion.Data.RecordEntry> Records => TopLevelGroup.Records;
    }

    /// <summary>A selected cell: its column and the record of its row.</summary>
    public class GridCellInfo
    {
        public GridCellInfo(DataGridCellInfo cell) { Column = cell.Column as GridColumn; RowData = cell.Item; }
        public GridColumn Column { get; }
        public object RowData { get; }
    }

    public class GridRowInfo
    {
        public Syncfusion.Data.NodeEntry NodeEntry { get; set; }
        public int RowIndex { get; set; }
        public object RowData { get; set; }
    }

    public class GridPointerEventArgs : EventArgs { }

    /// <summary>Selection logic of a grid: the selected rows of the DataGrid it serves.</summary>
    public class GridSelectionController
    {
        public GridSelectionController(SfDataGrid dataGrid) { DataGrid = dataGrid; }
        public SfDataGrid DataGrid { get; }
        public List<GridRowInfo> SelectedRows => DataGrid.SelectedItems.Cast<object>()
            .Select(o => new GridRowInfo { RowData = o, NodeEntry = new Syncfusion.Data.RecordEntry(o), RowIndex = GridIndexResolver.ResolveToRowIndex(DataGrid, DataGrid.Items.IndexOf(o)) }).ToList();
        public virtual void HandlePointerOperations(GridPointerEventArgs args, Syncfusion.UI.Xaml.ScrollAxis.RowColumnIndex rowColumnIndex) { }
        public void SelectRows(int startRowIndex, int endRowIndex) => DataGrid.SelectRows(startRowIndex, endRowIndex);
    }

    /// <summary>Row index (counting the header row) to record index and back.</summary>
    public static class GridIndexResolver
    {
        public static int ResolveToRecordIndex(this SfDataGrid grid, int rowIndex) => rowIndex < 0 ? rowIndex : rowIndex - 1;
        public static int ResolveToRowIndex(this SfDataGrid grid, int recordIndex) => recordIndex < 0 ? recordIndex : recordIndex + 1;
    }

    public class GridRowDragStartEventArgs : EventArgs { public bool ShowDragUI { get; set; } = true; }
    public class GridRowDragOverEventArgs : EventArgs { public bool ShowDragUI { get; set; } = true; }
    public class GridRowDropEventArgs : EventArgs { public bool ShowDragUI { get; set; } = true; }
    public class GridRowDroppedEventArgs : EventArgs { public bool ShowDragUI { get; set; } = true; }

    /// <summary>Row drag-and-drop events; the stand-in grid does not start row drags, so they are not raised.</summary>
    public class GridRowDragDropController
    {
        public event EventHandler<GridRowDragStartEventArgs> DragStart;
        public event EventHandler<GridRowDragOverEventArgs> DragOver;
        public event EventHandler<GridRowDropEventArgs> Drop;
        public event EventHandler<GridRowDroppedEventArgs> Dropped;
    }

    /// <summary>Group of records built for a grouped view.</summary>
    public class VirtualGroup : Syncfusion.Data.Group { }

    /// <summary>Row header cell, a target of styles.</summary>
    public class GridRowHeaderCell : ContentControl { }
}

namespace Syncfusion.UI.Xaml.ScrollAxis
{
    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
    }
}
