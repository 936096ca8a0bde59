using sollaRia.Common;
using sollaRia.DbHelpers;
using sollaRia.Model;
using sollaRia.Models;
using sollaRia.Services;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Linq;
using System.Linq.Expressions;
using Xamarin.Forms;

namespace sollaRia.Pages
{
    public partial class Dasboard : ContentPage
    {
        private  void DataGrid_GridTapped(object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
        {
            try
            {

                // Only taps on the third column (status) act, and only while run is set; run is
                // cleared before navigating so a second tap cannot push the class page twice.
                if (e.RowColumnIndex.ColumnIndex == 2 && run == true && liveClassModels != null && liveClassModels.Count() > 0)
                {
                    // Row 0 is the header row and carries no TimeTableList.
                    if (e.RowColumnIndex.RowIndex != 0)
                    {
                        TimeTableList timeTableList = e.RowData as TimeTableList;

                        if (timeTableList.status.Equals("Enter Class"))
                        {
                            run = false;
                            Navigation.PushAsync(new LiveClassPage(timeTableList, videopath));

                        }
                    }

                }

            }
            catch (Exception ex)
            {
               
               
            }
        }
        private void AddColumns()
        {
            dataGrid.ColumnSizer = ColumnSizer.Star;
            // Adding text column to grid
            GridTextColumn textColumn1 = new GridTextColumn()
            {
                MappingName = "Subject",
                HeaderText = "Subject"
            };
            dataGrid.Columns.Add(textColumn1);

            GridTextColumn textColumn2 = new GridTextColumn()
            {
                MappingName = "Time",
                HeaderText = "Time"
            };
            dataGrid.Columns.Add(textColumn2);

            GridTextColumn textColumn4 = new GridTextColumn()
            {
                MappingName = "status",
                HeaderText = "Status"
            };
            dataGrid.Columns.Add(textColumn4);
            // Index 2 is the status column added just above; it sizes to its content while the
            // other columns share the remaining width.
            dataGrid.Columns[2].ColumnSizer = ColumnSizer.SizeToCells;

        }


        private void calendar_SelectionChanged(object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs e)
        {
            try
            {
               

                Noticboard noticboard = new Noticboard();
                // The list is shared across selections and cleared first, so a date with no
                // notices ends with an empty list and the "nothing here" label.
                noticeboardList.Clear();
                // Detaching the source before refilling keeps the list view from showing the
                // previous date's entries while the loop runs.
                EventView.ItemsSource = null;
                SfCalendar sfCalendar = sender as SfCalendar;
              
                
                for (int i = 0; i < this.CalendarInlineEvents.Count; i++)
                {
                    noticboard = new Noticboard();
                    // A notice belongs to the selected day when that day equals its start or end
                    // date; StartTime and EndTime are compared as full DateTimes against a
                    // midnight date, so a non-midnight time on either end misses this equality
                    // test.
                    if (DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].StartTime) == 0 || DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].EndTime) == 0)
                    {
                        // Subject packs three fields as "title+type+text"; fewer than two '+'
                        // separators makes the index lookups throw, which aborts the whole refresh
                        // and leaves the list cleared.
                        string[] data = this.CalendarInlineEvents[i].Subject.Split('+');
                        noticboard.notice_title = data[0];
                        noticboard.notice_type = data[1];
                        noticboard.notice = data[2];
                        noticboard.date = this.CalendarInlineEvents[i].StartTime.ToString();
                        noticboard.end_date = this.CalendarInlineEvents[i].EndTime.ToString();
                        selecteddate.Text=Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date.ToString("dd MMMM, yyyy");

                        noticeboardList.Add(noticboard);
                    }
                    else
                    {
                        // Strictly between start and end: covers the days inside a multi-day
                        // notice that the equality test above does not.
                        if (DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].StartTime) > 0 && DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].EndTime) < 0)
                        {
                            string[] data = this.CalendarInlineEvents[i].Subject.Split('+');
                            noticboard.notice_title = data[0];
                            noticboard.notice_type = data[1];
                            noticboard.notice = data[2];
                            noticboard.date = this.CalendarInlineEvents[i].StartTime.ToString();
                            noticboard.end_date = this.CalendarInlineEvents[i].EndTime.ToString();
                            selecteddate.Text = Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date.ToString("dd MMMM, yyyy");
                            noticeboardList.Add(noticboard);
                        }


                    }

                }
                if (noticeboardList.Count > 0)
                {
                    EventView.IsVisible = true;
                    EventView.ItemsSource = noticeboardList;
                    nolist.IsVisible = false;
                }
                else
                {
                    EventView.IsVisible = false;
                    nolist.IsVisible = true;
                  
                }
                

            }
        
            catch (Exception ex)
            {
                


            }


        }


        private void EventView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
              Noticboard noticeModel = e.Item as Noticboard;

                // Only one popup is kept; any previous one is dismissed before a new one replaces
                // it.
                if (popupLayout != null)
                {

                    popupLayout.Dismiss();
                }


                popupLayout = new SfPopupLayout();
                popupLayout.PopupView.PopupStyle.HeaderBackgroundColor = Palette.MainTheme;
                popupLayout.PopupView.AnimationMode = AnimationMode.Zoom;
                popupLayout.PopupView.PopupStyle.BorderColor = Palette.MainTheme;
                popupLayout.PopupView.PopupStyle.HeaderFontAttribute = FontAttributes.Bold;
                popupLayout.PopupView.PopupStyle.HeaderTextAlignment = TextAlignment.Start;
                popupLayout.PopupView.PopupStyle.HeaderTextColor = Color.White;
                popupLayout.PopupView.PopupStyle.OverlayColor = Color.Gray;
                popupLayout.PopupView.PopupStyle.OverlayOpacity = 0.7;
                popupLayout.PopupView.HeaderTitle = noticeModel.notice_title;
       

              
                popupLayout.PopupView.ShowFooter = false;
                popupContent = new Label();
                popupContent.Padding = new Thickness(5, 5, 5, 5);
                popupContent.Text = noticeModel.notice;
                popupContent.TextColor = Color.Black;
                popupContent.HorizontalTextAlignment = TextAlignment.Start;

                // The template returns the same Label instance each time it is invoked, so the
                // content reflects the notice tapped last.
                templateView = new DataTemplate(() =>
                {
                    ScrollView scrollView = new ScrollView();
                    scrollView.Padding = 10;
                    scrollView.Content = popupContent;
                    scrollView.BackgroundColor = Color.LightCyan;
                    return scrollView;
                });
                popupLayout.PopupView.ContentTemplate = templateView;
                popupLayout.Show(false);
            }
            catch (Exception ex)
            {
               
               
            }
        }

    
      

        private void dataGrid_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            try
            {
                TimeTableList timeTableList = e.RowData as TimeTableList;

                if (e.RowIndex != 0)
                {
                    // App.GlobalDuration shifts the clock in seconds before matching against the
                    // period; e.g. 120 makes 09:58 count as 10:00.
                    DateTime todaysTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                    // Both bounds are exclusive, so at exactly the start or end time the row is
                    // not highlighted.
                    if (TimeSpan.Compare(todaysTime.TimeOfDay, Convert.ToDateTime(timeTableList.start_time).TimeOfDay) > 0 && TimeSpan.Compare(todaysTime.TimeOfDay, Convert.ToDateTime(timeTableList.end_time).TimeOfDay) < 0)
                    {
                        e.Style.ForegroundColor = Color.White;
                        e.Style.BackgroundColor = Color.FromHex("#54B948");

                    }

                    // Status colours are set after the period highlight, so in the status cell
                    // they override the green current-period background.
                    if (e.Column.MappingName == "status")
                    {
                  
                        if (timeTableList.status.Equals("Enter Class"))
                        {
                            e.Style.ForegroundColor = Color.White;
                            e.Style.BackgroundColor = Color.DarkGreen;
                        }
                        else if (timeTableList.status.Equals("Not Live"))
                        {
                            e.Style.ForegroundColor = Color.White;
                            e.Style.BackgroundColor = Color.DarkRed;
                        }
                      
                    }
                }
                // Marking handled tells the grid to use the style set here for every cell,
                // including the header row.
                e.Handled = true;
            }
            catch (Exception ex)
            {
              


            }

        }
        private void DataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions gridRowResizingOptions = new GridRowSizingOptions();
                gridRowResizingOptions.ExcludeColumns.Add("Subject");
                gridRowResizingOptions.ExcludeColumns.Add("Time");
                gridRowResizingOptions.ExcludeColumns.Add("Status");
                // Only the header row gets a fixed height of 35; other rows are marked handled
                // without a height being set here.
                if (e.RowIndex == 0)
                {
                    e.Height = 35;
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
               
               
            }
        }

        void calendar_OnMonthCellLoaded(object sender, Syncfusion.SfCalendar.XForms.MonthCellLoadedEventArgs e)
        {
        }
    }
}
