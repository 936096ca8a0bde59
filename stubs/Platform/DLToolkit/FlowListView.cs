// Stand-in for DLToolkit.Forms.Controls.FlowListView: a ListView that lays FlowItemsSource out in
// columns of FlowColumnTemplate. It holds what it is given; TapItem(item) is a touch on one item
// (for the device) and raises FlowItemTapped.
using System.Collections;
using Xamarin.Forms;

namespace DLToolkit.Forms.Controls
{
    public class FlowListView : ListView
    {
        public static readonly BindableProperty FlowItemsSourceProperty = BindableProperty.Create(nameof(FlowItemsSource), typeof(IList), typeof(FlowListView));
        public static readonly BindableProperty FlowColumnTemplateProperty = BindableProperty.Create(nameof(FlowColumnTemplate), typeof(DataTemplate), typeof(FlowListView));
        public static readonly BindableProperty FlowColumnMinWidthProperty = BindableProperty.Create(nameof(FlowColumnMinWidth), typeof(double), typeof(FlowListView), 50d);

        public static void Init() { }

        public IList FlowItemsSource { get => (IList)GetValue(FlowItemsSourceProperty); set => SetValue(FlowItemsSourceProperty, value); }
        public DataTemplate FlowColumnTemplate { get => (DataTemplate)GetValue(FlowColumnTemplateProperty); set => SetValue(FlowColumnTemplateProperty, value); }
        public double FlowColumnMinWidth { get => (double)GetValue(FlowColumnMinWidthProperty); set => SetValue(FlowColumnMinWidthProperty, value); }

        public event System.EventHandler<ItemTappedEventArgs> FlowItemTapped;

        public void TapItem(object item) => FlowItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item));
    }
}
