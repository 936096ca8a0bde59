// Stands in for Syncfusion.XForms.Cards (SfCardView of Syncfusion.Cards.XForms): a ContentView holding its content as a real child; nothing is drawn.
using Xamarin.Forms;

namespace Syncfusion.XForms.Cards
{
    [ContentProperty("Content")]
    public class SfCardView : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = Bp.Create<SfCardView, double>(nameof(CornerRadius));
        public static readonly BindableProperty BorderWidthProperty = Bp.Create<SfCardView, double>(nameof(BorderWidth));
        public static readonly BindableProperty BorderColorProperty = Bp.Create<SfCardView, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty HasShadowProperty = Bp.Create<SfCardView, bool>(nameof(HasShadow));

        public double CornerRadius { get => (double)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
    }
}
