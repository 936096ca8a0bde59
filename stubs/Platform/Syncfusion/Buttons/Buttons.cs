// Stands in for Syncfusion.XForms.Buttons (SfSegmentedControl, SfRadioButton, SfRadioGroup of Syncfusion.Buttons.XForms); nothing is drawn.
// For the device stand-in, touches are plain property sets: setting SfSegmentedControl.SelectedIndex raises SelectionChanged;
// setting IsChecked raises StateChanged, and a radio button checked inside an SfRadioGroup unchecks its sibling radio
// buttons and makes the group raise CheckedChanged.
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum SegmentDisplayMode { Text }

    public class SelectionIndicatorSettings
    {
        public Color Color { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; internal set; }
    }

    public class SfSegmentedControl : View
    {
        public static readonly BindableProperty ItemsSourceProperty = Bp.Create<SfSegmentedControl, IEnumerable>(nameof(ItemsSource));
        public static readonly BindableProperty SelectedIndexProperty = Bp.Create<SfSegmentedControl, int>(nameof(SelectedIndex), -1,
            (b, o, n) => ((SfSegmentedControl)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs { Index = (int)n }));
        public static readonly BindableProperty VisibleSegmentsCountProperty = Bp.Create<SfSegmentedControl, int>(nameof(VisibleSegmentsCount));
        public static readonly BindableProperty DisplayModeProperty = Bp.Create<SfSegmentedControl, SegmentDisplayMode>(nameof(DisplayMode));
        public static readonly BindableProperty FontSizeProperty = Bp.Create<SfSegmentedControl, double>(nameof(FontSize));
        public static readonly BindableProperty FontColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(FontColor), Color.Default);
        public static readonly BindableProperty DisabledTextColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(DisabledTextColor), Color.Default);
        public static readonly BindableProperty SelectionTextColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(SelectionTextColor), Color.Default);
        public static readonly BindableProperty BorderColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(BorderColor), Color.Default);
        public static readonly BindableProperty SegmentBorderColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(SegmentBorderColor), Color.Default);
        public static readonly BindableProperty SegmentBackgroundColorProperty = Bp.Create<SfSegmentedControl, Color>(nameof(SegmentBackgroundColor), Color.Default);
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = Bp.Create<SfSegmentedControl, SelectionIndicatorSettings>(nameof(SelectionIndicatorSettings));

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public int VisibleSegmentsCount { get => (int)GetValue(VisibleSegmentsCountProperty); set => SetValue(VisibleSegmentsCountProperty, value); }
        public SegmentDisplayMode DisplayMode { get => (SegmentDisplayMode)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public Color DisabledTextColor { get => (Color)GetValue(DisabledTextColorProperty); set => SetValue(DisabledTextColorProperty, value); }
        public Color SelectionTextColor { get => (Color)GetValue(SelectionTextColorProperty); set => SetValue(SelectionTextColorProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public Color SegmentBorderColor { get => (Color)GetValue(SegmentBorderColorProperty); set => SetValue(SegmentBorderColorProperty, value); }
        public Color SegmentBackgroundColor { get => (Color)GetValue(SegmentBackgroundColorProperty); set => SetValue(SegmentBackgroundColorProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
    }

    /// <summary>
    /// Carries no IsChecked, unlike Syncfusion's StateChangedEventArgs, so a handler here has to
    /// read IsChecked from the sending button instead.
    /// </summary>
    public class StateChangedEventArgs : EventArgs { }

    public class ToggleButton : View
    {
        public static readonly BindableProperty TextProperty = Bp.Create<ToggleButton, string>(nameof(Text));
        public static readonly BindableProperty IsCheckedProperty = Bp.Create<ToggleButton, bool>(nameof(IsChecked), false, (b, o, n) => ((ToggleButton)b).OnCheckedChanged((bool)n));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        protected virtual void OnCheckedChanged(bool isChecked) => StateChanged?.Invoke(this, new StateChangedEventArgs());
    }

    public class SfRadioButton : ToggleButton
    {
        protected override void OnCheckedChanged(bool isChecked)
        {
            base.OnCheckedChanged(isChecked);
            if (isChecked && Parent is SfRadioGroup group) group.OnChecked(this);
        }
    }

    public class CheckedChangedEventArgs : EventArgs
    {
        public SfRadioButton CurrentItem { get; internal set; }
    }

    public class SfRadioGroup : StackLayout
    {
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        internal void OnChecked(SfRadioButton button)
        {
            foreach (var other in Children.OfType<SfRadioButton>().Where(r => r != button && r.IsChecked).ToList())
                other.IsChecked = false;
            CheckedChanged?.Invoke(this, new CheckedChangedEventArgs { CurrentItem = button });
        }
    }
}
