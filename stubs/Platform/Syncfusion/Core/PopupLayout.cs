// Stands in for Syncfusion.XForms.PopupLayout (SfPopupLayout of Syncfusion.Core.XForms) and its Android renderer's Init.
// Show() (or IsOpen = true) builds the PopupView's content from its ContentTemplate as a real child and marks the popup
// open; Dismiss() (or IsOpen = false) closes it, as does a tap outside it unless StaysOpen. For the device stand-in: SfPopupLayout.OpenPopups lists the popups open
// now (the app shows them without placing them in a page), so the screen can print them and touches reach their content.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode { Zoom }
    public enum AutoSizeMode { Height }

    public class PopupStyle
    {
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
        public TextAlignment HeaderTextAlignment { get; set; }
        public Color BorderColor { get; set; }
        public Color OverlayColor { get; set; }
        public double OverlayOpacity { get; set; }
    }

    [ContentProperty("Content")]
    public class PopupView : ContentView
    {
        public static readonly BindableProperty HeaderTitleProperty = Bp.Create<PopupView, string>(nameof(HeaderTitle));
        public static readonly BindableProperty ShowFooterProperty = Bp.Create<PopupView, bool>(nameof(ShowFooter), true);
        public static readonly BindableProperty AnimationModeProperty = Bp.Create<PopupView, AnimationMode>(nameof(AnimationMode));
        public static readonly BindableProperty AutoSizeModeProperty = Bp.Create<PopupView, AutoSizeMode>(nameof(AutoSizeMode));
        public static readonly BindableProperty ContentTemplateProperty = Bp.Create<PopupView, DataTemplate>(nameof(ContentTemplate));

        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public bool ShowFooter { get => (bool)GetValue(ShowFooterProperty); set => SetValue(ShowFooterProperty, value); }
        public AnimationMode AnimationMode { get => (AnimationMode)GetValue(AnimationModeProperty); set => SetValue(AnimationModeProperty, value); }
        public AutoSizeMode AutoSizeMode { get => (AutoSizeMode)GetValue(AutoSizeModeProperty); set => SetValue(AutoSizeModeProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public PopupStyle PopupStyle { get; set; } = new PopupStyle();
    }

    [ContentProperty("Content")]
    public class SfPopupLayout : ContentView
    {
        static readonly List<SfPopupLayout> open = new List<SfPopupLayout>();
        public static IReadOnlyList<SfPopupLayout> OpenPopups => open;

        public static readonly BindableProperty IsOpenProperty = Bp.Create<SfPopupLayout, bool>(nameof(IsOpen), false, (b, o, n) => ((SfPopupLayout)b).OnIsOpenChanged((bool)n));
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public static readonly BindableProperty StaysOpenProperty = Bp.Create<SfPopupLayout, bool>(nameof(StaysOpen));
        public bool StaysOpen { get => (bool)GetValue(StaysOpenProperty); set => SetValue(StaysOpenProperty, value); } // false: a tap outside closes it
        public PopupView PopupView { get; }

        public SfPopupLayout() { PopupView = new PopupView { Parent = this }; }

        public void Show(bool relative = false) => IsOpen = true;
        public void Dismiss() => IsOpen = false;

        void OnIsOpenChanged(bool isOpen)
        {
            if (isOpen)
            {
                object made = PopupView.ContentTemplate?.CreateContent();
                PopupView.Content = made as View ?? (made as ViewCell)?.View;
                open.Add(this);
            }
            else
            {
                open.Remove(this);
                PopupView.Content = null;
            }
        }
    }
}

namespace Syncfusion.XForms.Android.PopupLayout
{
    // The Android renderer has nothing to set up here: nothing is drawn.
    public static class SfPopupLayoutRenderer
    {
        public static void Init() { }
    }
}
