// Stands in for Syncfusion.SfDataGrid.XForms (SfDataGrid, its columns, styles and event args); nothing is drawn.
// Row index 0 is the header row; row index r > 0 shows item r - 1 of ItemsSource. Cells show the item's MappingName value.
// For the device stand-in: TapCell(rowIndex, columnIndex) does what a tap on a cell does: it raises GridTapped with the
// row/column index and the row's item (none for the header); GetCellDisplayValue reads what a cell shows.
// Nothing is drawn, so the draw-time queries (QueryRowHeight, QueryColumnHeaderStyle) are held, never raised; GetCellStyle
// raises QueryCellStyle for one cell, as drawing it would, so the device can show the cells' colours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    /// <summary>
    /// The types here only hold what callers set; the grid's behaviour sits in GetCellDisplayValue,
    /// GetCellStyle and TapCell, which all map a row index to an item through RowItem.
    /// </summary>
    public enum ColumnSizer { Star, SizeToCells, Auto }
    /// <summary>
    /// SfDataGrid also navigates by Cell; this stub offers only Row.
    /// </summary>
    public enum NavigationMode { Row }
    /// <summary>
    /// SfDataGrid also has Single and Multiple selection; this stub offers only None and
    /// SingleDeselect.
    /// </summary>
    public enum SelectionMode { None, SingleDeselect }
    public enum VerticalOverScrollMode { None }
    /// <summary>
    /// SfDataGrid also offers Both, Horizontal and Vertical grid lines; only None exists here.
    /// </summary>
    public enum GridLinesVisibility { None }

    public class GridColumn
    {
        public string MappingName { get; set; }
        public string HeaderText { get; set; }
        public ColumnSizer ColumnSizer { get; set; }
        // Nothing is laid out, so no column has a width.
        public double ActualWidth { get; internal set; }
    }

    public class GridTextColumn : GridColumn { }

    public class Columns : ObservableCollection<GridColumn> { }

    public class DataGridStyle
    {
        public virtual Color GetHeaderBackgroundColor() => Color.Default;
        public virtual Color GetHeaderForegroundColor() => Color.Default;
        public virtual Color GetAlternatingRowBackgroundColor() => Color.Default;
        public virtual GridLinesVisibility GetGridLinesVisibility() => GridLinesVisibility.None;
    }

    public class CellStyle
    {
        public Color BackgroundColor { get; set; } = Color.Default;
        public Color ForegroundColor { get; set; } = Color.Default;
        public Color TextColor { get; set; } = Color.Default;
        public string FontFamily { get; set; }
        public FontAttributes FontAttribute { get; set; }
        public Thickness Padding { get; set; }
    }

    public class GridRowSizingOptions
    {
        public List<string> ExcludeColumns { get; } = new List<string>();
    }

    public struct RowColumnIndex
    {
        public RowColumnIndex(int rowIndex, int columnIndex) { RowIndex = rowIndex; ColumnIndex = columnIndex; }
        public int RowIndex { get; }
        public int ColumnIndex { get; }
    }

    public class GridTappedEventArgs : EventArgs
    {
        public RowColumnIndex RowColumnIndex { get; internal set; }
        public object RowData { get; internal set; }
    }

    public class QueryCellStyleEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public GridColumn Column { get; internal set; }
        public object RowData { get; internal set; }
        public string DisplayText { get; internal set; }
        public CellStyle Style { get; set; } = new CellStyle();
        public bool Handled { get; set; }
    }

    public class QueryRowHeightEventArgs : EventArgs
    {
        public int RowIndex { get; internal set; }
        public object RowData { get; internal set; }
        public double Height { get; set; }
        public bool Handled { get; set; }
    }

    public class QueryColumnHeaderStyleEventArgs : EventArgs
    {
        public GridColumn Column { get; internal set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public FontAttributes FontAttribute { get; set; }
    }

    public class SfDataGrid : Layout
    {
        // A Layout, as the page sets Layout.PaddingProperty on it; nothing is drawn, so no child is placed.
        protected override void LayoutChildren(double x, double y, double width, double height) { }
        public static readonly BindableProperty ItemsSourceProperty = Bp.Create<SfDataGrid, object>(nameof(ItemsSource));
        public static readonly BindableProperty ColumnSizerProperty = Bp.Create<SfDataGrid, ColumnSizer>(nameof(ColumnSizer));
        public static readonly BindableProperty GridStyleProperty = Bp.Create<SfDataGrid, DataGridStyle>(nameof(GridStyle));
        public static readonly BindableProperty NavigationModeProperty = Bp.Create<SfDataGrid, NavigationMode>(nameof(NavigationMode));
        public static readonly BindableProperty SelectionModeProperty = Bp.Create<SfDataGrid, SelectionMode>(nameof(SelectionMode));
        public static readonly BindableProperty VerticalOverScrollModeProperty = Bp.Create<SfDataGrid, VerticalOverScrollMode>(nameof(VerticalOverScrollMode));
        public static readonly BindableProperty AllowEditingProperty = Bp.Create<SfDataGrid, bool>(nameof(AllowEditing));
        public static readonly BindableProperty AllowPullToRefreshProperty = Bp.Create<SfDataGrid, bool>(nameof(AllowPullToRefresh));
        public static readonly BindableProperty AllowResizingColumnProperty = Bp.Create<SfDataGrid, bool>(nameof(AllowResizingColumn));
        public static readonly BindableProperty AllowSortingProperty = Bp.Create<SfDataGrid, bool>(nameof(AllowSorting));
        public static readonly BindableProperty AlternationCountProperty = Bp.Create<SfDataGrid, int>(nameof(AlternationCount));
        public static readonly BindableProperty AutoGenerateColumnsProperty = Bp.Create<SfDataGrid, bool>(nameof(AutoGenerateColumns));
        public static readonly BindableProperty AutoGenerateColumnsForCustomTypeProperty = Bp.Create<SfDataGrid, bool>(nameof(AutoGenerateColumnsForCustomType));
        public static readonly BindableProperty CanMaintainScrollPositionProperty = Bp.Create<SfDataGrid, bool>(nameof(CanMaintainScrollPosition));
        public static readonly BindableProperty PullToRefreshCommandProperty = Bp.Create<SfDataGrid, ICommand>(nameof(PullToRefreshCommand));

        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public Columns Columns { get; } = new Columns();
        public ColumnSizer ColumnSizer { get => (ColumnSizer)GetValue(ColumnSizerProperty); set => SetValue(ColumnSizerProperty, value); }
        public DataGridStyle GridStyle { get => (DataGridStyle)GetValue(GridStyleProperty); set => SetValue(GridStyleProperty, value); }
        public NavigationMode NavigationMode { get => (NavigationMode)GetValue(NavigationModeProperty); set => SetValue(NavigationModeProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public VerticalOverScrollMode VerticalOverScrollMode { get => (VerticalOverScrollMode)GetValue(VerticalOverScrollModeProperty); set => SetValue(VerticalOverScrollModeProperty, value); }
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public bool AllowPullToRefresh { get => (bool)GetValue(AllowPullToRefreshProperty); set => SetValue(AllowPullToRefreshProperty, value); }
        public bool AllowResizingColumn { get => (bool)GetValue(AllowResizingColumnProperty); set => SetValue(AllowResizingColumnProperty, value); }
        public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        public int AlternationCount { get => (int)GetValue(AlternationCountProperty); set => SetValue(AlternationCountProperty, value); }
        // Held only: every caller lists its columns itself.
        public bool AutoGenerateColumns { get => (bool)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public bool AutoGenerateColumnsForCustomType { get => (bool)GetValue(AutoGenerateColumnsForCustomTypeProperty); set => SetValue(AutoGenerateColumnsForCustomTypeProperty, value); }
        public bool CanMaintainScrollPosition { get => (bool)GetValue(CanMaintainScrollPositionProperty); set => SetValue(CanMaintainScrollPositionProperty, value); }
        public ICommand PullToRefreshCommand { get => (ICommand)GetValue(PullToRefreshCommandProperty); set => SetValue(PullToRefreshCommandProperty, value); }

        public event EventHandler<GridTappedEventArgs> GridTapped;
#pragma warning disable CS0067
        public event EventHandler<QueryCellStyleEventArgs> QueryCellStyle;
        public event EventHandler<QueryRowHeightEventArgs> QueryRowHeight;
        public event EventHandler<QueryColumnHeaderStyleEventArgs> QueryColumnHeaderStyle;
#pragma warning restore CS0067

        object RowItem(int rowIndex) => rowIndex > 0 ? (ItemsSource as IEnumerable)?.Cast<object>().ElementAtOrDefault(rowIndex - 1) : null;

        public string GetCellDisplayValue(int rowIndex, string mappingName)
        {
            if (rowIndex == 0) return Columns.FirstOrDefault(c => c.MappingName == mappingName)?.HeaderText;
            object value = RowItem(rowIndex);
            foreach (string part in mappingName.Split('.'))
                value = value?.GetType().GetProperty(part)?.GetValue(value);
            return value?.ToString();
        }

        /// <summary>The style the cell is drawn with: QueryCellStyle raised for it; null when no handler set it (Handled).</summary>
        public CellStyle GetCellStyle(int rowIndex, GridColumn column)
        {
            var e = new QueryCellStyleEventArgs { RowIndex = rowIndex, Column = column, RowData = RowItem(rowIndex), DisplayText = GetCellDisplayValue(rowIndex, column.MappingName) };
            QueryCellStyle?.Invoke(this, e);
            return e.Handled ? e.Style : null;
        }

        public void TapCell(int rowIndex, int columnIndex)
        {
            if (!IsEnabled) return;
            GridTapped?.Invoke(this, new GridTappedEventArgs { RowColumnIndex = new RowColumnIndex(rowIndex, columnIndex), RowData = RowItem(rowIndex) });
        }
    }
}
