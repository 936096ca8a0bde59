// Stands in for Syncfusion.ListView.XForms (SfListView of Syncfusion.SfListView.XForms): holds its items, templates and layout; nothing is drawn.
// For the device stand-in: TapItem(item) does what a tap on a row does: it raises ItemTapped and, unless SelectionMode is
// None, selects the item and raises SelectionChanged.
using System;
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    /// <summary>
    /// The layouts and event args hold values only, and TapItem is the only member of SfListView
    /// that raises its events.
    /// </summary>
    public enum SelectionMode { None, Single, Multiple }
    public enum Orientation { Vertical, Horizontal }
    public enum ScrollToPosition { Center }

    public abstract class LayoutBase
    {
        // Nothing is drawn, so there is nothing to scroll.
        public void ScrollToRowIndex(int rowIndex, ScrollToPosition position, bool disableAnimation) { }
    }

    public class LinearLayout : LayoutBase { }

    public class GridLayout : LayoutBase
    {
        public int SpanCount { get; set; } = 1;
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public object ItemData { get; internal set; }
    }

    /// <summary>
    /// SfListView's args carry AddedItems and RemovedItems; this stub's are empty, so a handler
    /// learns nothing from them.
    /// </summary>
    public class ItemSelectionChangedEventArgs : EventArgs { }

    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Create<SfListView, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty ItemTemplateProperty = Bp.Create<SfListView, DataTemplate>(nameof(ItemTemplate));
        public static readonly BindableProperty LayoutManagerProperty = Bp.Create<SfListView, LayoutBase>(nameof(LayoutManager));
        public static readonly BindableProperty SelectionModeProperty = Bp.Create<SfListView, SelectionMode>(nameof(SelectionMode), SelectionMode.Single);
        public static readonly BindableProperty SelectedItemProperty = Bp.Create<SfListView, object>(nameof(SelectedItem));
        public static readonly BindableProperty SelectionBackgroundColorProperty = Bp.Create<SfListView, Color>(nameof(SelectionBackgroundColor), Color.Default);
        public static readonly BindableProperty ItemSizeProperty = Bp.Create<SfListView, double>(nameof(ItemSize));
        public static readonly BindableProperty OrientationProperty = Bp.Create<SfListView, Orientation>(nameof(Orientation));
        public static readonly BindableProperty PaddingProperty = Bp.Create<SfListView, Thickness>(nameof(Padding));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public LayoutBase LayoutManager { get => (LayoutBase)GetValue(LayoutManagerProperty); set => SetValue(LayoutManagerProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public Color SelectionBackgroundColor { get => (Color)GetValue(SelectionBackgroundColorProperty); set => SetValue(SelectionBackgroundColorProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public SfListView() { LayoutManager = new LinearLayout(); }

        public void TapItem(object item)
        {
            ItemTapped?.Invoke(this, new ItemTappedEventArgs { ItemData = item });
            if (SelectionMode == SelectionMode.None) return;
            // Even in Multiple mode, this stub replaces SelectedItem instead of adding to
            // SelectedItems as SfListView does.
            SelectedItem = item;
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs());
        }
    }
}
