// Stand-in for CardViewNetStandard: CardView is a ContentView that holds its card settings;
// CardViewContent is its Content, so the card's inner views stay real children.
using Xamarin.Forms;

namespace CardViewNetStandard
{
    public class CardView : ContentView
    {
        public static readonly BindableProperty CardViewHasShadowProperty = BindableProperty.Create(nameof(CardViewHasShadow), typeof(bool), typeof(CardView), false);
        public static readonly BindableProperty CardViewHorizontalOptionsProperty = BindableProperty.Create(nameof(CardViewHorizontalOptions), typeof(LayoutOptions), typeof(CardView), LayoutOptions.Fill);
        public static readonly BindableProperty CardViewOutlineColorProperty = BindableProperty.Create(nameof(CardViewOutlineColor), typeof(Color), typeof(CardView), Color.Default);
        public static readonly BindableProperty CardViewOutlineColorThicknessProperty = BindableProperty.Create(nameof(CardViewOutlineColorThickness), typeof(Thickness), typeof(CardView), default(Thickness));
        public static readonly BindableProperty CardViewInnerFrameOutlineColorProperty = BindableProperty.Create(nameof(CardViewInnerFrameOutlineColor), typeof(Color), typeof(CardView), Color.Default);
        public static readonly BindableProperty CardViewInnerFrameOutlineColorThicknessProperty = BindableProperty.Create(nameof(CardViewInnerFrameOutlineColorThickness), typeof(Thickness), typeof(CardView), default(Thickness));

        public bool CardViewHasShadow { get => (bool)GetValue(CardViewHasShadowProperty); set => SetValue(CardViewHasShadowProperty, value); }
        public LayoutOptions CardViewHorizontalOptions { get => (LayoutOptions)GetValue(CardViewHorizontalOptionsProperty); set => SetValue(CardViewHorizontalOptionsProperty, value); }
        public Color CardViewOutlineColor { get => (Color)GetValue(CardViewOutlineColorProperty); set => SetValue(CardViewOutlineColorProperty, value); }
        public Thickness CardViewOutlineColorThickness { get => (Thickness)GetValue(CardViewOutlineColorThicknessProperty); set => SetValue(CardViewOutlineColorThicknessProperty, value); }
        public Color CardViewInnerFrameOutlineColor { get => (Color)GetValue(CardViewInnerFrameOutlineColorProperty); set => SetValue(CardViewInnerFrameOutlineColorProperty, value); }
        public Thickness CardViewInnerFrameOutlineColorThickness { get => (Thickness)GetValue(CardViewInnerFrameOutlineColorThicknessProperty); set => SetValue(CardViewInnerFrameOutlineColorThicknessProperty, value); }
        public View CardViewContent { get => Content; set => Content = value; }
    }
}
