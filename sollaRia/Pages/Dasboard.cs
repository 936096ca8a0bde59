/*
 * Builds and runs a student home screen entirely in code: a profile header, a quiz banner, a live
 * class grid, a dashboard counts card, and a noticeboard calendar with a list of the notices for
 * one day. The constructor lays out every control through InitializeComponent. OnAppearing then
 * starts the async loaders and a six-second timer that keeps reloading live classes and dashboard
 * counts until the page disappears. Each loader checks connectivity, calls a service and returns
 * on any response; only when offline or when the call throws does it fall back to JSON cached
 * through SessionManager or PersistentStorage. The loaders and the grid, calendar and list
 * handlers share the page fields, above all liveClassModels, once, CalendarInlineEvents,
 * noticeboardList and the intConc toolbar text.
 */
using Plugin.Connectivity;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Manager;
using sollaRia.Model;
using sollaRia.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using sollaRia.Models;
using System.Linq.Expressions;
using sollaRia.View;
using sollaRia.Views;
using Syncfusion.XForms.Cards;
using Syncfusion.Licensing;
using System.Globalization;
using System.Threading.Tasks;
using System.Diagnostics;
using Acr.UserDialogs;
using System.Net.Http.Headers;
using System.Net.Http;
using sollaRia.Pages;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dasboard : ContentPage
    {
        /// <summary>
        /// Popup opened by the last notice tap, kept so that the next tap can dismiss it before
        /// building a new one.
        /// </summary>
        SfPopupLayout popupLayout;
        /// <summary>
        /// The template and the label below are rebuilt on each notice tap; the template's factory
        /// lambda returns the label created in that same tap.
        /// </summary>
        DataTemplate templateView;
        Label popupContent;
        /// <summary>
        /// True until the first live class load finishes. While it is true, GetLiveClasses shows
        /// the loader overlay and only appends rows; once it is false, existing rows are replaced
        /// in place.
        /// </summary>
        bool once = true;
        /// <summary>
        /// Cleared when a tap opens a live class so that further taps push no second page;
        /// OnAppearing sets it back to true.
        /// </summary>
        bool run = true;
        /// <summary>
        /// Keeps the refresh timer alive. OnDisappearing clears it, and the next tick then returns
        /// false, which stops that timer.
        /// </summary>
        bool liveclass = true;
        /// <summary>
        /// Incremented on each appearance. The timer started in that appearance keeps the value, so
        /// only the newest timer goes on reloading.
        /// </summary>
        int timerRound;
        /// <summary>
        /// The path value from the live class response, passed with the tapped row to
        /// LiveClassPage.
        /// </summary>
        string videopath = "";
        #region variables

        /// <summary>
        /// Every notice turned into a calendar event by LoadNoticeboard; calendar_SelectionChanged
        /// scans it again for a picked date. Each Subject packs the title, type and text joined by
        /// '+'.
        /// </summary>
        public CalendarEventCollection CalendarInlineEvents = new CalendarEventCollection();
         /// <summary>
         /// Live class rows in server order. GetLiveClasses overwrites, appends and trims them in
         /// place, and the grid is given a sorted copy of them.
         /// </summary>
         ObservableCollection<TimeTableList> liveClassModels = new ObservableCollection<TimeTableList>();
        /// <summary>
        /// Holds a single element, the counts model handed to the dashboard card at index 0 of
        /// stack.
        /// </summary>
        ObservableCollection<Models.DashboardListModel> dashboardListModels = new ObservableCollection<Models.DashboardListModel>();
        /// <summary>
        /// Notices shown in EventView. The same list instance is cleared, refilled and assigned
        /// again as ItemsSource.
        /// </summary>
        List<Models.Noticboard> noticeboardList = new List<Models.Noticboard>();
        #endregion
        #region Parameters
        /// <summary>
        /// Toolbar item that doubles as the connectivity indicator: "No Internet" when either
        /// reachability gate fails, empty text otherwise.
        /// </summary>
        ToolbarItem intConc;
        Grid MainGrid;
        /// <summary>
        /// Holds at most one child, a SchoolTripListItem at index 0 that LoadDashboard updates in
        /// place rather than adding another.
        /// </summary>
        StackLayout stack;
        /// <summary>
        /// Shows the server-adjusted clock in "hh:mm tt" form, set by LoadDashboard on each
        /// successful response.
        /// </summary>
        sollaRia.Views.ResizeableFontLabel DateAndTime;
        Grid calenderstack;
        Syncfusion.SfCalendar.XForms.SfCalendar calendar;
        ListView EventView;
        Grid header;
        Label selecteddate;
        Label nolist;
        Syncfusion.XForms.AvatarView.SfAvatarView UserImage;
        sollaRia.Views.ResizeableFontLabel UserName;
        sollaRia.Views.ResizeableFontLabel SchoolName;
        sollaRia.Views.ResizeableFontLabel UserGrade;
        sollaRia.Views.ResizeableFontLabel QuizAlert;
        sollaRia.Views.ResizeableFontLabel classtitle;
        /// <summary>
        /// Live class grid. Column index 2 is the status column, which DataGrid_GridTapped and
        /// dataGrid_QueryCellStyle rely on; row index 0 is the header.
        /// </summary>
        Syncfusion.SfDataGrid.XForms.SfDataGrid dataGrid;
        Label nolist1;
        /// <summary>
        /// LoaderBackground and Loader sit over the live class card in the same cell.
        /// IsLiveClassLoader toggles both, and GetLiveClasses reads LoaderBackground.IsVisible to
        /// recognise a first load.
        /// </summary>
        BoxView LoaderBackground;
        ActivityIndicator Loader;
        #endregion
        #region Constructor
        public Dasboard()
        {
            // Every control field is created here in code, so any member that touches those fields
            // depends on the constructor having run first.
            InitializeComponent();
           
        }
        #endregion

        #region override
        /// <summary>
        /// Returning true reports the hardware back button as handled, so pressing it does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        #endregion


        /// <summary>
        /// Fills the profile header from App.studentInfo. It expects studentInfo, its name and its
        /// photo to be non-null, and the labels and avatar to be built already.
        /// </summary>
        public void LoadUserData()
        {

            // Split() with no argument splits on whitespace. With more than two parts only the
            // first two words are shown, so "A B C" gives "A B - " plus the school id; a two-word
            // name such as "A B" is shown whole.
            string[] slicedstrings = App.studentInfo.name.Split();

            if (slicedstrings.Count() > 2)
            {
                UserName.Text = slicedstrings[0] + ' ' + slicedstrings[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }
            UserGrade.Text = "Grade: " + App.studentInfo.classs + ' '+ App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;

            // A photo value of "avatar.jpg" means there is no uploaded photo, and the avatar then
            // shows initials instead of an image.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = ContentType.Image;
                // For the "renlelio" system the photo path includes the selected unit id as a
                // folder.
                if (App.systemType.Equals("renlelio"))
                {
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new System.TimeSpan(1, 0, 0, 0) };
                }
                else
                {
                    // Same URL without the unit folder. Both variants cache the download for one
                    // day, since TimeSpan(1, 0, 0, 0) is one day.
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new System.TimeSpan(1, 0, 0, 0) };

                }
            }
            else
            {
                UserImage.ContentType = ContentType.Initials;
                // A single initial taken from the student's name fills the avatar.
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName =  App.studentInfo.name;
            }

            // On phones the avatar is 50 units square (see InitializeComponent), so a radius of 25
            // makes it a circle; other idioms keep the 30 set there for their 60-unit avatar.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
       /// <summary>
       /// Refreshes the counts, the quiz banner, the clock and the dashboard card. Online it calls
       /// DashboardService and returns at the end of the try whether or not the response succeeded.
       /// The cached login JSON from SessionManager is used only when a connectivity gate fails or
       /// the call throws. Being async void, callers never wait for it to finish.
       /// </summary>
       async void LoadDashboard()
        {

            // Connectivity gate shared by every loader: IsConnected first, and only if that is
            // false a reachability probe of NetworkHost on port 443 with a 5000 ms timeout.
            var networkAccess = CrossConnectivity.Current.IsConnected;

            if (!networkAccess)
            {
                networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (networkAccess)
            {
                 intConc.Text = "";
                // A second gate repeats the test against RemoteHost and RemotePort; both gates
                // must pass before the service is called.
                networkAccess = CrossConnectivity.Current.IsConnected;

                if (!networkAccess)
                {
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (networkAccess)
                {
                     intConc.Text = "";

                    try
                    {
                        // Email and password are captured before the call and written back after
                        // the response's fields are copied onto App.studentInfo.
                        string email = App.studentInfo.email;
                        string pass = App.studentInfo.password;

                        // A null response or a status other than "success" leaves everything
                        // unchanged and still reaches the return at the end of the try, so cached
                        // data is not used in that case.
                        var users = await Services.Services.DashboardService();

                        if (users != null)
                        {
                            if (users.Status.Equals("success"))
                            {
                                App.studentInfo.student_id = users.dashboard.student_id;
                                App.studentInfo.homework = users.dashboard.homework;
                                App.studentInfo.agenda = users.dashboard.agenda;
                                App.studentInfo.circular = users.dashboard.circular;
                                App.studentInfo.attendance = users.dashboard.attendance;
                                App.studentInfo.email = email;
                                App.studentInfo.password = pass;

                                // The helper receives the server time, and the page thereafter
                                // shows local time shifted by App.GlobalDuration seconds. For
                                // example, an offset of 120 turns a local 10:00 into "10:02 AM".
                                Helpers.Helpers.CalculateDateTimeDifference(users.ServerTime);
                                var time = DateTime.Now.AddSeconds(App.GlobalDuration);
                                DateAndTime.Text = time.ToString("hh:mm tt");

                                dashboardListModels.Clear();
                                // QuizCount and the quiz banner use App.studentInfo.quiz as it
                                // already stands, because the response fields copied above do not
                                // include it.
                                dashboardListModels.Add(new Models.DashboardListModel() { MyHomeworkCount = App.studentInfo.homework, MyAgendaCount = App.studentInfo.agenda, MyCircularCount = App.studentInfo.circular, PresentAttendanceCount = App.studentInfo.attendance ,QuizCount= App.studentInfo.quiz});

                                // The four counts are also copied as strings onto App.
                                App.circularCount = App.studentInfo.circular.ToString();
                                App.agendaCount = App.studentInfo.agenda.ToString();
                                App.homeworkCount = App.studentInfo.homework.ToString();
                                App.quizCount = App.studentInfo.quiz.ToString();
                                if(App.studentInfo.quiz>0)
                                {
                                    QuizAlert.IsVisible = true;
                                    QuizAlert.Text = "⚠ It is Quiz Time.\nTap Here to Open Quiz.";
                                }
                                else
                                {
                                    QuizAlert.IsVisible = false;
                                }
                                // When config sets all three modules to "0", the card is removed
                                // and nothing more is done. OnAppearing adds the card only when
                                // none of them is "0", so a mix of "0" and other values gets its
                                // card here, on the add branch.
                                if (App.configInfo.homework.Equals("0") && App.configInfo.agenda.Equals("0") && App.configInfo.circular.Equals("0"))
                                {
                                    stack.Children.Clear();
                                    return;
                                }


                                // An existing card is reused: its model is swapped and Reload is
                                // queued on the main thread, so the stack never gains a second
                                // child.
                                if (stack.Children.Count > 0)
                                {
                                    var updater = stack.Children[0] as SchoolTripListItem;
                                    updater.menuItems = dashboardListModels[0];
                                    Device.BeginInvokeOnMainThread(updater.Reload);

                                }
                                else
                                {
                                    stack.Children.Add(new SchoolTripListItem(dashboardListModels[0]));
                                }
                            }
                        }
                        // Reached on any response at all; the cached block below runs only after
                        // an exception or after a failed connectivity gate.
                        return;
                    }

                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                     // A failed second gate sets the toolbar text and then drops through to the
                     // cached data.
                     intConc.Text = "No Internet";
                }
            }
            else
            {
                 intConc.Text = "No Internet";
            }
            #region using old data
            // Offline fallback. The session detail is parsed as a LoginModel carrying a status, a
            // student object and config_info.
            if (SessionManager.getSessionDetail() != null && !string.IsNullOrEmpty(SessionManager.getSessionDetail()))
            {
                try
                {
                    string email = App.studentInfo.email;
                    string pass = App.studentInfo.password;

                    Models.LoginModel myDict = JsonConvert.DeserializeObject<Models.LoginModel>(SessionManager.getSessionDetail());

                    if (myDict != null)
                    {
                        if (myDict.Status.Equals("success"))
                        {
                            // The cached student replaces App.studentInfo, so the email and
                            // password captured above are copied onto the new object.
                            App.studentInfo = myDict.student;
                            // The cached config replaces the current one, so the module check
                            // below uses the cached values.
                            App.configInfo = myDict.config_info;
                            App.studentInfo.email = email;
                            App.studentInfo.password = pass;

                            dashboardListModels.Clear();
                            dashboardListModels.Add(new Models.DashboardListModel() { MyHomeworkCount = App.studentInfo.homework, MyAgendaCount = App.studentInfo.agenda, MyCircularCount = App.studentInfo.circular, PresentAttendanceCount = App.studentInfo.attendance, QuizCount = App.studentInfo.quiz });

                            App.circularCount = App.studentInfo.circular.ToString();
                            App.agendaCount = App.studentInfo.agenda.ToString();
                            App.homeworkCount = App.studentInfo.homework.ToString();
                            App.quizCount = App.studentInfo.quiz.ToString();
                            if (App.studentInfo.quiz > 0)
                            {
                                QuizAlert.IsVisible = true;
                                QuizAlert.Text = "⚠ It is Quiz Time.\nTap Here to Open Quiz.";
                            }
                            else
                            {
                                QuizAlert.IsVisible = false;
                            }
                            // Same rules as the online branch: all three modules set to "0" clears
                            // the card; otherwise the existing card is updated, or one is added if
                            // the stack is empty.
                            if (App.configInfo.homework.Equals("0") && App.configInfo.agenda.Equals("0") && App.configInfo.circular.Equals("0"))
                            {
                                stack.Children.Clear();
                                return;
                            }


                            if (stack.Children.Count > 0)
                            {
                                var updater = stack.Children[0] as SchoolTripListItem;
                                updater.menuItems = dashboardListModels[0];
                                Device.BeginInvokeOnMainThread(updater.Reload);

                            }
                            else
                            {
                                stack.Children.Add(new SchoolTripListItem(dashboardListModels[0]));
                            }
                        }
                    }
                }
                catch (Exception Ex)
                {

                }
            }
            #endregion


        }
         /// <summary>
         /// Handles a tap on the quiz banner. QuizPage is pushed only when both connectivity gates
         /// pass; otherwise the toolbar shows "No Internet" and nothing is pushed.
         /// </summary>
         async void OpenQuiz(object sender, EventArgs e)
        {
            var networkAccess = CrossConnectivity.Current.IsConnected;

            if (!networkAccess)
            {
                networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (networkAccess)
            {
                intConc.Text = "";
                networkAccess = CrossConnectivity.Current.IsConnected;

                if (!networkAccess)
                {
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (networkAccess)
                {
                    intConc.Text = "";

                    await Navigation.PushAsync(new QuizPage());

                }
                else
                {
                     intConc.Text = "No Internet";
                }
            }
            else
            {
                 intConc.Text = "No Internet";
            }

        }
        /// <summary>
        /// Loads today's live classes into liveClassModels and the grid, online from
        /// LiveClassListService, or from the "LiveClass" JSON in PersistentStorage when offline or
        /// when the call throws. OnAppearing, the refresh timer and the pull-to-refresh command all
        /// call it, so calls can overlap. Rows are reconciled in place against the server list
        /// instead of being rebuilt.
        /// </summary>
        private async void GetLiveClasses()
        {

            var networkAccess = CrossConnectivity.Current.IsConnected;

            if (!networkAccess)
            {
                networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (networkAccess)
            {
                 intConc.Text = "";
                networkAccess = CrossConnectivity.Current.IsConnected;

                if (!networkAccess)
                {
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (networkAccess)
                {
                     intConc.Text = "";

                    try
                    {
                        // The loader overlay appears only on the first load; later timer refreshes
                        // update the grid without it.
                        if (once)
                        {
                             IsLiveClassLoader(true);
                        }
                        var users = await Services.Services.LiveClassListService(App.studentInfo.student_id);
                        
                        if (users != null)
                        {
                            if (users.Status.Equals("success"))
                            {
                                bool playpauseloader = true;
                                int count = 0;
                                // Kept so that a tapped row can be opened in LiveClassPage with
                                // this path.
                                videopath = users.path;
                                // Only "Enter Class" and "Not Live" rows are kept, so the server
                                // positions below match the rows of liveClassModels.
                                users.timetable = users.timetable.Where(x => x.status.Equals("Enter Class") || x.status.Equals("Not Live")).ToList();
                                if (users.timetable.Count > 0)
                                {
                                    // Reconciliation loop, where count is the 1-based position of
                                    // x. With 2 rows held and 3 from the server, rows 1 and 2
                                    // replace indexes 0 and 1 (count reaching 2 clears
                                    // playpauseloader), and row 3 falls to the append branch
                                    // because 3 > 2.
                                    foreach (var x in users.timetable)
                                    {
                                        count += 1;
                                        // Empty fields are normalised before Subject is built:
                                        // class becomes "", and subject and teacher become "N/A".
                                        if (string.IsNullOrEmpty(x.classs))
                                        {
                                            x.classs = "";
                                        }

                                        if (string.IsNullOrEmpty(x.subject))
                                        {
                                            x.subject = "N/A";
                                        }
                                        if (string.IsNullOrEmpty(x.teacher))
                                        {
                                            x.teacher = "N/A";
                                        }

                                        // Drops surplus rows from the end when the server now
                                        // returns fewer. For example, 4 held and 2 returned
                                        // removes indexes 3 and then 2. After the first pass the
                                        // counts match, so later passes remove nothing.
                                        if (users.timetable.Count() < liveClassModels.Count())
                                        {
                                            for (int i = liveClassModels.Count() - 1; i >= users.timetable.Count(); i--)
                                            {
                                                liveClassModels.RemoveAt(i);
                                            }
                                        }

                                        // In-place replacement happens only after the first load
                                        // (once false), and only until the last held row has been
                                        // replaced.
                                        if (liveClassModels.Count() > 0 && playpauseloader && !once)
                                        {
                                            if (count == liveClassModels.Count())
                                            {
                                                playpauseloader = false;
                                            }
                                            // Both status branches build the same row. Subject
                                            // joins class, section and subject, so "7", "B" and
                                            // "Math" give "7B - Math"; Time joins the two times
                                            // with " to ".
                                            if (x.status.Equals("Enter Class"))
                                            {
                                                liveClassModels[count - 1] = new TimeTableList()
                                                {
                                                    classs = x.classs,
                                                    status = x.status,
                                                    class_id = x.class_id,
                                                    section = x.section,
                                                    section_id = x.section_id,
                                                    start_time = x.start_time,
                                                    end_time = x.end_time,
                                                    subject = x.subject,
                                                    subject_id = x.subject_id,
                                                    p_id = x.p_id,
                                                    Subject = x.classs + x.section + " - " + x.subject,
                                                    Time = x.start_time + " to " + x.end_time,
                                                    teacher = x.teacher,
                                                    videoLink = x.videoLink

                                                };
                                            }
                                            else if (x.status.Equals("Not Live"))
                                            {
                                                liveClassModels[count - 1] = (new TimeTableList()
                                                {
                                                    classs = x.classs,
                                                    status = x.status,
                                                    class_id = x.class_id,
                                                    section = x.section,
                                                    section_id = x.section_id,
                                                    start_time = x.start_time,
                                                    end_time = x.end_time,
                                                    subject = x.subject,
                                                    subject_id = x.subject_id,
                                                    p_id = x.p_id,

                                                    Subject = x.classs + x.section + " - " + x.subject,
                                                    Time = x.start_time + " to " + x.end_time,
                                                    teacher = x.teacher,
                                                    videoLink = x.videoLink
                                                });
                                            }
                                        }
                                        else if (users.timetable.Count() > liveClassModels.Count())
                                        {
                                            if (x.status.Equals("Enter Class"))
                                            {
                                                liveClassModels.Add(new TimeTableList()
                                                {
                                                    classs = x.classs,
                                                    status = x.status,
                                                    class_id = x.class_id,
                                                    section = x.section,
                                                    section_id = x.section_id,
                                                    start_time = x.start_time,
                                                    end_time = x.end_time,
                                                    subject = x.subject,
                                                    subject_id = x.subject_id,
                                                    p_id = x.p_id,
                                                    Subject = x.classs + x.section + " - " + x.subject,
                                                    Time = x.start_time + " to " + x.end_time,
                                                    teacher = x.teacher,
                                                    videoLink = x.videoLink
                                                });
                                            }
                                            else if (x.status.Equals("Not Live"))
                                            {
                                                liveClassModels.Add(new TimeTableList()
                                                {
                                                    classs = x.classs,
                                                    status = x.status,
                                                    class_id = x.class_id,
                                                    section = x.section,
                                                    section_id = x.section_id,
                                                    start_time = x.start_time,
                                                    end_time = x.end_time,
                                                    subject = x.subject,
                                                    subject_id = x.subject_id,
                                                    p_id = x.p_id,
                                                    Subject = x.classs + x.section + " - " + x.subject,
                                                    Time = x.start_time + " to " + x.end_time,
                                                    teacher = x.teacher,
                                                    videoLink = x.videoLink

                                                });
                                            }
                                        }
                                    }
                                    // Ends the first-load phase, so the next refresh replaces rows
                                    // in place.
                                    once = false;
                                    dataGrid.IsVisible = true;
                                    // The grid receives a new list ordered by start_time, so grid
                                    // positions can differ from positions in liveClassModels; the
                                    // tap and style handlers read RowData rather than indexes.
                                    dataGrid.ItemsSource = liveClassModels.OrderBy(x => x.start_time).ToList();
                                    nolist1.IsVisible = false;
                                    // A visible overlay marks the first load, and that is the
                                    // moment the three columns are created.
                                    if (LoaderBackground.IsVisible)
                                    {
                                        AddColumns();
                                    }
                                }
                                else
                                {
                                    // An empty filtered list hides the grid and shows "No Class
                                    // Available". The loop does not run, so liveClassModels keeps
                                    // its previous rows.
                                    once = false;
                                    dataGrid.IsVisible = false;
                                    nolist1.IsVisible = true;
                                }
                                IsLiveClassLoader(false);
                            }
                            else
                            {
                                IsLiveClassLoader(false);
                            }
                        }
                        else
                        {
                            IsLiveClassLoader(false);
                        }
                        // As in LoadDashboard, any response ends here; the cached data is used
                        // only after an exception or a failed connectivity gate.
                        return;
                    }
                    catch (Exception ex)
                    {
                        IsLiveClassLoader(false);
                    }
                }
                else
                {
                     intConc.Text = "No Internet";
                }
            }
            else
            {
                 intConc.Text = "No Internet";
            }

            #region using old data
            // Offline path. It runs the same reconciliation over the cached response, and the
            // loader overlay is not shown here.
            if (PersistentStorage.Load("LiveClass") != null && !string.IsNullOrEmpty(PersistentStorage.Load("LiveClass")))
            {
                LiveClassModel myDict = JsonConvert.DeserializeObject<LiveClassModel>(PersistentStorage.Load("LiveClass"));

                if (myDict != null)
                {
                    if (myDict.Status.Equals("success"))
                    {
                        bool playpauseloader = true;
                        int count = 0;
                        videopath = myDict.path;
                        myDict.timetable = myDict.timetable.Where(x => x.status.Equals("Enter Class") || x.status.Equals("Not Live")).ToList();
                        if (myDict.timetable.Count > 0)
                        {
                            foreach (var x in myDict.timetable)
                            {
                                count += 1;
                                if (string.IsNullOrEmpty(x.classs))
                                {
                                    x.classs = "";
                                }

                                if (string.IsNullOrEmpty(x.subject))
                                {
                                    x.subject = "N/A";
                                }
                                if (string.IsNullOrEmpty(x.teacher))
                                {
                                    x.teacher = "N/A";
                                }

                                if (myDict.timetable.Count() < liveClassModels.Count())
                                {
                                    for (int i = liveClassModels.Count() - 1; i >= myDict.timetable.Count(); i--)
                                    {
                                        liveClassModels.RemoveAt(i);
                                    }
                                }

                                if (liveClassModels.Count() > 0 && playpauseloader && !once)
                                {
                                    if (count == liveClassModels.Count())
                                    {
                                        playpauseloader = false;
                                    }
                                    if (x.status.Equals("Enter Class"))
                                    {
                                        liveClassModels[count - 1] = new TimeTableList()
                                        {
                                            classs = x.classs,
                                            status = x.status,
                                            class_id = x.class_id,
                                            section = x.section,
                                            section_id = x.section_id,
                                            start_time = x.start_time,
                                            end_time = x.end_time,
                                            subject = x.subject,
                                            subject_id = x.subject_id,
                                            p_id = x.p_id,
                                            Subject = x.classs + x.section + " - " + x.subject,
                                            Time = x.start_time + " to " + x.end_time,
                                            teacher = x.teacher,
                               videoLink = x.videoLink

                                        };
                                    }
                                    else if (x.status.Equals("Not Live"))
                                    {
                                        liveClassModels[count - 1] = (new TimeTableList()
                                        {
                                            classs = x.classs,
                                            status = x.status,
                                            class_id = x.class_id,
                                            section = x.section,
                                            section_id = x.section_id,
                                            start_time = x.start_time,
                                            end_time = x.end_time,
                                            subject = x.subject,
                                            subject_id = x.subject_id,
                                            p_id = x.p_id,

                                            Subject = x.classs + x.section + " - " + x.subject,
                                            Time = x.start_time + " to " + x.end_time,
                                            teacher = x.teacher,
                               videoLink = x.videoLink
                                        });
                                    }
                                }
                                else if (myDict.timetable.Count() > liveClassModels.Count())
                                {
                                    if (x.status.Equals("Enter Class"))
                                    {
                                        liveClassModels.Add(new TimeTableList()
                                        {
                                            classs = x.classs,
                                            status = x.status,
                                            class_id = x.class_id,
                                            section = x.section,
                                            section_id = x.section_id,
                                            start_time = x.start_time,
                                            end_time = x.end_time,
                                            subject = x.subject,
                                            subject_id = x.subject_id,
                                            p_id = x.p_id,
                                            Subject = x.classs + x.section + " - " + x.subject,
                                            Time = x.start_time + " to " + x.end_time,
                                            teacher = x.teacher,
                               videoLink = x.videoLink
                                        });
                                    }
                                    else if (x.status.Equals("Not Live"))
                                    {
                                        liveClassModels.Add(new TimeTableList()
                                        {
                                            classs = x.classs,
                                            status = x.status,
                                            class_id = x.class_id,
                                            section = x.section,
                                            section_id = x.section_id,
                                            start_time = x.start_time,
                                            end_time = x.end_time,
                                            subject = x.subject,
                                            subject_id = x.subject_id,
                                            p_id = x.p_id,
                                            Subject = x.classs + x.section + " - " + x.subject,
                                            Time = x.start_time + " to " + x.end_time,
                                            teacher = x.teacher,
                               videoLink = x.videoLink

                                        });
                                    }
                                }
                            }
                            once = false;
                            dataGrid.IsVisible = true;
                            dataGrid.ItemsSource = liveClassModels.OrderBy(x => x.start_time).ToList();
                            nolist1.IsVisible = false;
                            // The first-load overlay is not used offline, so columns are added
                            // here whenever none exist yet.
                            if (dataGrid.Columns.Count == 0)
                            {
                                AddColumns();
                            }
                        }
                        else
                        {
                            once = false;
                            dataGrid.IsVisible = false;
                            nolist1.IsVisible = true;
                        }
                        IsLiveClassLoader(false);
                    }
                    else
                    {
                        IsLiveClassLoader(false);
                    }
                }
            }
            #endregion
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the refresh timer at its next tick.
            liveclass = false;
        }
        /// <summary>
        /// Resets the dashboard card, starts the three loaders without awaiting them, fills the
        /// profile and starts the refresh timer. Each async void loader runs up to its first await
        /// before the next one starts, so their UI updates interleave in whatever order the
        /// responses arrive.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var time = DateTime.Now.AddSeconds(App.GlobalDuration);
            // The title date uses the server-adjusted clock in "dd MMMM, yyyy" form.
            classtitle.Text = "Live Class " + time.ToString("dd MMMM, yyyy");

            dashboardListModels.Clear();
            // QuizCount is left unset here; LoadDashboard sets it once its response arrives.
            dashboardListModels.Add(new Models.DashboardListModel() { MyHomeworkCount = App.studentInfo.homework, MyAgendaCount = App.studentInfo.agenda, MyCircularCount = App.studentInfo.circular, PresentAttendanceCount = App.studentInfo.attendance });
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Phones get a smaller selection circle, to suit their smaller day cells
                // (DayFontSize 6).
                calendar.MonthViewSettings.SelectionRadius = 10;
            }


            // Cleared so that each appearance starts from an empty card area. The condition below
            // adds the card only when all three modules are non-"0"; LoadDashboard may add it
            // later in other cases.
            stack.Children.Clear();


            if (!App.configInfo.homework.Equals("0") && !App.configInfo.agenda.Equals("0") && !App.configInfo.circular.Equals("0"))
            {
                stack.Children.Add(new SchoolTripListItem(dashboardListModels[0]));
            }

            GetLiveClasses();
            LoadNoticeboard();
            LoadDashboard();
            LoadUserData();

            // Each appearance assigns a fresh command that calls GetLiveClasses.
            dataGrid.PullToRefreshCommand = new Command(GetLiveClasses);
            if (Device.Idiom == TargetIdiom.Phone)
            {

                // DisplayAlert is not awaited, so the timer setup below runs while the alert is
                // showing.
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // Re-enables grid taps after a visit to LiveClassPage.
            run = true;
            liveclass = true;
            // Each tick starts another concurrent live class load and dashboard load. Returning
            // liveclass keeps the timer running until OnDisappearing clears it; a timer from an
            // earlier appearance stops, as a newer one has taken over.
            var round = ++timerRound;
            Device.StartTimer(TimeSpan.FromSeconds(6), () => {
                if (liveclass && round == timerRound)
                {
                    GetLiveClasses();
                    LoadDashboard();
                    return liveclass;
                }
                return false;
            });
           
        }


        /// <summary>
        /// Shows or hides the overlay and the spinner together. Loader's IsRunning stays true, so
        /// only its visibility changes.
        /// </summary>
        void IsLiveClassLoader(bool val)
        {
            LoaderBackground.IsVisible = val;
            Loader.IsVisible = val;
        }
        /// <summary>
        /// Opens LiveClassPage when the status cell (column 2) of a data row is tapped and that row
        /// reads "Enter Class"; row 0 is the header. Exceptions such as a null RowData end in the
        /// empty catch.
        /// </summary>
        private  void DataGrid_GridTapped(object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
        {
            try
            {

                if (e.RowColumnIndex.ColumnIndex == 2 && run == true && liveClassModels != null && liveClassModels.Count() > 0)
                {
                    if (e.RowColumnIndex.RowIndex != 0)
                    {
                        TimeTableList timeTableList = e.RowData as TimeTableList;

                        if (timeTableList.status.Equals("Enter Class"))
                        {
                            // run is cleared before the push, so quick repeated taps open only one
                            // page.
                            run = false;
                            // PushAsync is not awaited. run stays false until OnAppearing runs
                            // again on return to this page.
                            Navigation.PushAsync(new LiveClassPage(timeTableList, videopath));

                        }
                    }

                }

            }
            catch (Exception ex)
            {
               
               
            }
        }
        /// <summary>
        /// Builds three columns bound by MappingName to Subject, Time and status. The order
        /// matters, because the tap and style handlers treat index 2 as status. Columns.Add
        /// appends, so each call adds another three columns.
        /// </summary>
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
            // The status column sizes to its cell content, and the other two share the remaining
            // width as Star.
            dataGrid.Columns[2].ColumnSizer = ColumnSizer.SizeToCells;

        }


        /// <summary>
        /// Rebuilds noticeboardList with every event whose date range covers the selected date,
        /// both ends included: an event from the 3rd to the 5th is listed when the 3rd, 4th or 5th
        /// is selected. Each Subject is split on '+' back into the title, type and text packed by
        /// LoadNoticeboard.
        /// </summary>
        private void calendar_SelectionChanged(object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs e)
        {
            try
            {
               

                Noticboard noticboard = new Noticboard();
                noticeboardList.Clear();
                // ItemsSource is nulled first because the same List instance is assigned again at
                // the end. A List raises no change events, so this reset is what makes the
                // ListView read it again.
                EventView.ItemsSource = null;
                SfCalendar sfCalendar = sender as SfCalendar;
              
                
                for (int i = 0; i < this.CalendarInlineEvents.Count; i++)
                {
                    noticboard = new Noticboard();
                    // The selected date round-trips through ToString and Convert.ToDateTime and is
                    // cut to Date. StartTime and EndTime are already date-only, so equality
                    // matches whole days.
                    if (DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].StartTime) == 0 || DateTime.Compare(Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date, this.CalendarInlineEvents[i].EndTime) == 0)
                    {
                        string[] data = this.CalendarInlineEvents[i].Subject.Split('+');
                        noticboard.notice_title = data[0];
                        noticboard.notice_type = data[1];
                        noticboard.notice = data[2];
                        noticboard.date = this.CalendarInlineEvents[i].StartTime.ToString();
                        noticboard.end_date = this.CalendarInlineEvents[i].EndTime.ToString();
                        // The header date changes only when a notice matches. With no match,
                        // EventView and its header are hidden instead.
                        selecteddate.Text=Convert.ToDateTime(sfCalendar.SelectedDate.ToString()).Date.ToString("dd MMMM, yyyy");

                        noticeboardList.Add(noticboard);
                    }
                    else
                    {
                        // Strictly between start and end; together with the equality test above,
                        // this makes both ends inclusive.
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
                // The list and the "No Event Available" label share one grid cell, and exactly one
                // of them is made visible.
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


        /// <summary>
        /// Shows the tapped notice in a popup. Any previous popup is dismissed, then a fresh
        /// SfPopupLayout is styled with the notice title as its header and the full text in a
        /// scrollable label, with no footer.
        /// </summary>
        private void EventView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
              Noticboard noticeModel = e.Item as Noticboard;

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

                // The template returns a ScrollView wrapping the label built above, so long notice
                // text scrolls inside the popup.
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

    
      

        /// <summary>
        /// Styles data-row cells. Every cell of a class whose start and end straddle the
        /// server-adjusted current time gets a green background: 10:00 to 10:40 at 10:15 qualifies,
        /// but exactly 10:00 does not. The status cell is then overridden with dark green for
        /// "Enter Class" or dark red for "Not Live".
        /// </summary>
        private void dataGrid_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            try
            {
                TimeTableList timeTableList = e.RowData as TimeTableList;

                if (e.RowIndex != 0)
                {
                    DateTime todaysTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                    // Times are parsed with Convert.ToDateTime and only the time of day is
                    // compared, so the date part of the parsed values plays no role.
                    if (TimeSpan.Compare(todaysTime.TimeOfDay, Convert.ToDateTime(timeTableList.start_time).TimeOfDay) > 0 && TimeSpan.Compare(todaysTime.TimeOfDay, Convert.ToDateTime(timeTableList.end_time).TimeOfDay) < 0)
                    {
                        e.Style.ForegroundColor = Color.White;
                        e.Style.BackgroundColor = Color.FromHex("#54B948");

                    }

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
                // If parsing throws, Handled stays unset and the catch leaves the default style.
                e.Handled = true;
            }
            catch (Exception ex)
            {
              


            }

        }
        /// <summary>
        /// Only the header row (index 0) gets an explicit height, 35.
        /// </summary>
        private void DataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions gridRowResizingOptions = new GridRowSizingOptions();
                gridRowResizingOptions.ExcludeColumns.Add("Subject");
                gridRowResizingOptions.ExcludeColumns.Add("Time");
                gridRowResizingOptions.ExcludeColumns.Add("Status");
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

        /// <summary>
        /// Loads the unit's notices from NoticeBoardService, or from the "Noticeboard" JSON in
        /// PersistentStorage when offline or on an exception. Each notice becomes a calendar event,
        /// and the notices covering today's server-adjusted date fill the list.
        /// </summary>
        async void LoadNoticeboard()
        {
            // The same two connectivity gates as the other loaders, condensed into two conditions;
            // each probe runs only when IsConnected is false.
            if (!CrossConnectivity.Current.IsConnected && !await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000))
            {
                intConc.Text = "No Internet";
            }
            else
            {
                intConc.Text = "";
                if (!CrossConnectivity.Current.IsConnected && !await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000))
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
                            // A success with no notices only hides the list; CalendarInlineEvents
                            // and the calendar keep their earlier contents.
                            if (geNoticeboard_Model.Status.Equals("success") && geNoticeboard_Model.notice.Count > 0)
                            {
                                CalendarInlineEvents.Clear();
                                noticeboardList.Clear();
                                EventView.ItemsSource = null;
                                // The calendar is detached while the collection is rebuilt, then
                                // given it again at the end.
                                calendar.DataSource = null;
                                foreach (Noticboard noticBoard in geNoticeboard_Model.notice)
                                {
                                    CalendarInlineEvent calendarInlineEvent = new CalendarInlineEvent();
                                    // Dates are cut to Date so that the calendar and
                                    // calendar_SelectionChanged compare whole days.
                                    calendarInlineEvent.StartTime = Convert.ToDateTime(noticBoard.date).Date;
                                    calendarInlineEvent.EndTime = Convert.ToDateTime(noticBoard.end_date).Date;
                                    // The notice id is carried in TabIndex.
                                    calendarInlineEvent.TabIndex = noticBoard.id;
                                    // Packs the three text fields with '+' so that
                                    // calendar_SelectionChanged can split them back apart.
                                    calendarInlineEvent.Subject = noticBoard.notice_title + "+" + noticBoard.notice_type + "+" + noticBoard.notice;
                                    // The AltTheme colour passes through its hex string to build
                                    // the event colour.
                                    calendarInlineEvent.Color = Xamarin.Forms.Color.FromHex(Palette.AltTheme.ToHex().ToString());
                                    CalendarInlineEvents.Add(calendarInlineEvent);
                                    var date = DateTime.Now.AddSeconds(App.GlobalDuration);
                                    // Same inclusive range test as calendar_SelectionChanged,
                                    // applied to today: equal to either end, or after the start
                                    // and before the end.
                                    if (DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.date).Date) == 0 || DateTime.Compare(date.Date, Convert.ToDateTime(noticBoard.end_date).Date) == 0)
                                    {
                                        // The header shows today's date only when at least one
                                        // notice covers it.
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

                                if (CalendarInlineEvents.Count > 0)
                                {
                                    calendar.DataSource = CalendarInlineEvents;
                                }
                            }
                            else
                            {
                                EventView.IsVisible = false;
                                nolist.IsVisible = true;
                            }
                        }
                        // As in the other loaders, any response ends here; a null model gets no
                        // cached fallback.
                        return;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Cached fallback that runs the same rebuild as the online branch.
            if ((PersistentStorage.Load("Noticeboard") != null) && (!string.IsNullOrEmpty(PersistentStorage.Load("Noticeboard"))))
            {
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
                            nolist.IsVisible = false;
                        }
                        else
                        {
                            EventView.IsVisible = false;
                            nolist.IsVisible = true;
                        }
                        // The calendar marks every stored notice, listed for today or not.
                        calendar.DataSource = CalendarInlineEvents;
                    }
                    else
                    {
                        EventView.IsVisible = false;
                        nolist.IsVisible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the whole UI in code and assigns every control field; it must run before any
        /// loader or handler. The root grid has three columns, 2*, 1 and *. For example, 905 wide
        /// minus 4 spacing and 1 separator leaves 900, split into 600 on the left and 300 on the
        /// right. The left side stacks the dashboard card, the title with clock, and the calendar
        /// beside the notice list. The right card holds the profile, the quiz banner and the live
        /// class grid under the loader overlay. "dark" is registered first because the grid's
        /// GridStyle reads it.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary();
            Resources.Add("dark", new CustomGridStyle());
            Title = "Home";
            BackgroundColor = Color.FromHex("#F0F0F1");

            intConc = new ToolbarItem { Text = "" };
            ToolbarItems.Add(intConc);

            Grid rootGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 2,
                RowSpacing = 1
            };
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            MainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            MainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            stack = new StackLayout
            {
                Padding = new Thickness(2),
                Margin = new Thickness(2, 3, 2, 2)
            };
            Grid.SetColumnSpan(stack, 2);
            Grid.SetRow(stack, 0);
            MainGrid.Children.Add(stack);

            Grid titleGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            Grid.SetRow(titleGrid, 1);
            Grid.SetColumnSpan(titleGrid, 2);

            var eventScheduleLabel = new sollaRia.Views.ResizeableFontLabel
            {
                LineNumber = 1,
                Text = "Event Schedule",
                Style = (Style)Application.Current.Resources["lblLargeNavyBold"],
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(1),
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = new OnIdiom<double> { Default = 20, Tablet = 20, Phone = 15 }
            };
            titleGrid.Children.Add(eventScheduleLabel);

            DateAndTime = new sollaRia.Views.ResizeableFontLabel
            {
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblLargeNavyBold"],
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(1),
                Padding = new Thickness(5),
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 10 }
            };
            titleGrid.Children.Add(DateAndTime);
            MainGrid.Children.Add(titleGrid);

            calenderstack = new Grid
            {
                Padding = new Thickness(1),
                RowSpacing = 0,
                ColumnSpacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(calenderstack, 2);
            Grid.SetColumnSpan(calenderstack, 2);
            calenderstack.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            calenderstack.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
            calenderstack.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            calendar = new Syncfusion.SfCalendar.XForms.SfCalendar
            {
                BackgroundColor = Color.White,
                SelectionMode = Syncfusion.SfCalendar.XForms.SelectionMode.SingleSelection,
                ToggleDaySelection = true,
                HorizontalOptions = LayoutOptions.Start,
                HeaderHeight = 25,
                NavigationButtonHeight = 10,
                NavigationButtonWidth = 6,
                VerticalOptions = LayoutOptions.Start,
                ShowInlineEvents = false,
                MaximumEventIndicatorCount = 1,
                ShowNavigationButtons = true,
                ViewMode = Syncfusion.SfCalendar.XForms.ViewMode.MonthView
            };
            Grid.SetColumn(calendar, 0);
            calendar.OnMonthCellLoaded += calendar_OnMonthCellLoaded;
            calendar.SelectionChanged += calendar_SelectionChanged;

            calendar.MonthViewSettings = new Syncfusion.SfCalendar.XForms.MonthViewSettings
            {
                CurrentMonthBackgroundColor = Color.White,
                CurrentMonthTextColor = Color.Black,
                BlackoutColor = Color.Red,
                PreviousMonthBackgroundColor = Color.FromHex("#F0F0F1"),
                PreviousMonthTextColor = Color.Gray,
                TodayBorderColor = Color.Green,
                DateSelectionColor = (Color)Application.Current.Resources["AlternateTheme"],
                SelectedDayTextColor = Color.White,
                DayHeaderFormat = "EEE",
                CellGridOptions = Syncfusion.SfCalendar.XForms.CellGridOptions.HorizontalLines,
                DayHeaderBackgroundColor = (Color)Application.Current.Resources["pickupcolor"],
                SelectionRadius = 14,
                TodaySelectionTextColor = Color.White,
                TodaySelectionBackgroundColor = Color.Green,
                DayHeaderTextColor = Color.Black,
                DayHeaderFontAttributes = FontAttributes.Bold,
                HeaderBackgroundColor = (Color)Application.Current.Resources["AlternateTheme"],
                HeaderTextColor = Color.White,
                HeaderFontAttributes = FontAttributes.Bold,
                HeaderFontSize = new OnIdiom<double> { Default = 10, Tablet = 10, Phone = 10 },
                DayFontSize = new OnIdiom<double> { Default = 10, Tablet = 10, Phone = 6 },
                DayHeaderFontSize = new OnIdiom<double> { Default = 10, Tablet = 10, Phone = 6 }
            };

            calendar.YearViewSettings = new Syncfusion.SfCalendar.XForms.YearViewSettings
            {
                HeaderBackground = (Color)Application.Current.Resources["AlternateTheme"],
                YearHeaderTextColor = Color.White
            };
            calenderstack.Children.Add(calendar);

            BoxView calendarSeparator = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Gray
            };
            Grid.SetColumn(calendarSeparator, 1);
            calenderstack.Children.Add(calendarSeparator);

            header = new Grid
            {
                BackgroundColor = (Color)Application.Current.Resources["pickupcolor"],
                HeightRequest = 24,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            selecteddate = new Label
            {
                TextColor = Color.Black,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            header.Children.Add(selecteddate);

            EventView = new ListView
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                SelectionMode = ListViewSelectionMode.None,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.FromHex("#F0F0F1"),
                HasUnevenRows = true,
                Header = header
            };
            Grid.SetColumn(EventView, 2);
            EventView.ItemTapped += EventView_ItemTapped;
            EventView.ItemTemplate = new DataTemplate(LoadNoticeTemplate);
            calenderstack.Children.Add(EventView);

            nolist = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "No Event Available",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = true
            };
            Grid.SetColumn(nolist, 2);
            calenderstack.Children.Add(nolist);

            MainGrid.Children.Add(calenderstack);
            rootGrid.Children.Add(MainGrid);

            BoxView pageSeparator = new BoxView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                BackgroundColor = Color.Gray
            };
            Grid.SetColumn(pageSeparator, 1);
            rootGrid.Children.Add(pageSeparator);

            Grid cardGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout cardStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            StackLayout profileStack = new StackLayout
            {
                Padding = new Thickness(1),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = (Color)Application.Current.Resources["AlternateTheme"]
            };

            UserImage = new Syncfusion.XForms.AvatarView.SfAvatarView
            {
                ContentType = Syncfusion.XForms.AvatarView.ContentType.AvatarCharacter,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                InitialsColor = (Color)Application.Current.Resources["AlternateTheme"],
                ShadowColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(3),
                CornerRadius = new Thickness(30),
                HeightRequest = new OnIdiom<double> { Default = 60, Tablet = 60, Phone = 50 },
                WidthRequest = new OnIdiom<double> { Default = 60, Tablet = 60, Phone = 50 }
            };
            profileStack.Children.Add(UserImage);

            StackLayout profileTextStack = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            UserName = new sollaRia.Views.ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblMediumNavy"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = new OnIdiom<double> { Default = 14, Tablet = 14, Phone = 12 }
            };
            profileTextStack.Children.Add(UserName);

            SchoolName = new sollaRia.Views.ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblMediumNavy"],
                VerticalOptions = LayoutOptions.Start,
                FontSize = new OnIdiom<double> { Default = 12, Tablet = 12, Phone = 10 }
            };
            profileTextStack.Children.Add(SchoolName);

            UserGrade = new sollaRia.Views.ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblSmallNavy"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = new OnIdiom<double> { Default = 12, Tablet = 12, Phone = 10 }
            };
            profileTextStack.Children.Add(UserGrade);

            profileStack.Children.Add(profileTextStack);
            cardStack.Children.Add(profileStack);

            QuizAlert = new sollaRia.Views.ResizeableFontLabel
            {
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblMediumNavyBold"],
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.DarkRed,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5),
                IsVisible = false,
                Text = "⚠ It is Quiz Time. Tap Here to Open Quiz.",
                BackgroundColor = Color.LightPink,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = new OnIdiom<double> { Default = 18, Tablet = 18, Phone = 16 }
            };
            TapGestureRecognizer quizAlertTapped = new TapGestureRecognizer();
            quizAlertTapped.Tapped += OpenQuiz;
            QuizAlert.GestureRecognizers.Add(quizAlertTapped);
            cardStack.Children.Add(QuizAlert);

            classtitle = new sollaRia.Views.ResizeableFontLabel
            {
                LineNumber = 1,
                Text = "Live Class",
                Style = (Style)Application.Current.Resources["lblMediumNavyBold"],
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = (Color)Application.Current.Resources["pickupcolor"],
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = new OnIdiom<double> { Default = 16, Tablet = 16, Phone = 12 }
            };
            cardStack.Children.Add(classtitle);

            dataGrid = new Syncfusion.SfDataGrid.XForms.SfDataGrid
            {
                BackgroundColor = Color.White,
                VerticalOverScrollMode = Syncfusion.SfDataGrid.XForms.VerticalOverScrollMode.None,
                AutoGenerateColumnsForCustomType = false,
                AllowEditing = false,
                Margin = new Thickness(0),
                ColumnSizer = Syncfusion.SfDataGrid.XForms.ColumnSizer.Star,
                NavigationMode = Syncfusion.SfDataGrid.XForms.NavigationMode.Row,
                AllowPullToRefresh = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                AlternationCount = 2,
                AutoGenerateColumns = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.SingleDeselect,
                AllowResizingColumn = false,
                GridStyle = (Syncfusion.SfDataGrid.XForms.DataGridStyle)Resources["dark"],
                AllowSorting = false
            };
            dataGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0));
            RelativeLayout.SetWidthConstraint(dataGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(dataGrid, Constraint.RelativeToParent(parent => parent.Height));
            dataGrid.QueryRowHeight += DataGrid_QueryRowHeight;
            dataGrid.QueryCellStyle += dataGrid_QueryCellStyle;
            dataGrid.GridTapped += DataGrid_GridTapped;
            cardStack.Children.Add(dataGrid);

            nolist1 = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.White,
                Text = "No Class Available",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false
            };
            cardStack.Children.Add(nolist1);

            cardGrid.Children.Add(cardStack);

            LoaderBackground = new BoxView
            {
                IsVisible = false,
                BackgroundColor = Color.Black,
                Opacity = 0.6,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            cardGrid.Children.Add(LoaderBackground);

            Loader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = true,
                Visual = VisualMarker.Default,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            cardGrid.Children.Add(Loader);

            Syncfusion.XForms.Cards.SfCardView cardView = new Syncfusion.XForms.Cards.SfCardView
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = cardGrid
            };
            Grid.SetColumn(cardView, 2);
            rootGrid.Children.Add(cardView);

            Content = rootGrid;
        }

        /// <summary>
        /// Item template for EventView: a card holding a bold title, the notice type and a one-line
        /// notice, bound to notice_title, notice_type and notice of each Noticboard.
        /// </summary>
        private object LoadNoticeTemplate()
        {
            ViewCell cell = new ViewCell();

            SfCardView card = new SfCardView();
            card.Margin = new Thickness(2);
            card.Padding = new Thickness(5);
            card.BackgroundColor = Color.White;

            StackLayout stack = new StackLayout();
            stack.Orientation = StackOrientation.Vertical;
            stack.HorizontalOptions = LayoutOptions.FillAndExpand;
            stack.VerticalOptions = LayoutOptions.Start;

            Label titleLabel = new Label();
            titleLabel.FontAttributes = FontAttributes.Bold;
            titleLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            titleLabel.VerticalOptions = LayoutOptions.FillAndExpand;
            titleLabel.HorizontalTextAlignment = TextAlignment.Start;
            titleLabel.VerticalTextAlignment = TextAlignment.Start;
            titleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            titleLabel.SetBinding(Label.TextProperty, "notice_title");
            object themeColor;
            // The page's own dictionary holds only "dark", so the colour comes from the
            // application's resources when present there; if it is not found, the title keeps its
            // default colour.
            if (!Resources.TryGetValue("AlternateTheme", out themeColor) && Application.Current != null)
                Application.Current.Resources.TryGetValue("AlternateTheme", out themeColor);
            if (themeColor is Color)
                titleLabel.TextColor = (Color)themeColor;
            // Phones use 14 for the title and 11 for the other lines; other idioms use 16 and 13.
            titleLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d;
            stack.Children.Add(titleLabel);

            ResizeableFontLabel typeLabel = new ResizeableFontLabel();
            typeLabel.LineNumber = 1;
            typeLabel.FontAttributes = FontAttributes.Bold;
            typeLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            typeLabel.LineBreakMode = LineBreakMode.TailTruncation;
            typeLabel.SetBinding(Label.TextProperty, "notice_type");
            typeLabel.TextColor = Color.Black;
            typeLabel.VerticalOptions = LayoutOptions.Start;
            typeLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d;
            stack.Children.Add(typeLabel);

            Label noticeLabel = new Label();
            noticeLabel.LineBreakMode = LineBreakMode.TailTruncation;
            noticeLabel.Margin = new Thickness(0, 0, 0, 10);
            noticeLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            noticeLabel.SetBinding(Label.TextProperty, "notice");
            // A single line with tail truncation keeps each list card short; EventView_ItemTapped
            // shows the full text in its popup.
            noticeLabel.MaxLines = 1;
            noticeLabel.TextColor = Color.Black;
            noticeLabel.VerticalOptions = LayoutOptions.Start;
            noticeLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d;
            stack.Children.Add(noticeLabel);

            card.Content = stack;
            cell.View = card;
            return cell;
        }
    }
}
