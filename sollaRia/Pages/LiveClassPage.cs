/*
 * Runs a live class screen for one timetable entry. The constructor builds the whole view in code,
 * asks the server to start the class (leaving the page if that fails), starts the first
 * lesson-file load and fills the student profile. Each appearance embeds the chat web view, starts
 * a one-second countdown to the class end time that also reloads the lesson list, and rebuilds the
 * class video player. Tapping a lesson row opens a popup whose attachment button navigates to
 * AttachmentPage. The liveclass and timerRound fields control the timer, lessonLoad keeps reloads
 * from overlapping, and path and filePath carry the server file location into attachment URLs.
 */
using sollaRia.Common;
using sollaRia.Renderer;
using sollaRia.Views;
using Acr.UserDialogs;
using CardViewNetStandard;
using sollaRia.Helpers;
using sollaRia.Model;
using sollaRia.Models;
using sollaRia.Pages.Attachment;
using sollaRia.Services;
using MediaManager;
using MediaManager.Forms;
using MediaManager.Video;
using Plugin.Connectivity;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using MediaManager.Library;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using Syncfusion.XForms.Buttons;
namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LiveClassPage : ContentPage
    {
        /// <summary>
        /// The lesson-detail popup currently shown, if any; it is dismissed before a new one is
        /// created or before navigating to an attachment.
        /// </summary>
        SfPopupLayout popupLayout;
        TimeTableList timeTableList;
        /// <summary>
        /// True while the page is showing and class time remains. The countdown timer keeps running
        /// only while this is true, and OnAppearing sets it back to true.
        /// </summary>
        bool liveclass = true;
        /// <summary>
        /// Generation counter for countdown timers. Each OnAppearing increments it, and a timer
        /// keeps running only while its captured round still equals this value.
        /// </summary>
        int timerRound;
        /// <summary>
        /// The most recent lesson-list load. It starts as a completed task so the timer's
        /// IsCompleted check passes before any load is stored here.
        /// </summary>
        Task lessonLoad = Task.CompletedTask;
        /// <summary>
        /// Counts one-second timer ticks since the last lesson-list reload; it is reset to zero
        /// whenever a reload starts.
        /// </summary>
        int sec = 0;
        /// <summary>
        /// Server folder for lesson files from the last successful lesson load; DataGrid_GridTapped
        /// puts it between App.systemURL and a lesson's file name.
        /// </summary>
        string path;
        /// <summary>
        /// Base URL prefix for the class video. The lesson's videoLink is appended to it for both
        /// the inline player and the full-screen page.
        /// </summary>
        string videopath;
        bool once = true;
        /// <summary>
        /// One web view instance serves the whole page lifetime; OnAppearing re-points, reloads and
        /// re-adds it to the chat column each time.
        /// </summary>
        private WebView webview = new WebView();
        /// <summary>
        /// Attachment URL of the lesson row tapped last; the popup button, Toogle_Click and
        /// Download_Clicked all read it.
        /// </summary>
        string filePath;
        string id, schoolId, userId;
        /// <summary>
        /// Rows bound to the lesson grid. The collection is cleared and refilled on each successful
        /// load, and its order matches grid rows shifted by one for the header row.
        /// </summary>
        private ObservableCollection<OnlineLessonList> onlineLessonLists = new ObservableCollection<OnlineLessonList>();
        /// <summary>
        /// Set to this page by InitializeComponent; OnAppearing sets the page title through it.
        /// </summary>
        private LiveClassPage PageName;
        private Grid grid;
        private StackLayout stackForfile;
        private Label st;
        private Label rt;
        private Label et;
        private ResizeableFontLabel classtitle;
        private SfDataGrid dataGrid;
        private Label nolist;
        private StackLayout videostack;
        private Label novideo;
        /// <summary>
        /// Right-hand column. Children 0 to 2 (profile, subject and teacher card, chat title) come
        /// from InitializeComponent; the chat view or notice is added as child 3.
        /// </summary>
        private StackLayout chatstack;
        private SfAvatarView UserImage;
        private ResizeableFontLabel UserName;
        private ResizeableFontLabel SchoolName;
        private ResizeableFontLabel UserGrade;
        private Label subject;
        private Label teacher;
        /// <summary>
        /// Dimming overlay and spinner over the chat column (grid column 2); the overlay is also
        /// shown by itself once class time is over.
        /// </summary>
        private BoxView LoaderBackground;
        private ActivityIndicator Loader;
        /// <summary>
        /// Dimming overlay and spinner over the left column (grid column 0), toggled by
        /// IsLiveClassLoader1.
        /// </summary>
        private BoxView LoaderBackground1;
        private ActivityIndicator Loader1;
        /// <summary>
        /// Builds the view only; timetable and video fields stay at their defaults.
        /// </summary>
        public LiveClassPage()
        {
            InitializeComponent();
        }

        public LiveClassPage(TimeTableList timeTableList1, string videopaths)
        {
            // InitializeComponent must run first, because it creates every label and the grid that
            // the following lines write into.
            InitializeComponent();
            videopath = videopaths;
            timeTableList = timeTableList1;
            // App.GlobalDuration is a seconds offset added to the device clock. The countdown in
            // OnAppearing uses the same offset, so the date shown here and the remaining time agree.
            DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
            classtitle.Text = "Class Lesson of " + dateTime.ToString("dd MMMM, yyyy");
            st.Text = timeTableList.start_time;
            et.Text = timeTableList.end_time;
            subject.Text = timeTableList.subject;
            teacher.Text = timeTableList.teacher;
            // StartClass is async void and is not awaited, so the lesson load and profile fill
            // below start while the start request is still in flight.
            StartClass();
            lessonLoad = loadLessonList();
            LoadUserData();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true keeps the platform from handling Back itself; the page pops itself
            // instead.
            Navigation.PopAsync();
            return true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            liveclass = true;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Not awaited, so the rest of OnAppearing runs while the alert is open.
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            PageName.Title = timeTableList.subject + "'s Class Room";
            try
            {
                // Children 0-2 of chatstack are kept. Child 3 is the chat view or label added on the
                // previous appearance, and it is removed so repeated appearances don't stack
                // copies.
                if (chatstack.Children.Count > 3)
                {
                    chatstack.Children.RemoveAt(3);
                }
            }
            catch (Exception) { }
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // Takes the major version before the first dot, for example "9.0" gives 9 and
                    // gets the web view, while "4.4.2" gives 4 and gets the notice label.
                    if (int.Parse(DeviceInfo.VersionString.Split('.')[0]) >=5)
                    {
                        webview.HorizontalOptions = new LayoutOptions
                        { Alignment = LayoutAlignment.Fill, Expands = true };
                        webview.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
                        // The chat address is built from the selected unit, the student id and the
                        // timetable entry's class, section, subject and p_id, so each class period
                        // opens its own room.
                        webview.Source = "https://chat.example:8888/chat/renlelio/" + App.SelectedUnitID + "/student/" + App.studentInfo.student_id + "/" + timeTableList.class_id + "/" + timeTableList.section_id + "/" +
                            timeTableList.subject_id + "/" + timeTableList.p_id;
                        // Removing the handlers before adding them keeps exactly one subscription
                        // of each, even though the same web view is reused on every appearance.
                        webview.Navigating -= chatRoom_Navigating;
                        webview.Navigated -= chatRoom_Navigated;
                        webview.Navigating += chatRoom_Navigating;
                        webview.Navigated += chatRoom_Navigated;
                        webview.Reload();
                        // Added after the three fixed children, so it becomes child 3, the index
                        // removed at the start of the next appearance.
                        chatstack.Children.Add(webview);
                    }
                    else
                    {
                        Label label = new Label();
                        label.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Center, Expands = true };
                        label.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Center, Expands = true };
                        label.BackgroundColor = Color.LightPink;
                        label.TextColor = Color.Black;
                        label.HorizontalTextAlignment = TextAlignment.Center;
                        label.VerticalTextAlignment = TextAlignment.Center;
                        label.Padding = new Thickness(3, 3, 3, 3);
                        label.Text = "Your device have older version of Android. Chat feature needs Android 5.0 or later. Please update your device to use chat.";
                        label.FontSize = 16;
                        chatstack.Children.Add(label);
                    }
                }
                else
                {
                    // Non-Android platforms get the web view with no version check, set up the
                    // same way as in the Android branch.
                    webview.HorizontalOptions = new LayoutOptions
                    { Alignment = LayoutAlignment.Fill, Expands = true };
                    webview.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
                    webview.Source = "https://chat.example:8888/chat/renlelio/" + App.SelectedUnitID + "/student/" + App.studentInfo.student_id + "/" + timeTableList.class_id + "/" + timeTableList.section_id + "/" +
                        timeTableList.subject_id + "/" + timeTableList.p_id;
                    webview.Navigating -= chatRoom_Navigating;
                    webview.Navigated -= chatRoom_Navigated;
                    webview.Navigating += chatRoom_Navigating;
                    webview.Navigated += chatRoom_Navigated;
                    webview.Reload();
                    chatstack.Children.Add(webview);
                }
            }
            catch (Exception)
            {
            }
            
            // A new timer starts on every appearance. It keeps firing only while the callback
            // returns true, so clearing liveclass (time over, or OnDisappearing) stops it on its
            // next tick, and a newer appearance's timer stops the older one.
            var round = ++timerRound;
            // Runs on the UI thread every second. Each tick updates the remaining-time label, ends
            // the class when no time is left, and may start a lesson-list reload.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                try
                {
                    if (liveclass && round == timerRound)
                    {
                        try
                        {
                            DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                            double timeSec = Helpers.Helpers.TimeConvertToSec(dateTime.ToString("HH:mm:ss"));
                            // end_time is held as hours and minutes, so ":00" is appended before
                            // conversion, for example "10:30" becomes "10:30:00". Both values go
                            // through the same helper and ignore the date, so only the time of day
                            // is compared.
                            double remainingtime = Helpers.Helpers.TimeConvertToSec(timeTableList.end_time + ":00") - timeSec;
                            if (remainingtime > 0)
                            {
                                rt.Text = Helpers.Helpers.SecondsToTimeConvert(remainingtime);
                                // The remaining time turns dark red when fewer than 90 units of
                                // the helper's result are left, and returns to the theme colour
                                // otherwise.
                                if (remainingtime < 90)
                                {
                                    rt.TextColor = Color.DarkRed;
                                }
                                else
                                {
                                    rt.TextColor = Palette.AltTheme;
                                }
                            }
                            else
                            {
                                rt.Text = "Time Over";
                                // Clearing liveclass makes this tick return false, so this timer
                                // ends and no further lesson reloads start from it.
                                liveclass = false;
                                DisplayAlert("Alert!", "Class Time is Over", "OK!");
                                // The chat and the lesson grid are disabled, and the chat column
                                // is dimmed with the overlay alone, without the spinner.
                                webview.IsEnabled = false;
                                dataGrid.IsEnabled = false;
                                LoaderBackground.IsVisible = true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // sec counts one-second ticks, so the lesson list reloads about every 6
                        // seconds while the class is live, once the last load and any alert it
                        // showed are done.
                        sec++;
                        if (sec >= 6 && lessonLoad.IsCompleted)
                        {
                            sec = 0;
                            lessonLoad = loadLessonList();
                        }
                        return liveclass;
                    }
                }
                catch (Exception)
                {
                }
                // This is reached only when liveclass is already false, a newer timer took over or
                // an exception escaped, so the value returned decides whether the timer keeps running.
                return liveclass && round == timerRound;
            });
            // The media manager is initialised on every appearance, before any VideoView is
            // created below.
            CrossMediaManager.Current.Init();
            if (String.IsNullOrEmpty(timeTableList.videoLink))
            {
                novideo.IsVisible = true;
                videostack.IsVisible = false;
            }
            else
            {
                videostack.IsVisible = true;
                // A fresh player is built on each appearance, so the old children are cleared
                // first to avoid stacking several players.
                videostack.Children.Clear();
                novideo.IsVisible = false;
                try
                {
                    var VideoView = new VideoView();

                    // The full video URL is videopath followed by the lesson's videoLink. The
                    // full-screen page opened by the label below receives the same concatenation.
                    VideoView.Source = (videopath + timeTableList.videoLink);
                    VideoView.HorizontalOptions = LayoutOptions.FillAndExpand;
                    VideoView.VerticalOptions = LayoutOptions.FillAndExpand;
                    VideoView.ShowControls = true;
                    VideoView.VideoAspect = VideoAspectMode.AspectFit;

                    Label label = new Label();
                    label.Margin = 3;
                    label.Text = "Click here to view Full Screen";
                    label.FontAttributes = FontAttributes.Italic;
                    label.TextDecorations = TextDecorations.Underline;
                    label.TextColor = Color.Blue;
                    label.HorizontalOptions = LayoutOptions.FillAndExpand;
                    label.VerticalOptions = LayoutOptions.End;
                    label.HorizontalTextAlignment = TextAlignment.Center;
                    label.VerticalTextAlignment = TextAlignment.Center;

                    var gestureRecogniser = new TapGestureRecognizer();
                    gestureRecogniser.Tapped += async (s, e) =>
                    {
                        // handle the tap
                        StopVideo();
                        // StopVideo is async void and is not awaited here, so navigation starts
                        // while the player is still being stopped.
                        await Navigation.PushAsync(new AttachmentPage(videopath + timeTableList.videoLink,""));
                    };
                    label.GestureRecognizers.Add(gestureRecogniser);

                    videostack.Children.Add(VideoView);
                    // The player is paused right after the view is added, so the video waits for
                    // the user's controls instead of starting by itself.
                    CrossMediaManager.Current.MediaPlayer.Pause();
                    videostack.Children.Add(label);
                }
                catch (Exception)
                {
                    // On failure the notice becomes visible with its own message, while videostack
                    // keeps whatever children were added before the exception.
                    novideo.IsVisible = true;
                    novideo.Text = "Video Link is not Supporting.";
                }
            }
        }
        /// <summary>
        /// Fills the profile header from App.studentInfo: name with school id, grade and section,
        /// school name, and either the photo or initials.
        /// </summary>
        public void LoadUserData()
        { 
            // Split() with no arguments splits on whitespace. A three-word name "A B C" shows as
            // "A B - " plus the school id, while one or two words are shown in full.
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
            // "avatar.jpg" is treated as having no photo, so the avatar falls back to a single
            // initial taken from the student's name.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = ContentType.Image;
                // For the "renlelio" system type, the photo path includes the selected unit id.
                if (App.systemType.Equals("renlelio"))
                {
                    // The image cache is valid for one day (TimeSpan of 1 day, 0 hours).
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
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // On phones the avatar is 50 units square (IdiomSize(50, 60)), so a radius of 25
                // keeps it round, in the same way the default radius of 30 does at 60.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            try
            {
                // The handlers are re-attached in OnAppearing, so detaching them here stops loader
                // toggling while the page is hidden.
                webview.Navigating -= chatRoom_Navigating;
                webview.Navigated -= chatRoom_Navigated;
            }
            catch (Exception)
            {
            }
            // The running timer sees this on its next tick and stops. OnAppearing starts a new one
            // when the page returns.
            liveclass = false;
            StopVideo();
        }
        /// <summary>
        /// Stops and then disposes the shared media player. It is async void, so callers carry on
        /// without waiting for the stop to finish.
        /// </summary>
        async private void StopVideo()
        {
            await CrossMediaManager.Current.MediaPlayer.Stop();
            CrossMediaManager.Current.MediaPlayer.Dispose();
        }
        /// <summary>
        /// Shows or hides the overlay and spinner over the chat column together; the chat web
        /// view's Navigating and Navigated events drive it.
        /// </summary>
        private void IsLiveClassLoader(bool val)
        {
            LoaderBackground.IsVisible = val;
            Loader.IsVisible = val;
        }
        /// <summary>
        /// Same pairing as IsLiveClassLoader, for the left-column overlay and spinner.
        /// </summary>
        private void IsLiveClassLoader1(bool val)
        {
            LoaderBackground1.IsVisible = val;
            Loader1.IsVisible = val;
        }
        private void chatRoom_Navigating(object sender, WebNavigatingEventArgs e)
        {
            IsLiveClassLoader(true);
        }
        private void chatRoom_Navigated(object sender, WebNavigatedEventArgs e)
        {
            IsLiveClassLoader(false);
        }
        private void chatRoom_Navigating1(object sender, WebNavigatingEventArgs e)
        {
            IsLiveClassLoader1(true);
        }
        private void chatRoom_Navigated1(object sender, WebNavigatedEventArgs e)
        {
            IsLiveClassLoader1(false);
        }
        /// <summary>
        /// Fetches the lesson files for this section, student, subject and period and rebinds the
        /// grid. Every failure path ends in an awaited alert, so the returned task finishes only
        /// after the user dismisses it.
        /// </summary>
        private async Task loadLessonList()
        {
            // Connectivity is checked twice: first the general network (the device's connected
            // flag, or else NetworkHost on port 443 within 5000 ms), then the service host on its
            // own port. Each alert names which check failed.
            bool internet = CrossConnectivity.Current.IsConnected;
            if (!internet)
            {
                internet = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (internet)
            {
                internet = CrossConnectivity.Current.IsConnected;
                if (!internet)
                {
                    internet = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (internet)
                {
                    try
                    {
                        OnlineLessonModel onlineLesson = await Services.Services.OnlineLession(timeTableList.section_id, App.studentInfo.student_id, timeTableList.subject_id, timeTableList.p_id);
                        if (onlineLesson != null)
                        {
                            // Status is compared case-insensitively; any value other than
                            // "success" shows the server's Status and Message instead of touching
                            // the grid.
                            if (onlineLesson.Status.ToLower().Equals("success"))
                            {
                                // An empty path becomes "N/A", and file URLs built in DataGrid_GridTapped
                                // use this stored value.
                                if (String.IsNullOrEmpty(onlineLesson.path))
                                {
                                    onlineLesson.path = "N/A";
                                }
                                path = onlineLesson.path;
                                if (onlineLesson.online_lesson.Count() > 0)
                                {
                                    // The grid is made visible only while the files column holds
                                    // at most four children; Cross_Clicked removes the extra child
                                    // at index 2 and shows the grid again.
                                    if (stackForfile.Children.Count <= 4)
                                    {
                                        dataGrid.IsVisible = true;
                                    }
                                    nolist.IsVisible = false;
                                    onlineLessonLists.Clear();
                                    // Columns are cleared and AddColumns re-adds them on each
                                    // reload, so repeated loads every few seconds never duplicate
                                    // columns.
                                    dataGrid.Columns.Clear();
                                    foreach (var values in onlineLesson.online_lesson)
                                    {
                                        // Empty fields get placeholders so the grid and popup
                                        // always have text, and fileimage is fixed to "Open" as
                                        // the label of the Files column.
                                        if (String.IsNullOrEmpty(values.work))
                                        {
                                            values.work = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(values.file))
                                        {
                                            values.file = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(values.file_name))
                                        {
                                            values.file_name = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(values.time))
                                        {
                                            values.time = "00:00:00";
                                        }
                                        onlineLessonLists.Add(
                                        new OnlineLessonList
                                        { work = values.work, file = values.file, file_name = values.file_name, time = values.time, fileimage = "Open" }
                                        );
                                    }
                                    dataGrid.ItemsSource = onlineLessonLists;
                                    AddColumns();
                                    // Detaching before attaching leaves a single tap handler even
                                    // though this block runs on every reload.
                                    dataGrid.GridTapped -= DataGrid_GridTapped;
                                    dataGrid.GridTapped += DataGrid_GridTapped;
                                }
                                else
                                {
                                    // An empty lesson array swaps the grid for the "No Lesson File
                                    // Available" label.
                                    dataGrid.IsVisible = false;
                                    nolist.IsVisible = true;
                                }
                            }
                            else
                            {
                                await DisplayAlert(onlineLesson.Status, onlineLesson.Message, "OK!");
                            }
                        }
                        else
                        {
                            await DisplayAlert("Load Lesson Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception e)
                    {
                        await DisplayAlert("Load Lesson Exception", e.Message + "\nPlease Contacr Administration.", "OK!");
                    }
                }
                else
                {
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }
        /// <summary>
        /// Asks the server to start the class for this student and period. Success changes nothing
        /// on screen; any failure (no network, unreachable host, null response, non-success status,
        /// exception) shows an alert and then pops the page.
        /// </summary>
        private async void StartClass()
        {

            bool internet = CrossConnectivity.Current.IsConnected;
            if (!internet)
            {
                internet = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (internet)
            {
                internet = CrossConnectivity.Current.IsConnected;
                if (!internet)
                {
                    internet = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (internet)
                {
                    try
                    {
                        Response onlineLessonM = await Services.Services.StartClass(App.studentInfo.student_id, timeTableList.p_id);
                        if (onlineLessonM != null)
                        {
                            if (onlineLessonM.Status.ToLower().Equals("success"))
                            {

                            }
                            else
                            {
                                await DisplayAlert(onlineLessonM.Status, onlineLessonM.Message, "OK!");
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await DisplayAlert("Load Lesson Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                            await Navigation.PopAsync();
                        }
                    }
                    catch (Exception e)
                    {
                        await DisplayAlert("Load Lesson Exception", e.Message + "\nPlease Contacr Administration.", "OK!");
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                    await Navigation.PopAsync();
                }
            }
            else
            {
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
                await Navigation.PopAsync();
            }
        }
        /// <summary>
        /// Opens a popup with the tapped lesson's upload time, description and an attachment
        /// button. It also stores the lesson's full file URL in filePath.
        /// </summary>
        private void DataGrid_GridTapped(object sender, GridTappedEventArgs e)
        {
            try
            {
                // Row 0 is the header, so data rows start at 1 and map to list index RowIndex
                // minus 1. Tapping row 1 shows item 0 under the title "Lesson 1 Details".
                if (e.RowColumnIndex.RowIndex != 0)
                {
                    if (onlineLessonLists != null && onlineLessonLists.Count() > 0)
                    {
                        try
                        {
                            OnlineLessonList onlineLesson = onlineLessonLists[e.RowColumnIndex.RowIndex - 1];
                            if (popupLayout != null)
                            {
                                // Only one popup exists at a time: the previous one is dismissed
                                // before the field is replaced.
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
                            popupLayout.PopupView.AutoSizeMode = AutoSizeMode.Height;
                            popupLayout.PopupView.HeaderTitle = "Lesson " + e.RowColumnIndex.RowIndex.ToString() + " Details";
                            popupLayout.PopupView.ShowFooter = false;

                            StackLayout popupContent = new StackLayout();
                            popupContent.Orientation = StackOrientation.Vertical;

                            Label label1 = new Label();
                            label1.TextType = TextType.Html;
                            label1.Text = "<b>Upload Time:</b> " + onlineLesson.time;
                            label1.TextColor = Color.Black;
                            label1.HorizontalTextAlignment = TextAlignment.Start;

                            Label label11 = new Label();
                            label11.FontAttributes = FontAttributes.Bold;
                            label11.Text = "Description:";
                            label11.TextColor = Palette.MainTheme;
                            label11.HorizontalTextAlignment = TextAlignment.Start;

                            Label label2 = new Label();
                            label2.Text = onlineLesson.work;
                            label2.TextColor = Color.Black;
                            label2.HorizontalTextAlignment = TextAlignment.Start;

                            ImageButton imageButton = new ImageButton();
                            imageButton.BackgroundColor = Color.Transparent;
                            imageButton.HeightRequest = 30;
                            imageButton.WidthRequest = 30;
                            imageButton.HorizontalOptions = LayoutOptions.End;
                            imageButton.VerticalOptions = LayoutOptions.End;
                            // Example: with App.systemURL ending in a slash, path "uploads/" and
                            // file "a.pdf", the URL is the system URL followed by "uploads/a.pdf",
                            // since the parts are joined with no separator added.
                            filePath = App.systemURL + path + onlineLessonLists[e.RowColumnIndex.RowIndex - 1].file;
                            imageButton.Clicked += async (s, ex) =>
                            {
                                if (popupLayout != null)
                                {
                                    popupLayout.Dismiss();
                                }
                                // App.fileurl is set before navigating, so the attachment page and
                                // other code can read the same URL.
                                App.fileurl = filePath;
                                await Navigation.PushAsync(new AttachmentPage(filePath,""));
                            };
                            imageButton.Source = Helpers.Helpers.GetImageFromResource("Assets/attach.png");

                            popupContent.Children.Add(label1);
                            popupContent.Children.Add(label11);
                            popupContent.Children.Add(label2);
                            popupContent.Children.Add(imageButton);
                            // The template returns a ScrollView around the single popupContent
                            // built above, with padding 10 and a light cyan background.
                            var popuptemplate = new DataTemplate(() =>
                            {
                                ScrollView View = new ScrollView() { Padding = 10 };
                                View.Content = popupContent;
                                View.BackgroundColor = Color.LightCyan;
                                return View;
                            });

                            popupLayout.PopupView.ContentTemplate = popuptemplate;
                            popupLayout.Show(false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Downloads the file at filePath (set by the last grid tap) through the platform
        /// IDownloader, showing a loading dialog until Downloader_OnFileDownloaded reports the
        /// result.
        /// </summary>
        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                IDownloader downloader = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Lesson File... ", MaskType.Black);

                // The downloader comes from DependencyService, so the handler is detached before
                // it is attached to avoid duplicate alerts.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

                downloader.DownloadFile(filePath, "Download");
            }
            catch (Exception downloadException)
            {
                // If starting the download throws, the dialog is hidden here because no completion
                // event will arrive.
                UserDialogs.Instance.HideLoading();
                DisplayAlert("Error", "Error while saving the file", "Close");
            }
        }
        /// <summary>
        /// Removes the child at index 2 of the files column when it has more than four children,
        /// then shows the lesson grid again.
        /// </summary>
        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (stackForfile.Children.Count > 4)
                {
                    stackForfile.Children.RemoveAt(2);
                }
                dataGrid.IsVisible = true;
            }
            catch (Exception crossException)
            {
            }
        }

        /// <summary>
        /// Completion of a download started by Download_Clicked: it hides the loading dialog, then
        /// reports success or failure from e.FileSaved.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            if (e.FileSaved)
            {
                await DisplayAlert("Downloaded", "File Saved Successfully", "Close");
            }
            else
            {
                await DisplayAlert("Error", "Error while saving the file", "Close");
            }
        }

        /// <summary>
        /// Sets the header row (index 0) to 35 units and marks every row as handled; data rows keep
        /// the height already in the event arguments.
        /// </summary>
        private void DataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions rowSizingOptions = new GridRowSizingOptions();
                rowSizingOptions.ExcludeColumns.Add("Description");
                rowSizingOptions.ExcludeColumns.Add("Time");
                rowSizingOptions.ExcludeColumns.Add("Files");


                if (e.RowIndex == 0)
                {
                    e.Height = 35.0;
                }
                e.Handled = true;
            }
            catch (Exception queryrowHeightException)
            {
            }
        }
        /// <summary>
        /// The grid sizes columns by star, then Time and Files (indexes 1 and 2) switch to auto
        /// width, so Description takes the remaining space. The indexes assume that Columns was
        /// empty before these three were added.
        /// </summary>
        private void AddColumns()
        {
            dataGrid.ColumnSizer = ColumnSizer.Star;
            GridTextColumn descCol = new GridTextColumn() { MappingName = "work", HeaderText = "Description" };
            dataGrid.Columns.Add(descCol);

            GridTextColumn timeCol = new GridTextColumn() { MappingName = "time", HeaderText = "Time" };
            dataGrid.Columns.Add(timeCol);

            GridTextColumn fileCol = new GridTextColumn() { MappingName = "fileimage", HeaderText = "Files" };
            dataGrid.Columns.Add(fileCol);

            dataGrid.Columns[1].ColumnSizer = ColumnSizer.Auto;
            dataGrid.Columns[2].ColumnSizer = ColumnSizer.Auto;
        }
        /// <summary>
        /// Body cells of the Files column get white text on the alternate theme colour, so each
        /// "Open" cell looks like a button; the header row (index 0) is left as it is.
        /// </summary>
        private void dataGrid_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            try
            {
                if ((e.RowIndex > 0) && (e.Column.MappingName == "fileimage"))
                {
                    e.Style.ForegroundColor = Color.White;
                    e.Style.BackgroundColor = Palette.AltTheme;
                }
            }
            catch (Exception propertychangedExp)
            {
            }
            e.Handled = true;
        }
        /// <summary>
        /// Handler attached to the grid's QueryRowHeight in InitializeComponent: the header row is
        /// 35 units tall and data rows keep their default height.
        /// </summary>
        private void dataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions rowSizingOptions = new GridRowSizingOptions();


                if (e.RowIndex == 0)
                {
                    e.Height = 35.0;
                }
                e.Handled = true;
            }
            catch (Exception queryrowHeightException)
            {
            }
        }


        /// <summary>
        /// Attached to the root grid in InitializeComponent, so a tap anywhere on the page hides
        /// the on-screen keyboard through the platform helper.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            }
            catch (Exception logOutTapException)
            {
            }
        }
        /// <summary>
        /// Performs the same per-second countdown and periodic reload as the timer callback in
        /// OnAppearing, but without the timerRound check.
        /// </summary>
        private bool CountdownTick()
        {
            try
            {
                if(liveclass)
                {
                    try
                    {
                        DateTime now = DateTime.Now;
                        now = now.AddSeconds(App.GlobalDuration);
                        double timeSec = Helpers.Helpers.TimeConvertToSec(now.ToString("HH:mm:ss"));
                        double dt = Helpers.Helpers.TimeConvertToSec(timeTableList.end_time + ":00") - timeSec;
                        if (dt > 0)
                        {
                            rt.Text = Helpers.Helpers.SecondsToTimeConvert(dt);
                            if (dt < 90)
                            {
                                rt.TextColor = Color.DarkRed;
                            }
                            else
                            {
                                rt.TextColor = Palette.AltTheme;
                            }
                        }
                        else
                        {
                            rt.Text = "Time Over";
                            liveclass = false;
                            DisplayAlert("Alert!", "Class Time is Over", "OK!");
                            webview.IsEnabled = false;
                            dataGrid.IsEnabled = false;
                            LoaderBackground.IsVisible = true;
                        }
                    }
                    catch(Exception)
                    {

                    }
                    sec++;
                    if (sec >= 6 && lessonLoad.IsCompleted)
                    {
                        sec = 0;
                        lessonLoad = loadLessonList();
                    }
                    return liveclass;
                }
            }
            catch(Exception)
            {
            }
            return liveclass;
        }
        /// <summary>
        /// Opens the class video full-screen, stopping the inline player first, just like the tap
        /// label under the player.
        /// </summary>
        private async void Btn_Click(object s, EventArgs e)
        {
            StopVideo();
            await Navigation.PushAsync(new Attachment.AttachmentPage(videopath + timeTableList.videoLink, ""));
        }
        /// <summary>
        /// Opens the last tapped lesson file, doing the same as the popup's attachment button.
        /// </summary>
        private async void Toogle_Click(object s, EventArgs e)
        {
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            App.fileurl = filePath;
            await Navigation.PushAsync(new Attachment.AttachmentPage(filePath, ""));
        }

        /// <summary>
        /// Reads an application-wide resource and casts it, so the cast throws if the stored value
        /// is of another type.
        /// </summary>
        private static T AppResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Picks a size by device idiom, for example IdiomSize(14, 16) gives 14 on a phone and 16
        /// on any other idiom.
        /// </summary>
        private static double IdiomSize(double phone, double other)
        {
            return Device.Idiom == TargetIdiom.Phone ? phone : other;
        }

        /// <summary>
        /// Builds the page in code. The root grid has three columns: the left one at 2 star, a
        /// 1-unit separator and the right one at 1 star. The left column holds the time card and a
        /// grid with the video in row 0 and the lesson files in row 1. The right column holds the
        /// profile, the class card and the chat title. Overlay pairs sit on columns 2 and 0. The
        /// "dark" style is registered before the lesson grid reads it.
        /// </summary>
        private void InitializeComponent()
        {
            var pageBackground = Color.FromRgb(240, 240, 241);

            PageName = this;
            Resources = new ResourceDictionary();
            Resources.Add("dark", new sollaRia.View.CustomGridStyle());
            BackgroundColor = pageBackground;
            Title = "Class Room";

            grid = new Grid
            {
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += TapGestureRecognizer_Tapped;
            grid.GestureRecognizers.Add(tapGesture);
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Left column: class times, lesson files and class video
            stackForfile = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(stackForfile, 0);

            var timeCard = new CardView
            {
                CardViewHorizontalOptions = LayoutOptions.Fill,
                CardViewInnerFrameOutlineColor = Color.LightGray,
                CardViewInnerFrameOutlineColorThickness = new Thickness(5),
                CardViewHasShadow = true
            };
            var timeStack = new StackLayout
            {
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };

            var startStack = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.LightGray
            };
            startStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "Start Time",
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Black,
                FontSize = IdiomSize(10, 12)
            });
            st = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.ForestGreen,
                FontSize = IdiomSize(14, 16)
            };
            startStack.Children.Add(st);
            timeStack.Children.Add(startStack);

            var remainingStack = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };
            remainingStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "Remaining Class Time",
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Black,
                FontSize = IdiomSize(10, 12)
            });
            rt = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Text = "00:00:00",
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.DarkBlue,
                FontSize = IdiomSize(16, 18)
            };
            remainingStack.Children.Add(rt);
            timeStack.Children.Add(remainingStack);

            var endStack = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };
            endStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "End Time",
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Black,
                FontSize = IdiomSize(10, 12)
            });
            et = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Red,
                FontSize = IdiomSize(14, 16)
            };
            endStack.Children.Add(et);
            timeStack.Children.Add(endStack);

            timeCard.CardViewContent = timeStack;
            stackForfile.Children.Add(timeCard);

            var contentGrid = new Grid { BackgroundColor = Color.Transparent };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Lesson files
            var filesStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(filesStack, 1);

            classtitle = new ResizeableFontLabel
            {
                LineNumber = 1,
                Style = AppResource<Style>("lblLargeNavyBold"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5),
                TextColor = Color.White,
                BackgroundColor = AppResource<Color>("AlternateTheme"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = IdiomSize(14, 16)
            };
            filesStack.Children.Add(classtitle);

            var filesScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            var filesContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Spacing = 0
            };

            dataGrid = new SfDataGrid
            {
                AllowPullToRefresh = true,
                CanMaintainScrollPosition = true,
                VerticalOverScrollMode = Syncfusion.SfDataGrid.XForms.VerticalOverScrollMode.None,
                AutoGenerateColumnsForCustomType = false,
                AllowEditing = false,
                ColumnSizer = Syncfusion.SfDataGrid.XForms.ColumnSizer.Star,
                NavigationMode = Syncfusion.SfDataGrid.XForms.NavigationMode.Row,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AlternationCount = 2,
                AutoGenerateColumns = false,
                SelectionMode = Syncfusion.SfDataGrid.XForms.SelectionMode.SingleDeselect,
                AllowResizingColumn = false,
                AllowSorting = true
            };
            dataGrid.QueryRowHeight += dataGrid_QueryRowHeight;
            dataGrid.QueryCellStyle += dataGrid_QueryCellStyle;
            RelativeLayout.SetWidthConstraint(dataGrid, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(dataGrid, Constraint.RelativeToParent(parent => parent.Height));
            dataGrid.GridStyle = (DataGridStyle)Resources["dark"];
            filesContent.Children.Add(dataGrid);

            nolist = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "No Lesson File Available",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                FontSize = IdiomSize(11, 13)
            };
            filesContent.Children.Add(nolist);

            filesScroll.Content = filesContent;
            filesStack.Children.Add(filesScroll);
            contentGrid.Children.Add(filesStack);

            // Class video
            var videoSection = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                Spacing = 0
            };
            Grid.SetRow(videoSection, 0);

            videoSection.Children.Add(new ResizeableFontLabel
            {
                LineNumber = 1,
                Style = AppResource<Style>("lblLargeNavyBold"),
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Class Video",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5),
                TextColor = Color.White,
                BackgroundColor = AppResource<Color>("AlternateTheme"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = IdiomSize(14, 16)
            });

            videostack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };
            videoSection.Children.Add(videostack);

            novideo = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "No Lesson Video Available",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = IdiomSize(11, 13)
            };
            videoSection.Children.Add(novideo);

            contentGrid.Children.Add(videoSection);
            stackForfile.Children.Add(contentGrid);
            grid.Children.Add(stackForfile);

            // Separator
            var separator = new BoxView
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = 1
            };
            Grid.SetColumn(separator, 1);
            grid.Children.Add(separator);

            // Right column: profile, subject and teacher, chat
            chatstack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 1,
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(chatstack, 2);

            var profileStack = new StackLayout
            {
                BackgroundColor = AppResource<Color>("MainTheme"),
                Margin = new Thickness(0, 1, 0, 0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };
            var profileRow = new StackLayout
            {
                Padding = new Thickness(1),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            UserImage = new SfAvatarView
            {
                ContentType = ContentType.AvatarCharacter,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                InitialsColor = AppResource<Color>("AlternateTheme"),
                ShadowColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(3),
                CornerRadius = new Thickness(30),
                HeightRequest = IdiomSize(50, 60),
                WidthRequest = IdiomSize(50, 60)
            };
            profileRow.Children.Add(UserImage);

            var profileText = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            UserName = new ResizeableFontLabel
            {
                Margin = new Thickness(2),
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = AppResource<Style>("lblMediumNavy"),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = IdiomSize(14, 16)
            };
            profileText.Children.Add(UserName);
            SchoolName = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                LineNumber = 1,
                Style = AppResource<Style>("lblMediumNavy"),
                VerticalOptions = LayoutOptions.Start,
                FontSize = IdiomSize(10, 12)
            };
            profileText.Children.Add(SchoolName);
            UserGrade = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = AppResource<Style>("lblSmallNavy"),
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = IdiomSize(10, 12)
            };
            profileText.Children.Add(UserGrade);

            profileRow.Children.Add(profileText);
            profileStack.Children.Add(profileRow);
            chatstack.Children.Add(profileStack);

            var classCard = new CardView
            {
                CardViewHorizontalOptions = LayoutOptions.Fill,
                CardViewInnerFrameOutlineColor = Color.LightGray,
                CardViewInnerFrameOutlineColorThickness = new Thickness(5),
                CardViewHasShadow = true
            };
            var classInfo = new StackLayout
            {
                Spacing = 1,
                Padding = new Thickness(5),
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };

            var subjectStack = new StackLayout
            {
                Spacing = 1,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };
            subjectStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Text = "Subject: ",
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Black,
                FontSize = IdiomSize(12, 14)
            });
            subject = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Text = "",
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = AppResource<Color>("MainTheme"),
                FontSize = IdiomSize(16, 20)
            };
            subjectStack.Children.Add(subject);
            classInfo.Children.Add(subjectStack);

            var teacherStack = new StackLayout
            {
                Spacing = 1,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.LightGray
            };
            teacherStack.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Text = "Teacher: ",
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = Color.Black,
                FontSize = IdiomSize(12, 14)
            });
            teacher = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Text = "",
                VerticalOptions = LayoutOptions.End,
                Style = AppResource<Style>("SelectSchoolLable"),
                TextColor = AppResource<Color>("MainTheme"),
                FontSize = IdiomSize(16, 20)
            };
            teacherStack.Children.Add(teacher);
            classInfo.Children.Add(teacherStack);

            classCard.CardViewContent = classInfo;
            chatstack.Children.Add(classCard);

            chatstack.Children.Add(new ResizeableFontLabel
            {
                LineNumber = 1,
                Style = AppResource<Style>("lblLargeNavyBold"),
                VerticalTextAlignment = TextAlignment.Center,
                Text = "Chat Box",
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(5),
                TextColor = Color.White,
                BackgroundColor = AppResource<Color>("AlternateTheme"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = IdiomSize(14, 16)
            });
            grid.Children.Add(chatstack);

            // Loading overlays
            LoaderBackground = new BoxView
            {
                IsVisible = false,
                BackgroundColor = Color.Black,
                Opacity = 0.6,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(LoaderBackground, 2);
            grid.Children.Add(LoaderBackground);

            Loader = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = true,
                Visual = VisualMarker.Default,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(Loader, 2);
            grid.Children.Add(Loader);

            LoaderBackground1 = new BoxView
            {
                IsVisible = false,
                BackgroundColor = Color.Black,
                Opacity = 0.6,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(LoaderBackground1, 0);
            grid.Children.Add(LoaderBackground1);

            Loader1 = new ActivityIndicator
            {
                IsVisible = false,
                IsRunning = true,
                Visual = VisualMarker.Default,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(Loader1, 0);
            grid.Children.Add(Loader1);

            Content = grid;
        }
        /// <summary>
        /// Gives every column header the same background, bold font and white text; headers mapped
        /// to "VideoTitle", "LessonName" or "Description" are aligned to the start, and all others
        /// are centred.
        /// </summary>
        private void dataGrid_QueryColumnHeaderStyle(object sender, Syncfusion.SfDataGrid.XForms.QueryColumnHeaderStyleEventArgs e)
        {
            if (e.Column.MappingName.Equals("VideoTitle") || e.Column.MappingName.Equals("LessonName"))
            {
                e.BackgroundColor = Color.FromHex("#2D6186");
                e.TextAlignment = Xamarin.Forms.TextAlignment.Start;
                e.FontAttribute = FontAttributes.Bold;
                e.TextColor = Color.White;
            }
            else if (e.Column.MappingName.Equals("Description"))
            {
                e.BackgroundColor = Color.FromHex("#2D6186");
                e.TextAlignment = Xamarin.Forms.TextAlignment.Start;
                e.FontAttribute = FontAttributes.Bold;
                e.TextColor = Color.White;
            }
            else
            {
                e.BackgroundColor = Color.FromHex("#2D6186");
                e.TextAlignment = Xamarin.Forms.TextAlignment.Center;
                e.FontAttribute = FontAttributes.Bold;
                e.TextColor = Color.White;
            }
        }
    }
}
