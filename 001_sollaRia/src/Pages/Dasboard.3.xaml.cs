using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using sollaRia.Pages;
using sollaRia.Pages.Student;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using System.Threading.Tasks;
using Acr.UserDialogs;
using sollaRia.Model;
using sollaRia.CommonMethods;
using System.Net.Http.Headers;
using System.Net.Http;
using Newtonsoft.Json;
using sollaRia.View;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Dasboard : ContentPage
    {

        #region Parameters
        ToolbarItem intConc;
        Grid MainGrid;
        StackLayout stack;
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
        Syncfusion.SfDataGrid.XForms.SfDataGrid dataGrid;
        Label nolist1;
        BoxView LoaderBackground;
        ActivityIndicator Loader;
        string strURL;
        public string DashboardAPISource = "DashboardLive.php";
        HttpClient client;
        List<DashboardEvent> dashBoardEventDetails;
        public ObservableCollection<DashboardDetails> DashboardDetails = new ObservableCollection<DashboardDetails>();
        public List<CalenderDetails> CalenderDetails = new List<CalenderDetails>();
        public DashboardViewModel DashboardViewModel = new DashboardViewModel();
        public bool Refreshing = false;
        List<EventInformation> LstEventInfo = new List<EventInformation>();
        bool isScrolled = false;
        bool isFirstLoad = true;
        #endregion

        public Dasboard()
        {
            InitializeComponent();
        }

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
            dataGrid.SetValue(Layout.PaddingProperty, new Thickness(0));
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

        protected override void OnAppearing()
        {
            // The date-click reload runs only on the first appearance. Returning to the page does
            // not refresh it; RefreshCall does that.
            if (isFirstLoad)
            {
                calendar.OnCalendarDateClicked();
                isFirstLoad = false;
            }
            base.OnAppearing();
        }
        /// <summary>
        /// To load the dashboard values for the given date
        /// </summary> 

        /// <param name="selecteddate">Pass the Date to Calculate</param>
        private void GetValue(string selecteddate)
        {
            try
            {
                // The avatar image is set only for teachers and parents, and only when a Name is
                // stored.
                if (Application.Current.Properties.ContainsKey("Name"))
                {
                    if (Application.Current.Properties["Type"].ToString() == "Teacher")
                    {
                        UserImage.ImageSource = Application.Current.Properties["ClassImg"].ToString(); 
                    }
                    else if (Application.Current.Properties["Type"].ToString() == "Parent")
                    {
                        UserImage.ImageSource = Application.Current.Properties["ClassImg"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {

                throw;
            }

            // Parses with the current culture, so the date string must use that culture's order.
            DateTime localdate = Convert.ToDateTime(selecteddate);
            string strDate = Convert.ToString((GetWeekFirstDate(localdate)));
            string EndDate = Convert.ToString((GetWeekEndDate(localdate)));

            DashboardParams param = new DashboardParams();
            // Parents read the "ClassID" key while everyone else reads "ClassId". Both must be
            // present for the matching user type, or the indexer throws.
            if (App.currentUser.type == "Parent")
                param.ClassId = Application.Current.Properties["ClassID"].ToString();
            else
                param.ClassId = Application.Current.Properties["ClassId"].ToString();
            param.InstitutionID = Application.Current.Properties["InstitutionId"].ToString();
            param.UserID = Application.Current.Properties["UserID"].ToString();
            param.StudentID = Application.Current.Properties["StudentId"].ToString();
            param.AcademicID = Application.Current.Properties["AcademicId"].ToString();
            param.IsTeachingStaff = App.isTeachingStaff.ToUpper();

            param.currentDate = selecteddate;
            param.StartDateOfWeek = strDate;
            param.EndDateOfWeek = EndDate;
            param.platform = Globalization.ConnectivityStatus.Platform();
            param.deviceID = Globalization.ConnectivityStatus.GetDeviceID();
            GetDashboardAPIDatasAsync(param);
        }

        /// <summary>
        /// To Get the First Date Of Current Date.
        /// </summary>
        /// <param name="date">Pass the current date</param>
        /// <returns></returns>
        public DateTime GetWeekFirstDate(DateTime date)
        {
            // Monday is 1 and Sunday is 0 in DayOfWeek, so the offset runs from -5 to +1. For a
            // Wednesday (3) it is -2 and gives that week's Monday. For a Sunday (0) it is +1 and
            // gives the following Monday. The time of day is kept from the input.
            int offset = (int)DayOfWeek.Monday - (int)date.DayOfWeek;
            DateTime lastMonday = date.AddDays(offset);

            return lastMonday;
        }

        /// <summary>
        /// To Get the Last Date of Current Date
        /// </summary>
        /// <param name="dt">Pass the Current Date</param>
        /// <returns></returns>
        public DateTime GetWeekEndDate(DateTime dt)
        {
            // Adds the days left until Sunday plus a further week. For a Wednesday (3): (7 - 3) +
            // 7 = 11 days, which is the Sunday of the next week. For a Sunday (0) it is 14 days.
            // Unlike the first date, .Date drops the time of day.
            int diff = (7 - Convert.ToInt32(dt.DayOfWeek)) + 7;
            return dt.AddDays(diff).Date;
        }

        /// <summary>
        /// To Get the Dasboard Details Asynchronously
        /// </summary>
        /// <param name="DashboardAPIParam"></param>
        public async void GetDashboardAPIDatasAsync(DashboardParams DashboardAPIParam)
        {
            try
            {
                Globalization.ConnectivityStatus cs = new Globalization.ConnectivityStatus();
                DashboardAPISource = "DashboardLive.php";
                // A stored DashboardAPISource overrides the default. The default is reset first,
                // so an earlier run's value does not carry over.
                if (Application.Current.Properties.ContainsKey("DashboardAPISource")) DashboardAPISource = Application.Current.Properties["DashboardAPISource"].ToString();
                // Students and parents get the same endpoint whatever the connectivity or source
                // setting. Every other user type gets the staff endpoint.
                if (cs.CheckNow() && DashboardAPISource == "DashboardLive.php" && (App.currentUser.type == "Student" || App.currentUser.type == "Parent"))
                {
                    strURL = "DashboardLive.php";
                }
                else if (App.currentUser.type == "Student" || App.currentUser.type == "Parent")
                {
                    strURL = "DashboardLive.php";
                }
                else
                    strURL = "DashboardLiveStaff.php";

                client = new HttpClient();
                // Replies larger than 256000 bytes fail the read and end up in the outer catch.
                client.MaxResponseContentBufferSize = 256000;

                MediaTypeWithQualityHeaderValue contentType = new MediaTypeWithQualityHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(contentType);
                string json = JsonConvert.SerializeObject(DashboardAPIParam);
                string urlParameters = json;

                // The request is logged only when arg is set. The parameters go into the query
                // string as raw JSON.
                if (arg != null)
                {
                    var pay = JsonConvert.SerializeObject(DashboardAPIParam);
                    string url = GlobalValues.LoggerURL + "InsertLogs.php?URLName=" + strURL + "&InTime=" + DateTime.Now + "&Param=" + pay + "&Arg=" + arg + "&Parami=Success&ios=Success";
                    await GlobalValues.result(url);

                    Log.logAPI newVarspop = new Log.logAPI(url);
                }

                HttpContent content = new StringContent(urlParameters);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // .Result blocks the calling thread until the POST completes, even though the
                // method is async.
                HttpResponseMessage response = client.PostAsync(GlobalValues.APIBaseURL + strURL + "?mongo=1&clientdomain=" + GlobalValues.SchoolDomain, content).Result;

                if (response.IsSuccessStatusCode)
                {
                    string jsonResult = await response.Content.ReadAsStringAsync();
                    // Every single quote becomes a double quote so the reply parses as JSON. Any
                    // apostrophe inside a text value is turned into a double quote as well.
                    jsonResult = jsonResult.Replace("\'", "\"");
                    DashboardResult dashboardResult = JsonConvert.DeserializeObject<DashboardResult>(jsonResult);
                    dashBoardEventDetails = new List<DashboardEvent>();
                    dashBoardEventDetails = dashboardResult.DashboardEvents;
                    Application.Current.Properties["LeaveReminder"] = dashboardResult.Reminder;
                    if (dashBoardEventDetails.Any())
                    {
                        // Only runs when there is at least one event. It throws if none of them is
                        // a Sunday, and the outer catch takes that. Slashes become dashes before
                        // parsing, and the result is stored as dd-MM-yyyy.
                        string WeekEnd = dashBoardEventDetails.FirstOrDefault(x => x.EventDay == "Sunday").EventDate.Replace("/", "-");
                        DateTime WEndDate = Convert.ToDateTime(WeekEnd);
                        Application.Current.Properties["Leavedate"] = WEndDate.ToString("dd-MM-yyyy");
                    }
                    // UI controls may only be touched on the main thread. The lists are cloned so
                    // that filtering does not change the deserialized result.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            ObservableCollection<DashboardDetails> TodaysEventList = CommonFunctions.ClonePlainObject<ObservableCollection<DashboardDetails>>(dashboardResult.TodaysEventsTime);
                            ObservableCollection<DashboardDetails> UpcomingEvents = CommonFunctions.ClonePlainObject<ObservableCollection<DashboardDetails>>(dashboardResult.UpcomingEvents);

                            if (App.currentUser.type != "Admin")
                            {
                                // Strips every "-1" substring before parsing, so "12-1" becomes
                                // 12. A value that is still not an integer throws, and the catch
                                // inside the main-thread block takes it.
                                var loggedInClassId = Convert.ToInt32(Application.Current.Properties["ClassId"].ToString().Replace("-1", ""));
                                // Keeps events with no ClassIDs, or whose comma list contains this
                                // class. For example "3,12" matches class 12. A blank or
                                // non-numeric entry in the list throws.
                                TodaysEventList = new ObservableCollection<DashboardDetails>(TodaysEventList.Where(x => string.IsNullOrEmpty(x.ClassIDs) || x.ClassIDs.Split(',').Select(y => Convert.ToInt32(y)).Contains(loggedInClassId)));
                                UpcomingEvents = new ObservableCollection<DashboardDetails>(UpcomingEvents.Where(x => string.IsNullOrEmpty(x.ClassIDs) || x.ClassIDs.Split(',').Select(y => Convert.ToInt32(y)).Contains(loggedInClassId)));
                            }

                            nolist.IsVisible = true;
                            nolist1.IsVisible = true;

                            var UpcomingList = UpcomingEvents;
                            // The event list is filled only when there are events both today and
                            // upcoming. Otherwise the timetable grid is shown, and it is swapped
                            // for the list only if upcoming events exist.
                            if (TodaysEventList.Any() && UpcomingEvents.Any())
                            {
                                if (App.currentUser.type == "Parent")
                                {
                                    // Parents never see events with ID "2" unless there are no
                                    // other upcoming events.
                                    EventView.ItemsSource = TodaysEventList.Where(x => x.ID != "2");
                                    if (UpcomingEvents.Where(x => x.ID != "2").Count() == 0)
                                    {
                                        EventView.ItemsSource = TodaysEventList.Where(x => x.ID == "2");
                                        if (UpcomingEvents.Count == 0)
                                            nolist1.IsVisible = true;
                                        else
                                            nolist1.IsVisible = false;
                                    }
                                    else
                                        EventView.ItemsSource = UpcomingList.Where(x => x.ID != "2" && x.EventTime.ToShortTimeString() != "12:00 AM");
                                }
                                else
                                {
                                    // This list is replaced straight away by the upcoming events
                                    // whenever there are any.
                                    EventView.ItemsSource = TodaysEventList;
                                    dataGrid.IsVisible = false;
                                    dataGrid.IsEnabled = false;


                                    quizalert();

                                    if (UpcomingEvents.Count == 0)
                                        nolist1.IsVisible = true;
                                    else
                                        EventView.ItemsSource = UpcomingEvents.Where(x => x.EventTime.ToShortTimeString() != "12:00 AM");
                                }
                            }
                            else
                            {
                                EventView.IsVisible = false;
                                EventView.IsEnabled = false;
                                nolist.IsVisible = true;
                                nolist1.IsVisible = true;
                                dataGrid.IsVisible = true;
                                dataGrid.IsEnabled = true;

                                if (UpcomingEvents.Any())
                                {
                                    EventView.IsVisible = true;
                                    EventView.IsEnabled = true;
                                    dataGrid.IsVisible = false;
                                    dataGrid.IsEnabled = false;
                                    nolist1.IsVisible = false;
                                    EventView.ItemsSource = UpcomingEvents.Where(x => x.EventTime.ToShortTimeString() != "12:00 AM");
                                }

                            }

                            // One side of this condition is "all five periods empty" and the other
                            // is "any period set", so every row passes. The result is a plain list
                            // copy of today's events.
                            dataGrid.ItemsSource = TodaysEventList.Where(x => (string.IsNullOrEmpty(x.Period1Subject) && string.IsNullOrEmpty(x.Period2Subject) && string.IsNullOrEmpty(x.Period3Subject) && string.IsNullOrEmpty(x.Period4Subject) && string.IsNullOrEmpty(x.Period5Subject)) || (!string.IsNullOrEmpty(x.Period1Subject) || !string.IsNullOrEmpty(x.Period2Subject) || !string.IsNullOrEmpty(x.Period3Subject) || !string.IsNullOrEmpty(x.Period4Subject) || !string.IsNullOrEmpty(x.Period5Subject))).ToList();

                            UserDialogs.Instance.HideLoading();
                        }
                        catch (Exception ex)
                        {
                            anaylyticsLog(strURL + ',' + ex.Message);
                            UserDialogs.Instance.HideLoading();
                        }
                    });
                }
                else
                {
                    if (arg != null)
                    {

                        string url = GlobalValues.LoggerURL + "logger.php";
                        HttpClient hCcleint = new HttpClient();
                        hCcleint.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        hCcleint.DefaultRequestHeaders.Add("Authorization", Application.Current.Properties["token"].ToString());
                        logger.failurelogger flog = new logger.failurelogger();
                        flog.URLName = strURL;
                        flog.InTime = DateTime.Now.ToString();
                        flog.Param = JsonConvert.SerializeObject(DashboardAPIParam);
                        flog.Param = flog.Param.Replace("\"", "");
                        flog.Arg = arg;
                        flog.StatusCode = response.StatusCode.ToString();
                        flog.Message = response.ReasonPhrase;
                        flog.OutTime = DateTime.Now.ToString();
                        flog.Platform = GlobalValues.OSDetials;

                        logger.messageinfo messageinfo = new logger.messageinfo();
                        messageinfo.messages = flog;
                        var data = JsonConvert.SerializeObject(messageinfo);
                        HttpContent cont = new StringContent(data);
                        cont.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                        HttpResponseMessage resp = hCcleint.PostAsync(url, cont).Result;
                        Log.logAPI newVarspop = new Log.logAPI(url);
                    }
                    anaylyticsLog(response.StatusCode + "," + response.ReasonPhrase);
                    System.Diagnostics.Debug.WriteLine("no data");
                }
            }
            catch (Exception ex)
            {
                anaylyticsLog(ex.Message);
                UserDialogs.Instance.HideLoading();

            }
        }

        // Load Calendar Separate
        public async void GetCalenderValue(CalenderParams calenderParams)
        {
            try
            {
                string strURL = "Calendar.php";
                client = new HttpClient();
                client.MaxResponseContentBufferSize = 256000;

                MediaTypeWithQualityHeaderValue contentType = new MediaTypeWithQualityHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(contentType);
                string json = JsonConvert.SerializeObject(calenderParams);
                string urlParameters = json;


                HttpContent content = new StringContent(urlParameters);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // .Result waits synchronously here as well, and the 256000-byte cap applies.
                HttpResponseMessage response = client.PostAsync(GlobalValues.APIBaseURL + strURL + "?mongo=1&clientdomain=" + GlobalValues.SchoolDomain, content).Result;
                if (response.IsSuccessStatusCode)
                {
                    string jsonResult = await response.Content.ReadAsStringAsync();
                    // Replaces the whole calendar event list on each successful call.
                    CalenderDetails = JsonConvert.DeserializeObject<List<CalenderDetails>>(jsonResult);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        calendar.CalenderBind(CalenderDetails);
                    });

                }
                else
                {
                    System.Diagnostics.Debug.WriteLine("no data");
                }
            }
            catch (Exception ex)
            {
                anaylyticsLog(ex.Message);
                UserDialogs.Instance.HideLoading();

            }
        }

        /// <summary>
        /// To Handle the RefreshCommand
        /// </summary>
        public void RefreshCommandHandler()
        {
            try
            {
                RefreshCall("refresh");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Common functions for call refresh call
        /// </summary>
        /// <param name="from">For whom we are calling refresh</param>
        public void RefreshCall(string from)
        {
            calendar.OnCalendarDateClicked();
        }

        private void EventView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Globalization.Telemetry _telemetry = new Globalization.Telemetry();
            if (e.Item != null)
            {
                ((ListView)sender).SelectedItem = null;
                // item is null if the tapped row is not DashboardDetails, and the telemetry line
                // below then throws.
                var item = e.Item as DashboardDetails;

                // Telemetry
                _telemetry.ControllerName = "Dasboard.cs";
                _telemetry.FunctionName = "EventView_ItemTapped";
                _telemetry.KeyValue = item.EventType;
                _telemetry.ScreenName = "Dashboard";
                RestFullApi restfulApiBUllder = new RestFullApi();
                _telemetry.API = restfulApiBUllder.UpdateTelemetrytUsageLogParams();
                _ = _telemetry.TelemetryLogSave();

                switch (item.EventType)
                {
                    case "3": // Live Class
                        if (!string.IsNullOrEmpty(item.OnlineURLWeb))
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new WebViewurlLiveclass(item.OnlineURLWeb));
                        }
                        else
                        {

                            var UserType = Convert.ToString(Application.Current.Properties["Type"]);
                            if (UserType == "Teacher")
                            {
                                string ClassIDs = Convert.ToString(Application.Current.Properties["ClassId"]);
                                // A comma in ClassId means the teacher is linked to more than one
                                // class, and the live class is not opened.
                                if (ClassIDs.Contains(','))
                                {
                                    StackLayout stackLayout = new StackLayout();
                                    stackLayout.Spacing = 20;
                                    Label lablemesg = new Label { Text = "", FontSize = 17, LineBreakMode = LineBreakMode.WordWrap };
                                    Button buttonok = new Button { Text = "Ok", FontSize = 17, TextColor = Color.White, CornerRadius = 10, BackgroundColor = Color.FromHex("#0E2D5F") };
                                    Label labelmesg = new Label { Text = "This class is being taught by someone else, please contact your school to resolve the issue", FontSize = 17, LineBreakMode = LineBreakMode.WordWrap };
                                    TapGestureRecognizer buttonFacebookTapped = new TapGestureRecognizer();

                                    buttonFacebookTapped.Tapped += async (sxnder, eex) =>
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Please contact system Admin", "This class is being taught by someone else, please contact your school to resolve the issue", "Ok");

                                        await Application.Current.MainPage.Navigation.PopAsync();
                                    };

                                    buttonok.GestureRecognizers.Add(buttonFacebookTapped);
                                    lablemesg.Text = labelmesg.Text;
                                    stackLayout.Children.Add(lablemesg);
                                    stackLayout.Children.Add(buttonok);
                                }
                                else
                                {
                                    LiveTelemetry(item.SubjectName);
                                    // Setting the key to null and then removing it leaves
                                    // ChangeSubjectID absent for the next page.
                                    Application.Current.Properties["ChangeSubjectID"] = null;
                                    Application.Current.Properties.Remove("ChangeSubjectID");

                                    var ltime = item.EventLiveTime;
                                    DateTime CTime = DateTime.Now;
                                    DateTime LTime = Convert.ToDateTime(ItemEventTimeTime(ltime));
                                    if (item.IsStarted == "No")
                                    {
                                        var LTime60 = LTime.AddMinutes(60);
                                        var LTimeS = LTime.AddSeconds(0);
                                        // The class can be started from its start time up to 60
                                        // minutes after, with both ends included. A 10:00 class is
                                        // open from 10:00:00 to 11:00:00.
                                        if (CTime >= LTimeS && CTime <= LTime60)
                                        {
                                            Task<bool> answer = Application.Current.MainPage.DisplayAlert("Confirm Live Class", "Please confirm you are giving the live class. If confirmed the entire class will enter into the live room and be able to view your screen. Please press 'I am live now' once you are ready.", "I am live now", "Exit");
                                            answer.ContinueWith((taskanswer) =>
                                            {
                                                if (taskanswer.Result)
                                                {
                                                    // Marks the live class as started on the server
                                                    // before the ready room opens.
                                                    UpdateEvents(item.SubjectName);

                                                    telemertyLog("Live Class", "Dasboard.cs", "I am live now");

                                                    UeventHistory(item.SubjectName, "Status", "Live Class", item.SubjectName, "Live Class Start", "Teacher Start Live Class", null, item.LiveClassEventID, item.SubjectName);

                                                    // Date and end time are joined with a space so the
                                                    // next page can check when the class ends.
                                                    item.PreEndTimeValidation = item.EventDate + " " + item.EndTime;
                                                    Application.Current.Properties["LiveDetails"] = item;
                                                    Application.Current.MainPage.Navigation.PushAsync(new ReadyRoom(item));

                                                }
                                                else
                                                {
                                                    Application.Current.MainPage.Navigation.PopAsync();
                                                }


                                            });
                                        }
                                        else
                                        {

                                            DisplayAlert("ILM", "You cannot join the class at this time, please come back at your specified time.", "Ok");
                                        }
                                    }
                                    else
                                    {
                                        LiveTelemetry(item.SubjectName);
                                        Application.Current.Properties["ChangeSubjectID"] = null;
                                        Application.Current.Properties.Remove("ChangeSubjectID");
                                        telemertyLog("Live Class", "Dasboard.cs", "Rejoin Class Now");
                                        UeventHistory(item.SubjectName, "Status", "Live Class", item.SubjectName, "Live Class Start", "Teacher Start Live Class", null, item.LiveClassEventID, item.SubjectName);
                                        item.PreEndTimeValidation = item.EventDate + " " + item.EndTime;
                                        Application.Current.Properties["LiveDetails"] = item;
                                        Application.Current.MainPage.Navigation.PushAsync(new ReadyRoom(item));
                                    }
                                }
                            }
                            else if (UserType == "Student" && (Convert.ToString(Application.Current.Properties["IsClassTeacher"]) == "1" && Convert.ToString(Application.Current.Properties["IscrtAccessToLiveClass"]) == "1"))
                            {
                                LiveTelemetry(item.SubjectName);
                                Application.Current.Properties["ChangeSubjectID"] = null;
                                Application.Current.Properties.Remove("ChangeSubjectID");
                                Application.Current.Properties["SubjectName"] = item.SubjectName;
                                telemertyLog("Live Class", "Dasboard.cs", "Join Class Now");
                                UeventHistory(item.SubjectName, "Status", "Live Class", item.SubjectName, "Live Class Start", "Check-In", null, item.LiveClassEventID, item.SubjectName);
                                item.PreEndTimeValidation = item.EventDate + " " + item.EndTime;
                                Application.Current.Properties["LiveDetails"] = item;
                                Application.Current.MainPage.Navigation.PushAsync(new ReadyRoom(item));
                            }
                            else
                            {
                                LiveTelemetry(item.SubjectName);
                                var time = item.EventLiveTime;
                                DateTime CTime = DateTime.Now;
                                DateTime LTime = Convert.ToDateTime(ItemEventTimeTime(time));
                                if (item.IsStarted == "No")
                                {
                                    var LTime60 = LTime.AddMinutes(60);
                                    var LTimeS = LTime.AddSeconds(0);
                                    // Inside the same 60-minute window a non-teacher gets only a
                                    // loading flash that is hidden at once. No page is opened.
                                    if (CTime >= LTimeS && CTime <= LTime60)
                                    {
                                        UserDialogs.Instance.ShowLoading("Please Wait...");
                                        UserDialogs.Instance.HideLoading();
                                    }
                                    else
                                    {
                                        // Telemetry
                                        _telemetry.ControllerName = "Dasboard.cs";
                                        _telemetry.FunctionName = "EventView_ItemTapped";
                                        _telemetry.KeyValue = item.EventType;
                                        _telemetry.ScreenName = "Dashboard";
                                        RestFullApi restfulApiBUllder1 = new RestFullApi();
                                        _telemetry.API = restfulApiBUllder1.UpdateTelemetrytUsageLogParams();
                                        _ = _telemetry.TelemetryLogSave();
                                        DisplayAlert("ILM", "You cannot join the class at this time, please come back at your specified time.", "Ok");
                                    }
                                }
                                else
                                {
                                    LiveTelemetry(item.SubjectName);
                                    Application.Current.Properties["ChangeSubjectID"] = null;
                                    Application.Current.Properties.Remove("ChangeSubjectID");

                                    Application.Current.Properties["SubjectName"] = item.SubjectName;
                                    item.PreEndTimeValidation = item.EventDate + " " + item.EndTime;
                                    Application.Current.Properties["LiveDetails"] = item;
                                    Application.Current.MainPage.Navigation.PushAsync(new ReadyRoom(item));
                                }
                            }
                        }
                        break;


                    case "4": // Lecture
                        bool lec = false;
                        // Both cached lecture lists are searched by subject first. The resource
                        // fetch happens only when neither has this subject.
                        foreach (ResourceDetailsLecture resource in Lecture._ords)
                        {
                            if (resource.Subject == item.SubjectName) { lec = true; break; }
                        };

                        if (lec)
                        {
                            Application.Current.MainPage.Navigation.PushAsync(new Lecture(item.SubjectName)); break;
                        }
                        else
                        {
                            bool lecResult = false;
                            foreach (ResourceDetailsLecture resource in Lecture.ords)
                            {
                                if (resource.Subject == item.SubjectName) { lecResult = true; break; }
                            };

                            if (lecResult)
                            {
                                Application.Current.MainPage.Navigation.PushAsync(new Lecture(item.SubjectName)); break;
                            }
                            else
                            {
                                UserDialogs.Instance.ShowLoading("Please wait...");

                                if (Application.Current.Properties.ContainsKey("Type"))
                                {


                                    if (Application.Current.Properties["Type"].ToString() == "Teacher" || Application.Current.Properties["Type"].ToString() == "Student")
                                    {
                                        // The mod service is used when the source names MOD (in
                                        // any case), is "0", or the user is flagged isMod.
                                        if (GlobalValues.modTeacherAPISource.ToUpper().IndexOf("MOD") >= 0 || GlobalValues.modTeacherAPISource == "0" || App.currentUser.isMod == "1")
                                        {
                                            ModServiceHelper nameListServiceHelper = new ModServiceHelper();
                                            nameListServiceHelper.GetLecture(item.SubjectName);
                                        }
                                        else
                                        {
                                            LectureRestService nameListServiceHelper = new LectureRestService();
                                            nameListServiceHelper.GetResources(item.SubjectName);
                                        }
                                        // This break ends the switch, so the second lookup below
                                        // runs only for user types other than Teacher and Student.
                                        break;
                                    }
                                }
                                if (Application.Current.Properties.ContainsKey("Type"))
                                {
                                    // Here only an exact "MODSERVICE" (in any case) chooses the
                                    // mod service.
                                    if (GlobalValues.modTeacherAPISource.ToUpper() == "MODSERVICE")
                                    {
                                        ModServiceHelper nameListServiceHelper = new ModServiceHelper();
                                        nameListServiceHelper.GetLecture(item.SubjectName);
                                    }
                                    else
                                    {
                                        ServiceHelper nameListServiceHelper = new ServiceHelper();
                                        nameListServiceHelper.GetLecture(item.SubjectName);
                                    }
                                }
                            }
                        }
                        break;

                    // Quiz taps only store the quiz details in app properties and open no page
                    // from here.
                    case "5":// Quiz
                        Quiztelemetry(item.SubjectName);
                        Application.Current.Properties["SubjectName"] = item.SubjectName;
                        Application.Current.Properties["EventID"] = item.LiveClassEventID;
                        Application.Current.Properties["OptionChecked"] = item.OptionChecked;
                        Application.Current.Properties["Ordering"] = item.Ordering;

                        item.PreEndTimeValidation = item.EventDate + " " + item.EndTime;
                        // The end time is stored with the date so the quiz screen can validate how
                        // long it may run.
                        Application.Current.Properties["QuizDetails"] = item;
                        break;

                    case "7": // Homework
                        ContentPage Homework = new Homework(item.SubjectName);
                        Application.Current.MainPage.Navigation.PushAsync(Homework);
                        break;
                }
            }
        }

        /// <summary>
        /// To Update the events in server
        /// </summary>
        /// <param name="eventType"></param>
        public void UpdateEvents(string eventType)
        {

            try
            {
                string strURL = "SaveEvents.php";
                client = new HttpClient();
                client.MaxResponseContentBufferSize = 256000;

                MediaTypeWithQualityHeaderValue contentType = new MediaTypeWithQualityHeaderValue("application/json");
                client.DefaultRequestHeaders.Accept.Add(contentType);

                UpdateEvents updateEvents = new UpdateEvents();
                Services.UpdateEvent evnstService = new Services.UpdateEvent()
                {
                    status = "Start",
                    type = "3",
                    subtype = eventType
                };

                Services.EventInformation evntFormation = new Services.EventInformation()
                {
                    InstitutionId = Application.Current.Properties["InstitutionId"].ToString(),
                    UserId = Application.Current.Properties["UserID"].ToString(),
                    ClassId = Application.Current.Properties["ClassId"].ToString(),
                    Date = GlobalValues.DateTimeNowFormat("UTC"),
                    AcademicId = Application.Current.Properties["AcademicId"].ToString(),
                    StudentId = Application.Current.Properties["StudentId"].ToString(),
                    Updates = new List<Services.UpdateEvent>()
                          {
                              evnstService
                          }
                };

                updateEvents.InformationData = new List<EventInformation>();
                updateEvents.InformationData.Add(evntFormation);
                string json = JsonConvert.SerializeObject(updateEvents);
                string urlParameters = json;

                UserDialogs.Instance.ShowLoading("Please Wait...");

                HttpContent content = new StringContent(urlParameters);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = client.PostAsync(GlobalValues.APIBaseURL + strURL + "?clientdomain=" + GlobalValues.SchoolDomain + "&mongo=1", content).Result;
                if (response.IsSuccessStatusCode)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                        // A successful save reloads the dashboard through a calendar date click so
                        // that the started state shows.
                        RefreshCall("DashBoard");

                    });
                    Log.logAPI newVarspop = new Log.logAPI(GlobalValues.APIBaseURL + strURL + "?clientdomain=" + GlobalValues.SchoolDomain);
                }
                else
                {
                    if (arg != null)
                    {
                        string url = GlobalValues.LoggerURL + "logger.php";
                        HttpClient hCcleint = new HttpClient();
                        hCcleint.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                        hCcleint.DefaultRequestHeaders.Add("Authorization", Application.Current.Properties["token"].ToString());
                        logger.failurelogger flog = new logger.failurelogger();
                        flog.URLName = strURL;
                        flog.InTime = DateTime.Now.ToString();
                        // urlParameters is already JSON, so this wraps it as a JSON string; the
                        // next line then strips every double quote.
                        flog.Param = JsonConvert.SerializeObject(urlParameters);
                        flog.Param = flog.Param.Replace("\"", "");
                        flog.Arg = arg;
                        flog.StatusCode = response.StatusCode.ToString();
                        flog.Message = response.ReasonPhrase;
                        flog.OutTime = DateTime.Now.ToString();
                        flog.Platform = GlobalValues.OSDetials;

                        logger.messageinfo messageinfo = new logger.messageinfo();
                        messageinfo.messages = flog;
                        var data = JsonConvert.SerializeObject(messageinfo);
                        HttpContent cont = new StringContent(data);
                        cont.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                        HttpResponseMessage resp = hCcleint.PostAsync(url, cont).Result;
                        Log.logAPI newVarspop = new Log.logAPI(url);
                    }
                    anaylyticsLog(response.StatusCode + "," + response.ReasonPhrase);
                    System.Diagnostics.Debug.WriteLine("no data");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        UserDialogs.Instance.HideLoading();
                    });
                }
            }
            catch (Exception ex)
            {
                anaylyticsLog(ex.Message);
                UserDialogs.Instance.HideLoading();

            }
        }

        private void DataGrid_QueryRowHeight(object sender, Syncfusion.SfDataGrid.XForms.QueryRowHeightEventArgs e)
        {
            var gridRowsHeight = (DashboardDetails)e.RowData;
            // For rows without DashboardDetails data the grid keeps its own height.
            if (gridRowsHeight != null)
            {
                // A subject longer than 12 characters in any period gives a taller row (60) so it
                // can wrap. Otherwise the row is 40.
                if (gridRowsHeight.Period1Subject?.Length > 12 || gridRowsHeight.Period2Subject?.Length > 12 || gridRowsHeight.Period3Subject?.Length > 12 || gridRowsHeight.Period4Subject?.Length > 12 || gridRowsHeight.Period5Subject?.Length > 12)
                {
                    e.Height = 60;
                    e.Handled = true;
                }
                else
                {
                    e.Height = 40;
                    e.Handled = true;
                }
            }
        }


        /// <summary>
        /// To UpdateData for TimeTable of Today's Schedule
        /// </summary>
        /// <param name="TypeHeader"></param>
        /// <param name="Period1"></param>
        /// <param name="Period2"></param>
        /// <param name="Period3"></param>
        /// <param name="Period4"></param>
        /// <param name="Period5"></param>
        private void UpdateData(string TypeHeader, string Period1, string Period2, string Period3, string Period4, string Period5)
        {
            ObservableCollection<DashboardDetails> Dasboard = new ObservableCollection<DashboardDetails>();
            DashboardDetails dashboardDetails = new DashboardDetails();
            dashboardDetails.Column = TypeHeader;
            dashboardDetails.Period1Subject = Period1;
            dashboardDetails.Period2Subject = Period2;
            dashboardDetails.Period3Subject = Period3;
            dashboardDetails.Period4Subject = Period4;
            dashboardDetails.Period5Subject = Period5;

            Dasboard.Add(dashboardDetails);
            dataGrid.ItemsSource = Dasboard;
        }

        private void dataGrid_QueryCellStyle(object sender, Syncfusion.SfDataGrid.XForms.QueryCellStyleEventArgs e)
        {

            // An empty period cell gets a fresh default CellStyle instead of the grid style.
            if (e.Column.MappingName == "Period1Subject" && string.IsNullOrEmpty(e.DisplayText))
            {
                Syncfusion.SfDataGrid.XForms.CellStyle style = new Syncfusion.SfDataGrid.XForms.CellStyle();

                e.Style = style;
                e.Handled = true;
            }

            if (e.Column.MappingName == "Period2Subject" && string.IsNullOrEmpty(e.DisplayText))
            {
                Syncfusion.SfDataGrid.XForms.CellStyle style = new Syncfusion.SfDataGrid.XForms.CellStyle();

                e.Style = style;
                e.Handled = true;
            }
            if (e.Column.MappingName == "Period3Subject" && string.IsNullOrEmpty(e.DisplayText))
            {
                Syncfusion.SfDataGrid.XForms.CellStyle style = new Syncfusion.SfDataGrid.XForms.CellStyle();

                e.Style = style;
                e.Handled = true;
            }
            if (e.Column.MappingName == "Period4Subject" && string.IsNullOrEmpty(e.DisplayText))
            {
                Syncfusion.SfDataGrid.XForms.CellStyle style = new Syncfusion.SfDataGrid.XForms.CellStyle();

                e.Style = style;
                e.Handled = true;
            }

            if (e.Column.MappingName == "Period5Subject" && string.IsNullOrEmpty(e.DisplayText))
            {
                Syncfusion.SfDataGrid.XForms.CellStyle style = new Syncfusion.SfDataGrid.XForms.CellStyle();

                e.Style = style;
                e.Handled = true;
            }
        }



        private void calendar_SelectionChanged(object sender, Syncfusion.SfCalendar.XForms.SelectionChangedEventArgs e)
        {
            if ((e.NewValue as List<DateTime>) != null && (e.NewValue as List<DateTime>).Count > 0)
            {
                var dtValue = (e.NewValue as List<DateTime>)[0];
                // Although a single day was selected, the header shows only the month and year.
                string date = dtValue.ToString("MMMM yyyy");
                calenderstack.IsVisible = true;
                header.IsVisible = false;
                selecteddate.Text = date;

                string weekDayName = dtValue.ToString("dddd");


                // The weekday name is sent in lower case and in the current culture's language.
                weekDayName = weekDayName.ToLower();


                string nextDate;
                // A Saturday is sent to the server as the following Sunday. Every other day is
                // sent as itself.
                if (dtValue.Date.DayOfWeek == DayOfWeek.Saturday)
                {
                    var tempnextDate = dtValue.Date.AddDays(1);
                    // In the format string "/" is the culture's date separator, so the output is
                    // MM/dd/yyyy with slashes only in cultures that use them.
                    nextDate = tempnextDate.ToString("MM/dd/yyyy");
                }
                else { nextDate = dtValue.ToString("MM/dd/yyyy"); }


                var CalenderParams = new CalenderParams();
                CalenderParams.ClassId = Application.Current.Properties["ClassId"].ToString();
                CalenderParams.InstitutionID = Application.Current.Properties["InstitutionId"].ToString();
                CalenderParams.UserID = Application.Current.Properties["UserID"].ToString();
                CalenderParams.StudentID = Application.Current.Properties["StudentId"].ToString();
                CalenderParams.AcademicID = Application.Current.Properties["AcademicId"].ToString();

                CalenderParams.currentDate = nextDate;
                CalenderParams.weekDay = weekDayName;
                CalenderParams.platform = Globalization.ConnectivityStatus.Platform();
                CalenderParams.deviceID = Globalization.ConnectivityStatus.GetDeviceID();
                GetCalenderValue(CalenderParams);
            }

        }
        private void calendar_OnMonthCellLoaded(object sender, Syncfusion.SfCalendar.XForms.MonthCellLoadedEventArgs e)
        {
            if (e.Date == CalendarDisplayDate)
            {
                e.CellStyle.BackgroundColor = Color.Gray.MultiplyAlpha(150);
                e.CellStyle.TextColor = Color.White;
            }
        }

        private void OpenQuiz(object sender, EventArgs e)
        {
            // Uses the first quiz event flagged BlinkManual "Y". It throws if the dashboard has
            // not loaded yet, because the list is null.
            var ResultValue = dashBoardEventDetails.FirstOrDefault(res => res.EventType == "5" && res.BlinkManual == "Y");
            if (ResultValue != null)
            {


                // Stores the same quiz keys as a tapped quiz event, so later pages read one shape
                // either way.
                ResultValue.PreEndTimeValidation = ResultValue.EventDate + " " + ResultValue.EndTime;
                Application.Current.Properties["QuizDetails"] = ResultValue;
                Application.Current.Properties["SubjectName"] = ResultValue.SubjectName;
                Application.Current.Properties["EventID"] = ResultValue.LiveClassEventID;
                Application.Current.Properties["Ordering"] = ResultValue.Ordering;
                Application.Current.Properties["OptionChecked"] = ResultValue.OptionChecked;
            }
        }
        public void quizalert()
        {
            if (dashBoardEventDetails != null)
            {
                // The alert shows only while a quiz event is flagged BlinkManual "Y". It stays as
                // it is when no dashboard data has arrived.
                var ResultValue = dashBoardEventDetails.FirstOrDefault(res => res.EventType == "5" && res.BlinkManual == "Y");
                if (ResultValue != null)
                {
                    QuizAlert.IsVisible = true;


                    UserDialogs.Instance.ShowLoading("Please wait...");
                    JoinTime("O");
                    AnimProgress1();
                }
                else
                {
                    QuizAlert.IsVisible = false;

                }
            }

        }
        string strLastLogged = "";
        public void anaylyticsLog(string strQueryPerformed)
        {
        }
        #region Dashboard Telemetry
        public void Quiztelemetry(string subjectname)
        {
            //telemetry
            Globalization.Telemetry _telemetry = new Globalization.Telemetry();

            _telemetry.ControllerName = "Dasboard.cs";
            _telemetry.FunctionName = "EventView_ItemTapped";
            _telemetry.KeyValue = "Quiz";
            RestFullApi restfulApiBUllder = new RestFullApi();
            _telemetry.API = restfulApiBUllder.UpdateTelemetrytUsageLogParams();
            _ = _telemetry.TelemetryLogSave();

            Globalization.LogUpdate _logUpdate = new Globalization.LogUpdate();

            _logUpdate.eventName = "Quiz";


            _logUpdate.elementName = "Quiz";
            _logUpdate.subjectName = subjectname;
            // .Result blocks until the log event is saved.
            var logResponse = _logUpdate.TelemetryLogEventOptionsSave().Result;

        }

        public void LiveTelemetry(string SubjectName)
        {
            Globalization.Telemetry _telemetry = new Globalization.Telemetry();
            _telemetry.ControllerName = "Dasboard.cs";
            _telemetry.FunctionName = "EventView_ItemTapped";
            _telemetry.KeyValue = "3";
            _telemetry.ScreenName = "Dashboard";
            RestFullApi restfulApiBUllder = new RestFullApi();
            _telemetry.API = restfulApiBUllder.UpdateTelemetrytUsageLogParams();
            _ = _telemetry.TelemetryLogSave();

            Globalization.LogUpdate _logUpdate = new Globalization.LogUpdate();

            _logUpdate.eventName = "LiveClass";


            _logUpdate.elementName = "LiveClass";
            _logUpdate.subjectName = SubjectName;
            // .Result blocks until the log event is saved.
            var logResponse = _logUpdate.TelemetryLogEventOptionsSave().Result;

        }

        public void telemertyLog(string selectedElement, string fuctionName, string keyValue)
        {
            //telemetry  
            Globalization.Telemetry _telemetry = new Globalization.Telemetry();

            _telemetry.ControllerName = "DashBoard";
            _telemetry.FunctionName = fuctionName;
            _telemetry.KeyValue = keyValue;
            RestFullApi restfulApiBUllder = new RestFullApi();
            _telemetry.API = restfulApiBUllder.UpdateTelemetrytUsageLogParams();
            var falseAlert1 = _telemetry.TelemetryLogSave();

            Globalization.LogUpdate _logUpdate = new Globalization.LogUpdate();

            _logUpdate.eventName = fuctionName;
            _logUpdate.elementName = selectedElement;
            // .Result blocks here. The usage-log save above is started without waiting for it.
            var logResponse = _logUpdate.TelemetryLogEventOptionsSave().Result;
        }


        #endregion

    }




    [ContentProperty("Source")]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning null for no Source leaves the image empty instead of throwing. Any other
            // value is loaded as a file path.
            if (Source == null)
            {
                return null;
            }

            return ImageSource.FromFile(Source);
        }
    }

}
