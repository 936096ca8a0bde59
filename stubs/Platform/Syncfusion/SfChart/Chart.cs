// Stands in for Syncfusion.SfChart.XForms (SfChart, its series, axes, legend and styles): holds what it is given; nothing is drawn.
// The device stand-in prints a chart from its Title and each series' Label, ItemsSource and X/YBindingPath.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
    public enum ChartColorPalette { Custom }
    /// <summary>
    /// Only Top and Right here; Syncfusion's LegendPlacement also has Bottom and Left.
    /// </summary>
    public enum LegendPlacement { Top, Right }
    public enum ChartLegendOverflowMode { Wrap }
    public enum ChartLegendIcon { Circle }
    /// <summary>
    /// Only Percentage here; Syncfusion's LabelContent also has YValue.
    /// </summary>
    public enum LabelContent { Percentage }
    public enum EdgeLabelsDrawingMode { Shift }
    /// <summary>
    /// Only BetweenTicks here; Syncfusion's LabelPlacement also has OnTicks.
    /// </summary>
    public enum LabelPlacement { BetweenTicks }

    public class ChartColorCollection : List<Color> { }

    public class ChartColorModel
    {
        public ChartColorPalette Palette { get; set; }
        public ChartColorCollection CustomBrushes { get; set; }
    }

    public class ChartLineStyle
    {
        public double StrokeWidth { get; set; }
        public Color StrokeColor { get; set; }
    }

    public class ChartAxisTickStyle : ChartLineStyle
    {
        public double TickSize { get; set; }
    }

    public class ChartAxisLabelStyle
    {
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
    }

    public class ChartLegendLabelStyle
    {
        public Color TextColor { get; set; }
        public Thickness Margin { get; set; }
    }

    public class DataMarkerLabelStyle
    {
        public string LabelFormat { get; set; }
    }

    public class ChartDataMarker
    {
        public LabelContent LabelContent { get; set; }
        public Color MarkerColor { get; set; }
        public bool ShowLabel { get; set; }
        public DataMarkerLabelStyle LabelStyle { get; set; }
    }

    public class ChartTitle
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public Thickness Margin { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color BackgroundColor { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
    }

    public class ChartLegend
    {
        public LegendPlacement DockPosition { get; set; }
        public double IconHeight { get; set; }
        public double IconWidth { get; set; }
        public ChartLegendOverflowMode OverflowMode { get; set; }
        public ChartLegendLabelStyle LabelStyle { get; set; }
    }

    public abstract class ChartAxis
    {
        public bool IsVisible { get; set; } = true;
        public bool ShowMajorGridLines { get; set; }
        public ChartLineStyle AxisLineStyle { get; set; }
        public ChartAxisLabelStyle LabelStyle { get; set; }
        public ChartAxisTickStyle MajorTickStyle { get; set; }
        public ChartAxisTickStyle MinorTickStyle { get; set; }
    }

    public class CategoryAxis : ChartAxis
    {
        public double Interval { get; set; }
        public EdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }
        public LabelPlacement LabelPlacement { get; set; }
    }

    public class NumericalAxis : ChartAxis { }

    public abstract class ChartSeries : BindableObject
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Create<ChartSeries, IEnumerable>(nameof(ItemsSource));
        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public string XBindingPath { get; set; }
        public string YBindingPath { get; set; }
        public string Label { get; set; }
        public bool EnableAnimation { get; set; }
        public bool EnableTooltip { get; set; }
        public ChartLegendIcon LegendIcon { get; set; }
        public ChartColorModel ColorModel { get; set; }
        public ChartDataMarker DataMarker { get; set; }
    }

    public class PieSeries : ChartSeries
    {
        public Color StrokeColor { get; set; }
        public double StrokeWidth { get; set; }
    }

    public class StackingColumnSeries : ChartSeries { }

    public class ChartSeriesCollection : ObservableCollection<ChartSeries> { }

    public class SfChart : View
    {
        public static readonly BindableProperty TitleProperty = Bp.Create<SfChart, ChartTitle>(nameof(Title));
        public static readonly BindableProperty LegendProperty = Bp.Create<SfChart, ChartLegend>(nameof(Legend));
        public static readonly BindableProperty PrimaryAxisProperty = Bp.Create<SfChart, ChartAxis>(nameof(PrimaryAxis));
        public static readonly BindableProperty SecondaryAxisProperty = Bp.Create<SfChart, ChartAxis>(nameof(SecondaryAxis));
        public static readonly BindableProperty ColorModelProperty = Bp.Create<SfChart, ChartColorModel>(nameof(ColorModel));

        public ChartTitle Title { get => (ChartTitle)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ChartLegend Legend { get => (ChartLegend)GetValue(LegendProperty); set => SetValue(LegendProperty, value); }
        public ChartAxis PrimaryAxis { get => (ChartAxis)GetValue(PrimaryAxisProperty); set => SetValue(PrimaryAxisProperty, value); }
        public ChartAxis SecondaryAxis { get => (ChartAxis)GetValue(SecondaryAxisProperty); set => SetValue(SecondaryAxisProperty, value); }
        public ChartColorModel ColorModel { get => (ChartColorModel)GetValue(ColorModelProperty); set => SetValue(ColorModelProperty, value); }
        public ChartSeriesCollection Series { get; } = new ChartSeriesCollection();
    }
}
