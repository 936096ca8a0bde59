// Stands in for Syncfusion.XForms.BadgeView (SfBadgeView of Syncfusion.SfBadgeView.XForms): a ContentView holding its content as a real child and its badge text; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public enum BadgeType { None }
    public enum BadgeAlignment { End }
    public enum BadgePosition { BottomLeft, BottomRight }

    public class BadgeSetting
    {
        public BadgeType BadgeType { get; set; }
        public BadgeAlignment BadgeAlignment { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public Color BackgroundColor { get; set; }
    }

    [ContentProperty("Content")]
    public class SfBadgeView : ContentView
    {
        public static readonly BindableProperty BadgeTextProperty = Bp.Create<SfBadgeView, string>(nameof(BadgeText));
        public static readonly BindableProperty BadgeSettingsProperty = Bp.Create<SfBadgeView, BadgeSetting>(nameof(BadgeSettings));

        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }
        public BadgeSetting BadgeSettings { get => (BadgeSetting)GetValue(BadgeSettingsProperty); set => SetValue(BadgeSettingsProperty, value); }
    }
}
