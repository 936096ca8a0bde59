using System;
using sollaRia.Common;
using sollaRia.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.SfCalendar.XForms;
using Xamarin.Forms;

namespace sollaRia.Pages
{

    public partial class Dasboard : ContentPage
    {
        async void GetNoticeBoardHighLightedDataAsync()
        {
            // The page counts as offline only when the device reports no connection and the host
            // also cannot be reached on port 443 within 5000 ms.
            if (!CrossConnectivity.Current.IsConnected && !await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000))
            {
                intConc.Text = "No Internet";
            }
            else
            {
                intConc.Text = "";
                // A second host is checked the same way before the request is made, and failing it
                // also leads to the stored notices.
                if (!CrossConnectivity.Current.IsConnected && !await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000))
                {
                    intConc.Text = "No Internet";
                }
                else
                {
                    intConc.Text = "";
                    try
                    {
                        Noticeboard_Model geNoticeboard_Model = await Services.Services.NoticeBoardService(App.SelectedUnitID);
                        if (geNoticeboard_Model != null)
                        {
                            if (geNoticeboard_Model.Status.Equals("success") && geNoticeboard_Model.notice.Count > 0)
                            {
                                // The old events, the list and both view bindings are cleared
                                // first, so a reload replaces the earlier data and does not append
                                // to it.
                                CalendarInlineEvents.Clear();
                                noticeboardList.Clear();
                                EventView.ItemsSource = null;
                                calendar.DataSource = null;
                                foreach (Noticboard noticBoard in geNoticeboard_Model.notice)
                                {
                                    CalendarInlineEvent calendarInlineEvent = new CalendarInlineEvent();
                                    calendarInlineEvent.StartTime = Convert.ToDateTime(noticBoard.date).Date;
                                    calendarInlineEvent.EndTime = Convert.ToDateTime(noticBoard.end_date).Date;
                                    // The notice id is carried in TabIndex so the event can be
                                    // traced back to its notice.
                                    calendarInlineEvent.TabIndex = noticBoard.id;
                                    // The title, type and body are joined with "+" into one
                                    // subject, so any reader that splits the subject relies on
                                    // this order.
                                    calendarInlineEvent.Subject = noticBoard.notice_title + "+" + noticBoard.notice_type + "+" + noticBoard.notice;
                                    calendarInlineEvent.Color = Xamarin.Forms.Color.FromHex(Palette.AltTheme.ToHex().ToString());
                                    CalendarInlineEvents.Add(calendarInlineEvent);
                                    // The reference date is the current time moved by
                                    // App.GlobalDuration seconds, and only its date part is
                                    // compared, so that shift alone decides which day counts as
                                    // "today".
                                    var date = DateTime.Now.AddSeconds(App.GlobalDuration);
                                    // A notice is listed when the reference date falls inside its
                                    // range, both ends included: on its start date, on its end
                                    // date, or strictly between them. For example, with a start of
                                    // 3 May and an end of 5 May, a reference date of 4 May lists
                                    // it and 6 May does not.
                                    if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.date).Date) == 0 || DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.end_date).Date) == 0)
                                    {
                                        // The heading date is set only when at least one notice
                                        // matches, so with no matches it keeps its earlier text.
                                        selecteddate.Text = date.ToString("dd MMMM, yyyy");
                                        noticeboardList.Add(noticBoard);
                                    }
                                    else if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.date).Date) > 0)
                                    {
                                        if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.end_date).Date) < 0)
                                        {
                                            selecteddate.Text = date.ToString("dd MMMM, yyyy");
                                            noticeboardList.Add(noticBoard);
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

                                // The calendar is rebound only when events exist, and it stays
                                // cleared when there are none.
                                if (CalendarInlineEvents.Count > 0)
                                {
                                    calendar.DataSource = CalendarInlineEvents;
                                }
                            }
                            else
                            {
                                // A non-success status or an empty notice list shows the "no list"
                                // label but leaves the earlier bindings in place.
                                EventView.IsVisible = false;
                                nolist.IsVisible = true;
                            }
                        }
                        // Any response, including a null model or a non-success status, returns
                        // here, so the stored notices are read only when the device is offline or
                        // the request throws.
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Reached when both reachability checks fail or the online request throws. The stored
            // JSON is expected to have the same shape as the service response.
            if ((PersistentStorage.Load("Noticeboard") != null) && (!string.IsNullOrEmpty(PersistentStorage.Load("Noticeboard"))))
            {
                // An empty or missing stored value is skipped by the check above.
                Noticeboard_Model geNoticeboard_Model = JsonConvert.DeserializeObject<Noticeboard_Model>(PersistentStorage.Load("Noticeboard"));
                if (geNoticeboard_Model != null)
                {
                    if (geNoticeboard_Model.Status.Equals("success") && geNoticeboard_Model.notice.Count > 0)
                    {
                        CalendarInlineEvents.Clear();
                        noticeboardList.Clear();
                        EventView.ItemsSource = null;
                        calendar.DataSource = null;
                        foreach (Noticboard noticBoard in geNoticeboard_Model.notice)
                        {
                            CalendarInlineEvent calendarInlineEvent = new CalendarInlineEvent();
                            calendarInlineEvent.StartTime = Convert.ToDateTime(noticBoard.date).Date;
                            calendarInlineEvent.EndTime = Convert.ToDateTime(noticBoard.end_date).Date;
                            calendarInlineEvent.TabIndex = noticBoard.id;
                            calendarInlineEvent.Subject = noticBoard.notice_title + "+" + noticBoard.notice_type + "+" + noticBoard.notice;
                            calendarInlineEvent.Color = Xamarin.Forms.Color.FromHex(Palette.AltTheme.ToHex().ToString());
                            CalendarInlineEvents.Add(calendarInlineEvent);
                            var date = DateTime.Now.AddSeconds(App.GlobalDuration);
                            if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.date).Date) == 0 || DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.end_date).Date) == 0)
                            {
                                selecteddate.Text = date.ToString("dd MMMM, yyyy");
                                noticeboardList.Add(noticBoard);
                            }
                            else if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.date).Date) > 0)
                            {
                                if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.end_date).Date) < 0)
                                {
                                    selecteddate.Text = date.ToString("dd MMMM, yyyy");
                                    noticeboardList.Add(noticBoard);
                                }
                            }
                        }
                        if (noticeboardList.Count > 0)
                        {
                            EventView.IsVisible = true;
                            EventView.ItemsSource = noticeboardList;
                            calendar.DataSource = CalendarInlineEvents;
                            nolist.IsVisible = false;
                        }
                        else
                        {
                            EventView.IsVisible = false;
                            nolist.IsVisible = true;
                        }
                    }
                    else
                    {
                        EventView.IsVisible = false;
                        nolist.IsVisible = true;
                    }
                }
            }
        }
    }
}
