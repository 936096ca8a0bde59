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

namespace sollaRia.Pages
{
    public partial class Dasboard : ContentPage
    {
        SfPopupLayout popupLayout;
        DataTemplate templateView;
        Label popupContent;
        bool once = true;
        bool run = true;
        bool liveclass = true;
        string videopath = "";
        #region variables

        public CalendarEventCollection CalendarInlineEvents = new CalendarEventCollection();
         ObservableCollection<TimeTableList> liveClassModels = new ObservableCollection<TimeTableList>();
        ObservableCollection<Models.DashboardListModel> dashboardListModels = new ObservableCollection<Models.DashboardListModel>();
        List<Models.Noticboard> noticeboardList = new List<Models.Noticboard>();
        #endregion
        #region Constructor
        public Dasboard()
        {
            InitializeComponent();
           
        }
        #endregion

        #region override
        /// <summary>
        /// Returning true swallows the hardware back button, so the user cannot navigate back from
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        #endregion


        public void LoadUserData()
        {

            // Split() with no arguments splits on any whitespace. A name with more than two words
            // keeps only the first two, so "Ann Marie Lee" becomes "Ann Marie - " followed by the
            // school id.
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

            // "avatar.jpg" marks a student with no photo, who gets a single-initial avatar instead
            // of a downloaded image.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = ContentType.Image;
                // For the "renlelio" system the photo path includes the selected unit id as a
                // folder.
                if (App.systemType.Equals("renlelio"))
                {
                    // The image is cached for one day, so a new photo may not appear until the
                    // cache expires.
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new System.TimeSpan(1, 0, 0, 0) };
                }
                else
                {
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new System.TimeSpan(1, 0, 0, 0) };

                }
            }
            else
            {
                UserImage.ContentType = ContentType.Initials;
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName =  App.studentInfo.name;
            }

            if (Device.Idiom == TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
       /// <summary>
       /// Refreshes the dashboard counts, the quiz alert and the count tile. It is async void, so
       /// callers cannot await it and exceptions never reach them. The live path returns early
       /// after any attempt it completes, so the saved session is read only when there is no
       /// connection or the service call throws.
       /// </summary>
       async void LoadDashboard()
        {

            var networkAccess = CrossConnectivity.Current.IsConnected;

            // IsConnected reports only the device's link state. When it is false, a TCP reach
            // check on port 443 with a 5000 ms timeout can still succeed, so the page does not
            // show "No Internet" too early.
            if (!networkAccess)
            {
                networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (networkAccess)
            {
                 intConc.Text = "";
                // A second check against a different host. The service call runs only when both
                // checks pass.
                networkAccess = CrossConnectivity.Current.IsConnected;

                if (!networkAccess)
                {
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000);
                }
                if (networkAccess)
                {
                     intConc.Text = "";

                    try
                    {
                        // Copy the credentials first so they can be written back after the student
                        // fields are updated below.
                        string email = App.studentInfo.email;
                        string pass = App.studentInfo.password;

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

                                // Sets the offset between server and device time.
                                // App.GlobalDuration is read right after, so this call must come
                                // first. For example, a 90-second offset with a device clock of
                                // 10:00 shows 10:01.
                                Helpers.Helpers.CalculateDateTimeDifference(users.ServerTime);
                                var time = DateTime.Now.AddSeconds(App.GlobalDuration);
                                DateAndTime.Text = time.ToString("hh:mm tt");

                                dashboardListModels.Clear();
                                dashboardListModels.Add(new Models.DashboardListModel() { MyHomeworkCount = App.studentInfo.homework, MyAgendaCount = App.studentInfo.agenda, MyCircularCount = App.studentInfo.circular, PresentAttendanceCount = App.studentInfo.attendance ,QuizCount= App.studentInfo.quiz});

                                App.circularCount = App.studentInfo.circular.ToString();
                                App.agendaCount = App.studentInfo.agenda.ToString();
                                App.homeworkCount = App.studentInfo.homework.ToString();
                                App.quizCount = App.studentInfo.quiz.ToString();
                                // The alert stays visible exactly while the quiz count is
                                // positive. Each refresh resets it, so it hides when the count
                                // drops to 0.
                                if(App.studentInfo.quiz>0)
                                {
                                    QuizAlert.IsVisible = true;
                                    QuizAlert.Text = "⚠ It is Quiz Time.\nTap Here to Open Quiz.";
                                }
                                else
                                {
                                    QuizAlert.IsVisible = false;
                                }
                                // When homework, agenda and circular are all switched off, the
                                // count tile is removed and the method stops there. Any other
                                // combination keeps or adds the tile.
                                if (App.configInfo.homework.Equals("0") && App.configInfo.agenda.Equals("0") && App.configInfo.circular.Equals("0"))
                                {
                                    stack.Children.Clear();
                                    return;
                                }


                                // Reuse the existing tile and reload it in place, so each 6-second
                                // refresh does not rebuild the view.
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
                        // Returning here, even when the status is not "success", means saved data
                        // never overwrites a live response.
                        return;
                    }

                    catch (Exception ex)
                    {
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
            // Offline fallback. The whole stored login response replaces App.studentInfo and
            // App.configInfo, which is why email and password are copied before and restored
            // after.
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
                            // This assignment drops every student field not kept in the stored
                            // session, including any counts fetched live earlier.
                            App.studentInfo = myDict.student;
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
         /// Opens the quiz page only when both connectivity checks pass. Otherwise it shows "No
         /// Internet" and stays on the dashboard.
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
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000);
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
        /// Fills the live class grid. It syncs liveClassModels with the server timetable by
        /// position: the local list is trimmed, then rows are replaced by index or appended. This
        /// avoids clearing the list on every 6-second refresh.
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
                    networkAccess = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000);
                }
                if (networkAccess)
                {
                     intConc.Text = "";

                    try
                    {
                        // The loader shows only on the first load. Later timer refreshes update
                        // the grid without covering it.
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
                                videopath = users.path;
                                if (users.timetable.Count > 0)
                                {
                                    // count is the 1-based position of x in the server list, so
                                    // count - 1 is its index in liveClassModels.
                                    foreach (var x in users.timetable)
                                    {
                                        count += 1;
                                        // Missing subject and teacher show as "N/A". A missing
                                        // class becomes empty, so it adds nothing to the "Subject"
                                        // text.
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

                                        // Trim local rows beyond the server's count, working from
                                        // the end so the indexes still to remove stay valid. With
                                        // 3 server rows and 5 local rows, indexes 4 and 3 are
                                        // removed.
                                        if (users.timetable.Count() < liveClassModels.Count())
                                        {
                                            for (int i = liveClassModels.Count() - 1; i >= users.timetable.Count(); i--)
                                            {
                                                liveClassModels.RemoveAt(i);
                                            }
                                        }

                                        // Rows are replaced in place only after the first load
                                        // (once is false) and while local rows exist. The first
                                        // pass goes through the append branch instead.
                                        if (liveClassModels.Count() > 0 && playpauseloader && !once)
                                        {
                                            if (count == liveClassModels.Count() - 1)
                                            {
                                                playpauseloader = false;
                                            }
                                            // Only "Enter Class" and "Not Live" rows are stored.
                                            // Rows with any other status leave the existing entry
                                            // at that index unchanged, or are not appended.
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
                                    once = false;
                                    dataGrid.IsVisible = true;
                                    // The grid gets a sorted copy, not liveClassModels itself.
                                    // Because start_time is sorted as text, "9:00" sorts after
                                    // "10:00" unless the times are zero-padded.
                                    var ol = liveClassModels.OrderBy(x => x.start_time).ToList();
                                    dataGrid.ItemsSource = ol;
                                    nolist1.IsVisible = false;
                                    // The loader is visible only during the first load, so columns
                                    // are added once and not again on each refresh.
                                    if (LoaderBackground.IsVisible)
                                    {
                                        AddColumns();
                                    }
                                }
                                else
                                {
                                    // once is also cleared for an empty timetable, so later
                                    // refreshes skip the loader.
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
            // Offline fallback that reads the last stored live class response. It applies the same
            // trim, replace and append rules as the live path.
            if (PersistentStorage.Load("LiveClass") != null && !string.IsNullOrEmpty(PersistentStorage.Load("LiveClass")))
            {
                LiveClassModel myDict = JsonConvert.DeserializeObject<LiveClassModel>(PersistentStorage.Load("LiveClass"));

                if (myDict != null)
                {
                    // Unlike the live path, nothing here catches a deserialize failure or a null
                    // timetable.
                    if (myDict.Status.Equals("success"))
                    {
                        bool playpauseloader = true;
                        int count = 0;
                        videopath = myDict.path;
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
                                    if (count == liveClassModels.Count() - 1)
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
                            var ol = liveClassModels.OrderBy(x => x.start_time).ToList();
                            dataGrid.ItemsSource = ol;
                            nolist1.IsVisible = false;
                            if (LoaderBackground.IsVisible)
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

        /// <summary>
        /// Clearing the flag makes the refresh timer return false on its next tick, which stops it.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            liveclass = false;
        }
        /// <summary>
        /// Rebuilds the page every time it appears: the title date, the count tile, the data loads
        /// and a new 6-second refresh timer.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The date comes from the server-adjusted clock, so it matches the time shown on the
            // dashboard.
            var time = DateTime.Now.AddSeconds(App.GlobalDuration);
            classtitle.Text = "Live Class " + time.ToString("dd MMMM, yyyy");

            dashboardListModels.Clear();
            // QuizCount is not set here. The tile shows the quiz count only after LoadDashboard
            // replaces this model.
            dashboardListModels.Add(new Models.DashboardListModel() { MyHomeworkCount = App.studentInfo.homework, MyAgendaCount = App.studentInfo.agenda, MyCircularCount = App.studentInfo.circular, PresentAttendanceCount = App.studentInfo.attendance });
            if (Device.Idiom == TargetIdiom.Phone)
            {
                calendar.MonthViewSettings.SelectionRadius = 10;
            }


            stack.Children.Clear();


            // On appearing, the tile is added only when all three features are enabled.
            // LoadDashboard adds it when any one is enabled.
            if (!App.configInfo.homework.Equals("0") && !App.configInfo.agenda.Equals("0") && !App.configInfo.circular.Equals("0"))
            {
                stack.Children.Add(new SchoolTripListItem(dashboardListModels[0]));
            }

            // These calls are async void, so they run concurrently with no set order. They all
            // write intConc, so the last one to finish decides its text.
            GetLiveClasses();
            LoadNoticeboard();
            LoadDashboard();
            LoadUserData();

            dataGrid.PullToRefreshCommand = new Command(GetLiveClasses);
            if (Device.Idiom == TargetIdiom.Phone)
            {

                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            run = true;
            liveclass = true;
            // Each tick starts another concurrent live class load and dashboard load. Returning
            // liveclass keeps the timer running until OnDisappearing clears it.
            Device.StartTimer(TimeSpan.FromSeconds(6), () => {
                if (liveclass)
                {
                    GetLiveClasses();
                    LoadDashboard();
                    return liveclass;
                }
                return liveclass;
            });
           
        }


        /// <summary>
        /// Shows or hides the live class loader and its background together. The visibility of
        /// LoaderBackground also tells GetLiveClasses whether to add the grid columns.
        /// </summary>
        void IsLiveClassLoader(bool val)
        {
            LoaderBackground.IsVisible = val;
            Loader.IsVisible = val;
        }
    }
}
