using sollaRia.ViewModels;
using sollaRia.Views;
using Syncfusion.Data.Extensions;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.AvatarView;
using CardViewNetStandard;
using System;
using System.IO;
using System.Threading.Tasks;
using MediaManager.Library;
using MediaManager;
using Xamarin.Forms;
using sollaRia.Models;

namespace sollaRia.Pages
{
    public partial class LiveClassPage : ContentPage
    {
        TimerViewModel timervm;
        LiveClassDataModel classData;
        LiveClassViewModel viewmodel;
        LiveClassFilesViewModel Filesviewmodel;
        LessonListViewModel backLessonViewModel;
        string id, schoolId, userId;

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
        private StackLayout chatstack;
        private SfAvatarView UserImage;
        private ResizeableFontLabel UserName;
        private ResizeableFontLabel SchoolName;
        private ResizeableFontLabel UserGrade;
        private Label subject;
        private Label teacher;
        private BoxView LoaderBackground;
        private ActivityIndicator Loader;
        private BoxView LoaderBackground1;
        private ActivityIndicator Loader1;

        public LiveClassPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts the application resource stored under the key to T, so a key of another type
        /// throws InvalidCastException.
        /// </summary>
        private static T AppResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns the first value on phones and the second on every other idiom.
        /// </summary>
        private static double IdiomSize(double phone, double other)
        {
            return Device.Idiom == TargetIdiom.Phone ? phone : other;
        }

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
        /// Tapping anywhere on the page grid either opens group study or returns to the lesson
        /// list, depending on the stored IsGroupStudy flag, which is compared as the string "1".
        /// </summary>
        public async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            var TemData = await DataBaseOperations.InstanceCreationAsync();
            if (TemData.IsGroupStudy.Equals("1"))
            {
                var linkLiveClassVM = new LiveClassViewModel();
                await App.Current.MainPage.Navigation.PushAsync(new LiveClassRedirect());
            }
            else
            {
                // This page is popped before the lesson list is pushed, so the list replaces it
                // rather than stacking on top of it.
                await App.Current.MainPage.Navigation.PopAsync();
                // Waits 500 ms after the pop before pushing the lesson list.
                await Task.Delay(500);
                var LessonListPage = DependencyService.Get<ILessonListPage>();
                // The live class flag is stored as "1" before the lesson list page is pushed.
                await TemData.SetLiveClassFlagAsync("1");
                await App.Current.MainPage.Navigation.PushAsync(LessonListPage.GetLessonListPage());
            }
        }
        /// <summary>
        /// All three branches set the same header colour, bold and white text. The only difference
        /// is alignment: VideoTitle, LessonName and Description headers are start aligned, and all
        /// other headers are centred.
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
        
        /// <summary>
        /// Sizes each data row to fit its Description text: a Label with the cell's font is
        /// measured against column 6's width less 10, and the measured height is doubled. Row 0 is
        /// the header and keeps the grid's default height. A Label measuring 20 high at that width
        /// gives a row of 40.
        /// </summary>
        private void dataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            if (e.RowIndex > 0)
            {
                // Trim is called on this value, so a row whose Description display value is null
                // throws here.
                var cellValue = this.dataGrid.GetCellDisplayValue(e.RowIndex, "Description");
                var l = new Label { FontFamily = "ProximaNovaSoft-Regular", FontSize = HelperClass.GetSize(10), Text = cellValue.Trim(), LineBreakMode = LineBreakMode.WordWrap };
                // Column 6 is taken to be the Description column, so reordering or removing
                // columns changes which width the text wraps to.
                var size = l.Measure(this.dataGrid.Columns[6].ActualWidth - 10, double.PositiveInfinity, MeasureFlags.IncludeMargins).Request;
                e.Height = size.Height * 2;
                // Handled must be set or the grid ignores e.Height and keeps its default row
                // height.
                e.Handled = true;
            }
        }
        /// <summary>
        /// Every cell gets a white background. The columns differ only in font weight and padding:
        /// VideoTitle has 10, LessonName and the fallback have 7, and FileSize and Description have
        /// 2. Description is the only column in the regular font.
        /// </summary>
        private void dataGrid_QueryCellStyle(object sender, Syncfusion.SfDataGrid.XForms.QueryCellStyleEventArgs e)
        {
            if (e.Column.MappingName.Equals("VideoTitle"))
            {
                e.Style.BackgroundColor = Color.White;
                e.Style.TextColor = Color.Black;
                e.Style.FontFamily = "ProximaNovaSoft-Semibold";
                e.Style.FontAttribute = FontAttributes.Bold;
                e.Style.Padding = new Thickness(10);
            }
            else if (e.Column.MappingName.Equals("FileSize"))
            {
                e.Style.BackgroundColor = Color.White;
                e.Style.TextColor = Color.Black;
                e.Style.FontFamily = "ProximaNovaSoft-Semibold";
                e.Style.FontAttribute = FontAttributes.Bold;
                e.Style.Padding = new Thickness(2);
            }
            else if (e.Column.MappingName.Equals("LessonName"))
            {
                e.Style.BackgroundColor = Color.White;
                e.Style.TextColor = Color.Black;
                e.Style.FontFamily = "ProximaNovaSoft-Semibold";
                e.Style.FontAttribute = FontAttributes.Bold;
                e.Style.Padding = new Thickness(7);
            }
            else if (e.Column.MappingName.Equals("Description"))
            {
                e.Style.BackgroundColor = Color.White;
                e.Style.TextColor = Color.Black;
                e.Style.FontFamily = "ProximaNovaSoft-Regular";
                e.Style.Padding = new Thickness(2);
            }
            else
            {
                e.Style.BackgroundColor = Color.White;
                e.Style.FontFamily = "ProximaNovaSoft-Semibold";
                e.Style.FontAttribute = FontAttributes.Bold;
                e.Style.Padding = new Thickness(7);
            }
        }
    }
}
