// Stands in for Syncfusion.XForms.TextInputLayout (SfTextInputLayout of Syncfusion.Core.XForms): a ContentView holding its input view as a real child.
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    /// <summary>
    /// Only Filled here; Syncfusion's ContainerType also has Outlined and None.
    /// </summary>
    public enum ContainerType { Filled }

    [ContentProperty("Content")]
    public class SfTextInputLayout : ContentView
    {
        public static readonly BindableProperty HintProperty = Bp.Create<SfTextInputLayout, string>(nameof(Hint));
        public static readonly BindableProperty ContainerTypeProperty = Bp.Create<SfTextInputLayout, ContainerType>(nameof(ContainerType));
        public static readonly BindableProperty ContainerBackgroundColorProperty = Bp.Create<SfTextInputLayout, Color>(nameof(ContainerBackgroundColor), Color.Default);
        public static readonly BindableProperty EnableHintAnimationProperty = Bp.Create<SfTextInputLayout, bool>(nameof(EnableHintAnimation));
        public static readonly BindableProperty EnablePasswordVisibilityToggleProperty = Bp.Create<SfTextInputLayout, bool>(nameof(EnablePasswordVisibilityToggle));
        public static readonly BindableProperty OutlineCornerRadiusProperty = Bp.Create<SfTextInputLayout, double>(nameof(OutlineCornerRadius));
        public static readonly BindableProperty ShowHelperTextProperty = Bp.Create<SfTextInputLayout, bool>(nameof(ShowHelperText), true);

        public string Hint { get => (string)GetValue(HintProperty); set => SetValue(HintProperty, value); }
        public ContainerType ContainerType { get => (ContainerType)GetValue(ContainerTypeProperty); set => SetValue(ContainerTypeProperty, value); }
        public Color ContainerBackgroundColor { get => (Color)GetValue(ContainerBackgroundColorProperty); set => SetValue(ContainerBackgroundColorProperty, value); }
        public bool EnableHintAnimation { get => (bool)GetValue(EnableHintAnimationProperty); set => SetValue(EnableHintAnimationProperty, value); }
        public bool EnablePasswordVisibilityToggle { get => (bool)GetValue(EnablePasswordVisibilityToggleProperty); set => SetValue(EnablePasswordVisibilityToggleProperty, value); }
        public double OutlineCornerRadius { get => (double)GetValue(OutlineCornerRadiusProperty); set => SetValue(OutlineCornerRadiusProperty, value); }
        public bool ShowHelperText { get => (bool)GetValue(ShowHelperTextProperty); set => SetValue(ShowHelperTextProperty, value); }
    }
}
