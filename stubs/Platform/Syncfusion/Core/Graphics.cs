// Stands in for Syncfusion.XForms.Graphics (SfGradientView and its brushes, Syncfusion.Core.XForms): holds the brush it is given; nothing is drawn.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.XForms.Graphics
{
    public class SfGradientStop
    {
        public Color Color { get; set; }
        public double Offset { get; set; }
    }

    public abstract class SfGradientBrush { }

    public class SfLinearGradientBrush : SfGradientBrush
    {
        public ObservableCollection<SfGradientStop> GradientStops { get; set; } = new ObservableCollection<SfGradientStop>();
    }

    [ContentProperty("Content")]
    public class SfGradientView : ContentView
    {
        public static readonly BindableProperty BackgroundBrushProperty = Bp.Create<SfGradientView, SfGradientBrush>(nameof(BackgroundBrush));
        public SfGradientBrush BackgroundBrush { get => (SfGradientBrush)GetValue(BackgroundBrushProperty); set => SetValue(BackgroundBrushProperty, value); }
    }
}
