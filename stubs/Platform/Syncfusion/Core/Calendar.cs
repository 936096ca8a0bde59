// Stands in for Syncfusion.SfCalendar.XForms (SfCalendar, its settings and inline events); nothing is drawn.
// For the device stand-in: PickDate(date) does what a tap on a day does: it selects the day (or, with ToggleDaySelection,
// unselects the day already selected), raises SelectionChanged, and raises OnMonthCellLoaded for each day of a month
// newly shown.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfCalendar.XForms
{
    /// <summary>
    /// Only SingleSelection here; Syncfusion's SelectionMode also has MultiSelection and
    /// RangeSelection, so this stub holds at most one selected date.
    /// </summary>
    public enum SelectionMode { SingleSelection }
    /// <summary>
    /// Only MonthView here; Syncfusion's ViewMode also has YearView, and this stub never changes
    /// view.
    /// </summary>
    public enum ViewMode { MonthView }
    public enum CellGridOptions { HorizontalLines }

    public class CalendarInlineEvent
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Subject { get; set; }
        public Color Color { get; set; }
        public int TabIndex { get; set; }
    }

    public class CalendarEventCollection : ObservableCollection<CalendarInlineEvent> { }

    public class MonthViewSettings
    {
        public Color CurrentMonthBackgroundColor { get; set; }
        public Color CurrentMonthTextColor { get; set; }
        public Color PreviousMonthBackgroundColor { get; set; }
        public Color PreviousMonthTextColor { get; set; }
        public Color BlackoutColor { get; set; }
        public Color TodayBorderColor { get; set; }
        public Color TodaySelectionTextColor { get; set; }
        public Color TodaySelectionBackgroundColor { get; set; }
        public Color DateSelectionColor { get; set; }
        public Color SelectedDayTextColor { get; set; }
        public double SelectionRadius { get; set; }
        public CellGridOptions CellGridOptions { get; set; }
        public string DayHeaderFormat { get; set; }
        public Color DayHeaderBackgroundColor { get; set; }
        public Color DayHeaderTextColor { get; set; }
        public FontAttributes DayHeaderFontAttributes { get; set; }
        public double DayHeaderFontSize { get; set; }
        public double DayFontSize { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public FontAttributes HeaderFontAttributes { get; set; }
        public double HeaderFontSize { get; set; }
    }

    public class YearViewSettings
    {
        public Color HeaderBackground { get; set; }
        public Color YearHeaderTextColor { get; set; }
    }

    public class MonthCellLoadedEventArgs : EventArgs
    {
        public DateTime Date { get; internal set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public object OldValue { get; internal set; }
        public object NewValue { get; internal set; }
    }

    public class SfCalendar : View
    {
        public static readonly BindableProperty SelectionModeProperty = Bp.Create<SfCalendar, SelectionMode>(nameof(SelectionMode));
        public static readonly BindableProperty ViewModeProperty = Bp.Create<SfCalendar, ViewMode>(nameof(ViewMode));
        public static readonly BindableProperty ToggleDaySelectionProperty = Bp.Create<SfCalendar, bool>(nameof(ToggleDaySelection));
        public static readonly BindableProperty HeaderHeightProperty = Bp.Create<SfCalendar, double>(nameof(HeaderHeight));
        public static readonly BindableProperty NavigationButtonHeightProperty = Bp.Create<SfCalendar, double>(nameof(NavigationButtonHeight));
        public static readonly BindableProperty NavigationButtonWidthProperty = Bp.Create<SfCalendar, double>(nameof(NavigationButtonWidth));
        public static readonly BindableProperty ShowNavigationButtonsProperty = Bp.Create<SfCalendar, bool>(nameof(ShowNavigationButtons));
        public static readonly BindableProperty ShowInlineEventsProperty = Bp.Create<SfCalendar, bool>(nameof(ShowInlineEvents));
        public static readonly BindableProperty MaximumEventIndicatorCountProperty = Bp.Create<SfCalendar, int>(nameof(MaximumEventIndicatorCount));
        public static readonly BindableProperty MonthViewSettingsProperty = Bp.Create<SfCalendar, MonthViewSettings>(nameof(MonthViewSettings));
        public static readonly BindableProperty YearViewSettingsProperty = Bp.Create<SfCalendar, YearViewSettings>(nameof(YearViewSettings));
        public static readonly BindableProperty DataSourceProperty = Bp.Create<SfCalendar, CalendarEventCollection>(nameof(DataSource));
        public static readonly BindableProperty SelectedDateProperty = Bp.Create<SfCalendar, DateTime?>(nameof(SelectedDate), null, (b, o, n) => ((SfCalendar)b).OnSelectedDateChanged((DateTime?)o, (DateTime?)n));

        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public ViewMode ViewMode { get => (ViewMode)GetValue(ViewModeProperty); set => SetValue(ViewModeProperty, value); }
        public bool ToggleDaySelection { get => (bool)GetValue(ToggleDaySelectionProperty); set => SetValue(ToggleDaySelectionProperty, value); }
        public double HeaderHeight { get => (double)GetValue(HeaderHeightProperty); set => SetValue(HeaderHeightProperty, value); }
        public double NavigationButtonHeight { get => (double)GetValue(NavigationButtonHeightProperty); set => SetValue(NavigationButtonHeightProperty, value); }
        public double NavigationButtonWidth { get => (double)GetValue(NavigationButtonWidthProperty); set => SetValue(NavigationButtonWidthProperty, value); }
        public bool ShowNavigationButtons { get => (bool)GetValue(ShowNavigationButtonsProperty); set => SetValue(ShowNavigationButtonsProperty, value); }
        public bool ShowInlineEvents { get => (bool)GetValue(ShowInlineEventsProperty); set => SetValue(ShowInlineEventsProperty, value); }
        public int MaximumEventIndicatorCount { get => (int)GetValue(MaximumEventIndicatorCountProperty); set => SetValue(MaximumEventIndicatorCountProperty, value); }
        public MonthViewSettings MonthViewSettings { get => (MonthViewSettings)GetValue(MonthViewSettingsProperty); set => SetValue(MonthViewSettingsProperty, value); }
        public YearViewSettings YearViewSettings { get => (YearViewSettings)GetValue(YearViewSettingsProperty); set => SetValue(YearViewSettingsProperty, value); }
        public CalendarEventCollection DataSource { get => (CalendarEventCollection)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<MonthCellLoadedEventArgs> OnMonthCellLoaded;

        /// <summary>
        /// First day of the month last loaded; it is null until the first PickDate, so that first
        /// pick always loads a month.
        /// </summary>
        DateTime? shownMonth;

        /// <summary>
        /// PickDate exists only in this stub, since Syncfusion's SfCalendar selects a day on a tap.
        /// The month's cells load before the date is set, so OnMonthCellLoaded handlers run ahead
        /// of SelectionChanged.
        /// </summary>
        public void PickDate(DateTime date)
        {
            ShowMonth(date);
            // Only the date part is kept and compared. With 5 March selected, picking 5 March at
            // 14:30 matches it, and under ToggleDaySelection the selection is cleared.
            SelectedDate = ToggleDaySelection && SelectedDate == date.Date ? (DateTime?)null : date.Date;
        }

        void OnSelectedDateChanged(DateTime? oldDate, DateTime? newDate) =>
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs { OldValue = Dates(oldDate), NewValue = Dates(newDate) });

        static List<DateTime> Dates(DateTime? d) => d.HasValue ? new List<DateTime> { d.Value } : new List<DateTime>();

        void ShowMonth(DateTime date)
        {
            var first = new DateTime(date.Year, date.Month, 1);
            if (shownMonth == first) return;
            shownMonth = first;
            for (var day = first; day.Month == first.Month; day = day.AddDays(1))
                OnMonthCellLoaded?.Invoke(this, new MonthCellLoadedEventArgs { Date = day });
        }
    }
}
