/*
 * Shows a student's profile header and attendance charts for a chosen time span, fetched from the
 * school server. The constructor fills the header from App.studentInfo and requests the span last
 * saved under "attendance_jaltanex"; the picker and the action-sheet button request other spans,
 * and only the button saves its choice. Each request goes through GetJaltanexAttendance, which
 * shows a loading mask, sets the chart title and posts student, duration and unit to the server.
 * The reply arrives in JaltanexAttendanceDataService_OnDataReceive, which deserializes it and
 * passes it to ShowAttendance to fill the total, daily and weekday charts. The attendanceClient
 * field, shared by the request and the reply handler, lets only the newest request's reply reach
 * the charts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Acr.UserDialogs;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.AvatarView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Model;
using Newtonsoft.Json;


namespace sollaRia.Pages
{
    public partial class AttendancePage : ContentPage
    {
        public AttendancePage()
        {
            InitializeComponent();
            LoadChild();
            LoadUserData();
        }


        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so pressing back does not
            // leave this page.
            return true;
        }

        public void LoadUserData()
        {
            // Split() with no arguments breaks the name on whitespace; names of three or more
            // words are cut to the first two, e.g. "First Middle Last" with school id 12 shows
            // "First Middle - 12", while one- or two-word names are shown whole.
            string[] name = App.studentInfo.name.Split();

            if (name.Count() > 2)
            {
                UserName.Text = name[0] + " " + name[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }

            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;

            SchoolName.Text = App.studentInfo.school_name;

            // Any photo value other than "avatar.jpg" is taken as a file name and loaded from the
            // server; "avatar.jpg" shows a one-character initial built from the student's name
            // instead.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = ContentType.CustomImage;
                if (App.systemType.Equals("renlelio"))
                {
                    // The "renlelio" system keeps photos in a folder per unit, so the selected unit
                    // id is part of the path; images are cached for one day.
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };

                }
                else
                {
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
                }
            }
            else
            {
                UserImage.ContentType = ContentType.Default;
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }



            // Only phones get the rounded 25-unit corners; other idioms keep the avatar's existing
            // radius.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }

        }



        public void LoadChild()
        {

            // Uses the span last saved by the duration button, or "30" when nothing has been saved
            // yet.
            GetJaltanexAttendance(Preferences.Get("attendance_jaltanex", "30"));


        }

        private void durationPick(object sender, EventArgs e)
        {

            try
            {
                var picker = sender as Picker;
                // An index of -1 means nothing is selected, so no request is made.
                if (picker.SelectedIndex != -1)
                {

                    // Indexes follow the item order set in OnAppearing: 0 sends "30", 1 "month", 2
                    // "7", 3 "week", 4 "365", and any other index sends "Attendance". Unlike the
                    // action-sheet button, a picker choice is not saved to preferences.
                    DurationPicker.SelectedIndex = picker.SelectedIndex;

                    //Last 30 Days  
                    if (picker.SelectedIndex == 0)
                    {
                        GetJaltanexAttendance("30");
                    }
                    //This Month
                    else if (picker.SelectedIndex == 1)
                    {
                        GetJaltanexAttendance("month");
                    }
                    //Last 7 Days
                    else if (picker.SelectedIndex == 2)
                    {
                        GetJaltanexAttendance("7");
                    }
                    //This Week
                    else if (picker.SelectedIndex == 3)
                    {
                        GetJaltanexAttendance("week");
                    }
                    //Overall/Academic Year
                    else if (picker.SelectedIndex == 4)
                    {
                        GetJaltanexAttendance("365");
                    }
                    else
                    {
                        GetJaltanexAttendance("Attendance");
                    }



                }
            }
            catch (Exception)
            {

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();


            // The item order here fixes the index-to-duration mapping in durationPick; reordering
            // these labels requires changing that mapping too.
            DurationPicker.ItemsSource = new string[] { "Last 30 Days", "This Month", "Last 7 Days", "This Week", "Academic Year" };
            DurationPicker.SelectedIndex = 0;

            // Removing before adding keeps exactly one subscription however many times the page
            // appears; the index is set before subscribing, so that assignment does not reach
            // durationPick through this subscription.
            DurationPicker.SelectedIndexChanged -= durationPick;
            DurationPicker.SelectedIndexChanged += durationPick;
        }



        /// <summary>
        /// Holds the client of the most recent request; the reply handler compares its sender with
        /// this field to drop replies from older requests.
        /// </summary>
        HttpServices attendanceClient;

        private async void GetJaltanexAttendance(string duration)
        {
            try
            {

                // The mask stays up until the reply handler or ShowAttendance hides it. The title
                // uses the same duration codes that are posted to the server, and an unknown code
                // gets the plain "Attendance" title.
                UserDialogs.Instance.ShowLoading("Loading Attendance ... ", MaskType.Black);

                //Last 30 Days  
                if (duration == "30")
                {
                    ChartTitle.Text = "Last 30 Days Attendance";
                }
                //This Month
                else if (duration == "month")
                {
                    ChartTitle.Text = "This Month Attendance";
                }
                //Last 7 Days
                else if (duration == "7")
                {
                    ChartTitle.Text = "Last 7 Days Attendance";
                }
                //This Week
                else if (duration == "week")
                {
                    ChartTitle.Text = "This Week Attendance";
                }
                //Overall/Academic Year
                else if (duration == "365")
                {
                    ChartTitle.Text = "Overall Attendance";
                }
                else
                {
                    ChartTitle.Text = "Attendance";
                }
                // A new client and handler are set up on every request; only the latest client's
                // response draws the charts, so an older duration's reply cannot follow a newer one.
                HttpServices client = new HttpServices();
                attendanceClient = client;
                client.OnDataReceive += JaltanexAttendanceDataService_OnDataReceive;
                // The "renlelio" system serves this endpoint under a different base path; the
                // posted fields are the same in both branches.
                if (App.systemType.Equals("renlelio"))
                {
                    await client.GetData(App.systemURL + ServiceConstants.ServiceURL + "student_history_attendance", new Dictionary<string, string>() { { "student_id", App.studentInfo.student_id }, { "duration", duration }, { "unit_id", App.SelectedUnitID } }, System.Net.Http.HttpMethod.Post);
                }
                else
                {
                    await client.GetData(App.systemURL + ServiceConstants.mainURL + "/student_history_attendance", new Dictionary<string, string>() { { "student_id", App.studentInfo.student_id }, { "duration", duration }, { "unit_id", App.SelectedUnitID } }, System.Net.Http.HttpMethod.Post);
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Receives replies from every client this page has created; each failure path hides the
        /// mask and returns, leaving the charts showing the previous data.
        /// </summary>
        private async void JaltanexAttendanceDataService_OnDataReceive(HttpServices sender, System.Net.Http.HttpResponseMessage response, string message)
        {
            try
            {
                // A reply for an older duration is dropped; the newer request's reply hides the mask.
                if (sender != attendanceClient)
                    return;
                // A missing response or a non-success status code ends here without touching the
                // charts.
                if (response == null || !response.IsSuccessStatusCode)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                string serverResponse = await response.Content.ReadAsStringAsync();
                if (serverResponse == null)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                // A body of "null" deserializes to null and is handled here; a malformed body
                // throws and reaches the catch below, which also hides the mask.
                JaltanexAttendance jaltanexAttendance = JsonConvert.DeserializeObject<JaltanexAttendance>(serverResponse);
                if (jaltanexAttendance == null)
                {
                    UserDialogs.Instance.HideLoading();
                    return;
                }

                // ShowAttendance hides the mask itself when it finishes.
                ShowAttendance(jaltanexAttendance);


            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Fills every chart from one server result: the three-slice total pie, three daily series
        /// and the weekday pie of absences. It also toggles the no-data and no-absence views and
        /// always hides the loading mask at the end.
        /// </summary>
        private void ShowAttendance(JaltanexAttendance ia)
        {
            try
            {
                // Equals("0") matches only a value equal to the string "0"; that case shows
                // NoDataView in place of both chart views.
                if (!ia.TotalDays.Equals("0"))
                {
                    NoDataView.IsVisible = false;
                    JaltanexAttendanceView.IsVisible = true;
                    JaltanexTotalAttendanceView.IsVisible = true;


                    // Slice values are the server totals turned into text, e.g. OnTime 18, Late 2,
                    // Absent 1 gives slices "18", "2" and "1".
                    ObservableCollection<Pair> chartData = new ObservableCollection<Pair>()
                    {
                        new Pair() {Key = "On Time",Value=ia.OnTime.ToString()},
                        new Pair() {Key = "Late",Value=ia.Late.ToString()},
                        new Pair() {Key = "Absent",Value=ia.Absent.ToString()}
                    };


                    TotalPieSeries.ItemsSource = chartData;
                    TotalPieSeries.BindingContext = chartData;


                    ObservableCollection<AttendanceChartItem> lstAbsents = new ObservableCollection<AttendanceChartItem>();
                    ObservableCollection<AttendanceChartItem> lstLate = new ObservableCollection<AttendanceChartItem>();
                    ObservableCollection<AttendanceChartItem> lstPresent = new ObservableCollection<AttendanceChartItem>();


                    // Dates are "yyyy-MM-dd" strings, so sorting the text puts them in date order.
                    // The query is lazy and is enumerated again by each use below.
                    var ah = ia.AttendanceHistory.OrderBy(x => x.Date);

                    foreach (var a in ah)
                    {

                        // Each day adds 100 to the series matching its status and 0 to the other
                        // two, compared case-sensitively. Example: 2024-03-05 "o" and 2024-03-04
                        // "a" sort to 03-04 first, giving Absent [100, 0], Late [0, 0] and Present
                        // [0, 100]. Any other status leaves 0 in all three series.
                        lstAbsents.Add(new AttendanceChartItem() { Date = Helpers.Helpers.GetFormattedDate(a.Date, true), Value = a.Status == "a" ? 100 : 0 });
                        lstLate.Add(new AttendanceChartItem() { Date = Helpers.Helpers.GetFormattedDate(a.Date, true), Value = a.Status == "l" ? 100 : 0 });
                        lstPresent.Add(new AttendanceChartItem() { Date = Helpers.Helpers.GetFormattedDate(a.Date, true), Value = a.Status == "o" ? 100 : 0 });

                    }

                    AttendanceChartSerciesAbsent.ItemsSource = lstAbsents;
                    AttendanceChartSerciesAbsent.BindingContext = lstAbsents;
                    AttendanceChartSerciesLate.ItemsSource = lstLate;
                    AttendanceChartSerciesLate.BindingContext = lstLate;
                    AttendanceChartSerciesPresent.ItemsSource = lstPresent;
                    AttendanceChartSerciesPresent.BindingContext = lstPresent;

                    // Absences are keyed by lower-case English full weekday name, whatever the
                    // device's culture, for example "2024-03-04" becomes "monday", the names the
                    // counts below match.
                    var ihOnlyAbsent = ah.Where(x => x.Status.ToLower() == "a").Select(x => new JaltanexAttendanceHistory { Date = DateTime.ParseExact(x.Date, "yyyy-MM-dd", CultureInfo.InvariantCulture).ToString("dddd", CultureInfo.InvariantCulture).ToLower(), Status = x.Status });
                    // ihOnlyAbsent is lazy, so this Count() and each weekday count below filter
                    // and parse the history again. This filter lowers the status first, unlike the
                    // daily series. A date not in yyyy-MM-dd makes ParseExact throw, and the catch
                    // then skips the remaining steps, leaving the charts already set above.
                    if (ihOnlyAbsent.Count() > 0)
                    {
                        // The total pie is shown only when there is at least one absence; with
                        // none, both pies are hidden and NoAbsentView is shown.
                        TotalJaltanexAbsentsPieChart.IsVisible = true;
                        TotalJaltanexPieChart.IsVisible = true;
                        NoAbsentView.IsVisible = false;

                        // The seven counts add up to the number of absences, e.g. absences on
                        // 2024-03-04 and 2024-03-11, both Mondays, give Monday 2 and 0 for every
                        // other day.
                        int countSunday = ihOnlyAbsent.Count(x => x.Date == "sunday");
                        int countMonday = ihOnlyAbsent.Count(x => x.Date == "monday");
                        int countTuesday = ihOnlyAbsent.Count(x => x.Date == "tuesday");
                        int countWednesday = ihOnlyAbsent.Count(x => x.Date == "wednesday");
                        int countThursday = ihOnlyAbsent.Count(x => x.Date == "thursday");
                        int countFriday = ihOnlyAbsent.Count(x => x.Date == "friday");
                        int countSaturday = ihOnlyAbsent.Count(x => x.Date == "saturday");

                        ObservableCollection<Pair> AbsentsChartData = new ObservableCollection<Pair>()
                        {
                            new Pair() {Key = "Sunday",Value=countSunday.ToString()},
                            new Pair() {Key = "Monday",Value=countMonday.ToString()},
                            new Pair() {Key = "Tuesday",Value=countTuesday.ToString()},
                            new Pair() {Key = "Wednesday",Value=countWednesday.ToString()},
                            new Pair() {Key = "Thursday",Value=countThursday.ToString()},
                            new Pair() {Key = "Friday",Value=countFriday.ToString()},
                            new Pair() {Key = "Saturday",Value=countSaturday.ToString()}

                        };


                        AbsentSeries.ItemsSource = AbsentsChartData;
                        AbsentSeries.BindingContext = AbsentsChartData;
                    }
                    else
                    {
                        TotalJaltanexPieChart.IsVisible = false;
                        TotalJaltanexAbsentsPieChart.IsVisible = false;
                        NoAbsentView.IsVisible = true;

                    }


                }
                else
                {
                    // Hiding both chart views leaves the series as they were; they are replaced
                    // only by the next non-empty result.
                    NoDataView.IsVisible = true;
                    JaltanexAttendanceView.IsVisible = false;
                    JaltanexTotalAttendanceView.IsVisible = false;
                }

            }
            catch (Exception)
            {
            }

            // Placed after the try block so the mask is hidden even when any step above throws.
            UserDialogs.Instance.HideLoading();
        }


        /// <summary>
        /// Offers the spans in a different order than the picker, matches the chosen label by its
        /// text, starts a request and saves the choice under two preference keys.
        /// </summary>
        private async void JaltanexChartDurationChangeBtn_Clicked(object sender, EventArgs e)
        {


            try
            {

                // "Cancel" matches no branch, so choosing it changes nothing.
                var action = await DisplayActionSheet("Attendance Duration", "Cancel", null, new string[] { "This Week", "Last 7 Days", "This Month", "Last 30 Days", "Overall" });

                if (action == "This Week")
                {
                    // GetJaltanexAttendance returns at its first await, so the request is already
                    // sent when the preferences are written.
                    GetJaltanexAttendance("week");
                    // "attendance_jaltanex" is the key LoadChild reads when the page is next
                    // built; "attendance_bus" receives the same code except for This Month.
                    Preferences.Set("attendance_jaltanex", "week");
                    Preferences.Set("attendance_bus", "week");

                }
                else if (action == "This Month")
                {
                    GetJaltanexAttendance("month");
                    Preferences.Set("attendance_jaltanex", "month");

                    // For This Month, "attendance_bus" stores an int day of month taken from the
                    // current time shifted by App.GlobalDuration seconds, e.g. 30 Jan 23:00 with
                    // 7200 gives 31 Jan 01:00 and stores 31, while the other choices store
                    // strings.
                    DateTime date = DateTime.Now.AddSeconds(App.GlobalDuration);
                    Preferences.Set("attendance_bus", date.Day);

                }
                else if (action == "Last 7 Days")
                {
                    GetJaltanexAttendance("7");
                    Preferences.Set("attendance_jaltanex", "7");
                    Preferences.Set("attendance_bus", "7");

                }
                else if (action == "Last 30 Days")
                {
                    GetJaltanexAttendance("30");
                    Preferences.Set("attendance_jaltanex", "30");
                    Preferences.Set("attendance_bus", "30");

                }
                else if (action == "Overall")
                {
                    GetJaltanexAttendance("365");
                    Preferences.Set("attendance_jaltanex", "365");
                    Preferences.Set("attendance_bus", "365");
                }

            }
            catch (Exception)
            {
                
            }


        }
    }
}
