/*
 * Shows a student's weekly timetable as a grid built in code, with a header row of periods, a
 * first column of weekdays and a subject-and-teacher cell for each timetable entry, above a strip
 * with the student's name, grade, school and photo or initials. On each appearance LoadDaysPeriods
 * fetches the period list, rebuilds the header row and the day column, and picks which weekdays to
 * show, and then starts LoadTimeTable. LoadTimeTable fetches the entries and places each one in
 * the column of its period number and the row of its day. Both loaders share the Days list and the
 * grid, so the rows must exist before the entries are placed. A button captures the screen and
 * saves it as an image.
 */
using sollaRia.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using sollaRia.Common;
using sollaRia.Models;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.XForms.AvatarView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TimeTable : ContentPage
	{
        /// <summary>
        /// Weekdays shown as grid rows, in AllDays order; the day at index n sits in row n + 1, and
        /// LoadTimeTable maps an entry's day to its row through this list.
        /// </summary>
        List<string> Days = new List<string>();
        /// <summary>
        /// The seven weekday names starting from Sunday, used as the candidate rows; it is assigned
        /// in the constructor after the header cell is added.
        /// </summary>
        List<string> AllDays = new List<string>();
        public TimeTable()
		{
			// InitializeComponent must run first, because LoadUserData and the header cell use the
			// named XAML elements UserName, UserImage and grid.
			InitializeComponent();
            LoadUserData();
            // The top-left cell (column 0, row 0) is the only grid child that survives a reload,
            // since LoadDaysPeriods removes every child after index 0.
            grid.Children.Add(SetLabel("Days", Palette.MainTheme, Color.White), 0, 0);
            AllDays = new List<string> { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
        }
        private async void SavetoGallery_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Clearing the button text before the capture means the saved screenshot shows the
                // button without its label.
                savetogallery.Text = "";
                // A failure in the capture or the save restores the text and says so.
                byte[] imgbytes = await Plugin.Screenshot.CrossScreenshot.Current.CaptureAsync();
                // The captured bytes are handed to the platform IPicture service under the name
                // "TimeTable"; its own exceptions land in the catch below.
                DependencyService.Get<Renderer.IPicture>().SavePictureToDisk("TimeTable", imgbytes);
                await Application.Current.MainPage.DisplayAlert("Save Image", "Image saved in gallery", "ok");
                savetogallery.Text = "Save to Gallery";
            }
            catch (Exception)
            {
                savetogallery.Text = "Save to Gallery";
                await Application.Current.MainPage.DisplayAlert("Save Image", "Image not saved", "ok");
            }
        }
        #region User data
        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace, so a three-word name gives three
            // parts; runs of spaces add empty parts and raise the count.
            string[] strings = App.studentInfo.name.Split();

            // With more than two parts only the first two are shown; for a three-word name the
            // line reads "First Second - " plus school_id, and two words or fewer show the whole
            // name.
            if (strings.Count() > 2)
            {
                UserName.Text = strings[0] + " " + strings[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }
            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;

           

            // A photo value of "avatar.jpg" selects the initials avatar below; any other value is
            // loaded as a remote image.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = ContentType.Image;

                // For the "renlelio" system type, the photo URL includes App.SelectedUnitID as an
                // extra path segment.
                if (App.systemType.Equals("renlelio"))
                {
                    // CacheValidity of one day lets the downloaded photo be reused from cache for
                    // 24 hours before it is fetched again.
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
                // SingleCharacter initials take one letter from AvatarName, which is set to the
                // full student name.
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }

            if (Device.Idiom == TargetIdiom.Phone)
            {
                // On phones the avatar corners are rounded by 25 on every side.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        #endregion
        #region Set Label
        /// <summary>
        /// Builds a filled, centred grid cell used for the period headers, the day column and the
        /// blank placeholders; its font is Small, or Micro on phones.
        /// </summary>
        Label SetLabel(string text, Color color, Color textColor)
        {
            Label LabelObj = new Label();
            LabelObj.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
            LabelObj.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
            LabelObj.Text = text;
            LabelObj.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            if (Device.Idiom == TargetIdiom.Phone)
            {
                LabelObj.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            }
            LabelObj.HorizontalTextAlignment = TextAlignment.Center;
            LabelObj.VerticalTextAlignment = TextAlignment.Center;
            LabelObj.TextColor = textColor;
            LabelObj.BackgroundColor = color;
            LabelObj.Padding = 3;
            return LabelObj;
        }
        #endregion

        /// <summary>
        /// Returning true marks the hardware back press as handled, so this page is not popped by
        /// the back button.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        #region Set Label
        /// <summary>
        /// Builds the bold upper line of a period cell; Expands is false vertically so the subject
        /// keeps its natural height and the teacher line below takes the rest.
        /// </summary>
        Label SetSubject(string text, Color color, Color textColor)
        {
            Label LabelObj = new Label();
            LabelObj.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
            LabelObj.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = false };
            LabelObj.Text = text;
            // Micro size elsewhere, a fixed 8 on phones, which is smaller than the header labels
            // from SetLabel.
            LabelObj.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            if (Device.Idiom == TargetIdiom.Phone)
            {
                LabelObj.FontSize = 8;
            }
            LabelObj.FontAttributes = FontAttributes.Bold;
            LabelObj.HorizontalTextAlignment = TextAlignment.Start;
            LabelObj.VerticalTextAlignment = TextAlignment.Start;
            LabelObj.TextColor = textColor;
            LabelObj.BackgroundColor = color;
            LabelObj.Padding = 3;
            return LabelObj;
        }
        #endregion
        #region Set Label
        /// <summary>
        /// Builds the italic lower line of a period cell, aligned to the bottom and cut off with an
        /// ellipsis when the teacher name is too long for the cell.
        /// </summary>
        Label SetTeacher(string text, Color color, Color textColor)
        {
            Label LabelObj = new Label();
            LabelObj.HorizontalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
            LabelObj.VerticalOptions = new LayoutOptions { Alignment = LayoutAlignment.Fill, Expands = true };
            LabelObj.Text = text;
            LabelObj.FontSize = 8;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                LabelObj.FontSize = 6;
            }
            LabelObj.LineBreakMode = LineBreakMode.TailTruncation;
            LabelObj.FontAttributes = FontAttributes.Italic;
            LabelObj.HorizontalTextAlignment = TextAlignment.Start;
            LabelObj.VerticalTextAlignment = TextAlignment.End;
            LabelObj.TextColor = textColor;
            LabelObj.BackgroundColor = color;
            LabelObj.Padding = 3;
            return LabelObj;
        }
        #endregion
        #region SetPeroid
        /// <summary>
        /// Stacks the subject over the teacher with no spacing, padding or margin, both labels
        /// sharing the given background so the cell reads as one block.
        /// </summary>
        StackLayout SetPeriod(string subject, string teacher, Color color)
        {

            StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical };
            stack.BackgroundColor = Color.Transparent;
            stack.Padding = 0;
            stack.Margin = 0;
            stack.Spacing = 0;
            stack.HorizontalOptions = new LayoutOptions() { Alignment = LayoutAlignment.Fill, Expands = false };
            stack.VerticalOptions = new LayoutOptions() { Alignment = LayoutAlignment.Fill, Expands = false };
            // The subject is drawn in the theme colour and the teacher in black, on the same
            // background.
            stack.Children.Add(SetSubject(subject, color, Palette.MainTheme));
            stack.Children.Add(SetTeacher(teacher, color, Color.Black));
            return stack;
        }
        #endregion
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadTimeTable reads Days, which LoadDaysPeriods fills, so LoadDaysPeriods starts it
            // once its own call is done.
            LoadDaysPeriods();
        }
        #region LoadDaysPeriods
        async void LoadDaysPeriods()
        {
            // When the device reports no connection, a reachability probe to NetworkHost on port
            // 443 with a 5000 ms timeout decides instead.
            bool connectionProfiles1 = CrossConnectivity.Current.IsConnected;
            if (!connectionProfiles1)
            {
                connectionProfiles1 = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (connectionProfiles1)
            {
                // A second check of the same kind, against RemoteHost and RemotePort; when
                // IsConnected is true both probes are skipped.
                bool connectionProfiles = CrossConnectivity.Current.IsConnected;
                if (!connectionProfiles)
                {
                    connectionProfiles = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (connectionProfiles)
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Period ... ", MaskType.Black);
                        // The service result has three outcomes handled below: null, a status
                        // other than "success", and success with a list of periods.
                        DaysPeriods_Model data = await Services.Services.DaysPeriodsService(App.studentInfo.student_id);
                        if (data != null)
                        {
                            if (data.Status.Equals("success"))
                            {
                                // With an empty period list the grid and Days keep whatever an
                                // earlier load drew, and only the loading dialog is hidden.
                                if (data.timeLists.Count > 0)
                                {
                                    // A reload on a later appearance starts again from the
                                    // top-left header cell alone.
                                    Days.Clear();
                                    while (grid.Children.Count > 1)
                                        grid.Children.RemoveAt(1);

                                    for (int i = 0; i < data.timeLists.Count; i++)
                                    {
                                        // Convert.ToDateTime throws on a time it cannot parse,
                                        // which ends up in the catch below with its message shown.
                                        DateTime dateTime = Convert.ToDateTime(data.timeLists[i].start_time);
                                        string start_time = dateTime.ToString("HH:mm");
                                        dateTime = Convert.ToDateTime(data.timeLists[i].end_time);
                                        string end_time = dateTime.ToString("HH:mm");
                                        // For example period_no 1 from 08:00 to 08:45 gives
                                        // "Period 1 (08:00-08:45)"; "HH:mm" is the 24-hour clock.
                                        var periodtime = "Period " + data.timeLists[i].period_no + " (" + start_time + "-" + end_time + ")";
                                        // Header labels go in row 0 at column i + 1 in list order,
                                        // so column 0 stays free for the day names.
                                        grid.Children.Add(SetLabel(periodtime, Palette.MainTheme, Color.White), i + 1, 0);
                                    }

                                    // Counts the day rows as they are added, so the first day
                                    // lands in row 1 under the header.
                                    int keys = 0;

                                    // A weekday is added to Days only when it matches no entry in
                                    // week_list, comparing without regard to case. If week_list is
                                    // empty, every day is added.
                                    for (int j = 0; j < AllDays.Count; j++)
                                    {
                                        bool b = true;
                                        for (int k = 0; k < data.week_list.Count; k++)
                                        {
                                            if (data.week_list[k].day.ToLower().Equals(AllDays[j].ToLower()))
                                            {
                                                b = false;
                                                break;
                                            }
                                            else
                                                b = true;

                                        }
                                        if (b)
                                            Days.Add(AllDays[j]);
                                    }


                                    for (int i = 0; i < Days.Count; i++)
                                    {
                                        grid.Children.Add(SetLabel(Days[i], Color.LightCyan, Color.Black), 0, keys + 1);
                                        keys++;
                                    }



                                    // Each period column gets a blank white cell in every day row,
                                    // added before LoadTimeTable runs so that its period cells are
                                    // added to the same grid cells after them.
                                    for (int i = 0; i < data.timeLists.Count; i++)
                                    {
                                        for (int j = 0; j < Days.Count; j++)
                                        {
                                            grid.Children.Add(SetLabel("", Color.White, Color.White), i + 1, j + 1);
                                        }
                                    }
                                }
                                UserDialogs.Instance.HideLoading();

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(data.Status, data.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Days Periods Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");

                        }
                        // The success path starts LoadTimeTable here and returns; the catch and
                        // the offline branches fall through to the cached-data check and start it
                        // at the end, so each of these paths starts it once.
                        LoadTimeTable();
                        return;
                    }
                    catch (Exception exception)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Days Periods Exception", exception.Message + "\nPlease Contacr Administration.", "OK!");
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

            // After a failed or skipped request, a stored "DaysPeriods" JSON is read back; it only
            // hides the dialog on a "success" status or shows the stored status and message
            // otherwise, and the grid is not built from it.
            if (PersistentStorage.Load("DaysPeriods") != null && !string.IsNullOrEmpty(PersistentStorage.Load("DaysPeriods")))
            {
                DaysPeriods_Model repo = JsonConvert.DeserializeObject<DaysPeriods_Model>(PersistentStorage.Load("DaysPeriods"));
                if (repo != null)
                {
                    if (repo.Status.Equals("success"))
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert(repo.Status, repo.Message, "OK!");
                    }
                }

            }
            LoadTimeTable();
        }
        #endregion
        #region Load TimeTable
        /// <summary>
        /// Fetches the timetable entries and adds a SetPeriod cell for each at column period_no and
        /// at the row of its day in Days, with the same connectivity checks and failure handling as
        /// LoadDaysPeriods.
        /// </summary>
        async void LoadTimeTable()
        {
            bool connectionProfiles1 = CrossConnectivity.Current.IsConnected;
            if (!connectionProfiles1)
            {
                connectionProfiles1 = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (connectionProfiles1)
            {
                bool connectionProfiles = CrossConnectivity.Current.IsConnected;
                if (!connectionProfiles)
                {
                    connectionProfiles = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (connectionProfiles)
                {
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading TimeTable ... ", MaskType.Black);
                        TimeTable_Model data = await Services.Services.TimeTableService(App.studentInfo.student_id);
                        if (data != null)
                        {
                            if (data.Status.Equals("success"))
                            {
                                if (data.timeLists.Count > 0)
                                {
                                    for (int i = 0; i < data.timeLists.Count; i++)
                                    {
                                        // Row index for this entry: the matching day's position in
                                        // Days plus one, compared without regard to case.
                                        int key = 0;
                                        foreach (var item in Days)
                                        {
                                            if (data.timeLists[i].day.ToLower().Equals(item.ToLower()))
                                            {
                                                key = Days.IndexOf(item) + 1;
                                            }
                                        }

                                        DateTime datetime = DateTime.Now;
                                        // App.GlobalDuration seconds are added to the current time
                                        // before it is compared, so the highlighted period is
                                        // judged at that shifted time.
                                        DateTime dateAdded = datetime.AddSeconds(App.GlobalDuration);

                                        // An entry counts as current when the shifted time falls
                                        // strictly between its start and end and its day name
                                        // matches the shifted day; for example at 09:10 on a
                                        // Monday, a Monday 09:00-09:45 entry qualifies and 09:00
                                        // exactly does not.
                                        if (TimeSpan.Compare(dateAdded.TimeOfDay, Convert.ToDateTime(data.timeLists[i].start_time).TimeOfDay) > 0 && TimeSpan.Compare(dateAdded.TimeOfDay, Convert.ToDateTime(data.timeLists[i].end_time).TimeOfDay) < 0 && data.timeLists[i].day.ToLower().Equals(dateAdded.DayOfWeek.ToString().ToLower()))
                                        {
                                            // The current period gets the #54B948 background and
                                            // skips the alternating colours below.
                                            grid.Children.Add(SetPeriod(data.timeLists[i].subject, data.timeLists[i].teacher, Color.FromHex("#54B948")), data.timeLists[i].period_no, key);
                                            continue;
                                        }

                                        // Rows alternate by index: even rows get Palette.GridGray
                                        // and odd rows white, so row 1, the first day, is white
                                        // and row 2 is gray.
                                        if (key % 2 == 0)
                                        {
                                            grid.Children.Add(SetPeriod(data.timeLists[i].subject, data.timeLists[i].teacher, Palette.GridGray), data.timeLists[i].period_no, key);
                                        }
                                        else
                                        {
                                            grid.Children.Add(SetPeriod(data.timeLists[i].subject, data.timeLists[i].teacher, Color.White), data.timeLists[i].period_no, key);
                                        }
                                    }
                                }
                                UserDialogs.Instance.HideLoading();

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(data.Status, data.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("TimeTable Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");

                        }
                        return;
                    }
                    catch (Exception exception)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("TimeTable Exception", exception.Message + "\nPlease Contacr Administration.", "OK!");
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

            // Like the cached "DaysPeriods" check, the stored "TimeTable" JSON only drives the
            // loading dialog and an alert; no period cells are added from it.
            if (PersistentStorage.Load("TimeTable") != null && !string.IsNullOrEmpty(PersistentStorage.Load("TimeTable")))
            {
                TimeTable_Model repo = JsonConvert.DeserializeObject<TimeTable_Model>(PersistentStorage.Load("TimeTable"));
                if (repo != null)
                {
                    if (repo.Status.Equals("success"))
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert(repo.Status, repo.Message, "OK!");
                    }
                }

            }

        }
        #endregion

    }
}
