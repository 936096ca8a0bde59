using System;
using CardViewNetStandard;
using sollaRia.Views;
using Xamarin.Forms;

namespace sollaRia
{
    public partial class SchoolTripListItem : Grid
    {
        /// <summary>
        /// Builds five equal-width tappable cards in code; count labels are created before their
        /// cards reference them.
        /// </summary>
        private void InitializeComponent()
        {
            T Resource<T>(string key) => (T)Application.Current.Resources[key];

            OnIdiom<double> Size(double value, double phone) =>
                new OnIdiom<double> { Default = value, Tablet = value, Phone = phone };

            CardView CreateCard(int column, EventHandler tapped, string title, string subtitle, string colorKey,
                OnIdiom<double> titleSize, OnIdiom<double> subtitleSize, ResizeableFontLabel countLabel, OnIdiom<double> countSize)
            {
                var color = Resource<Color>(colorKey);

                var titleLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = Resource<Style>("SelectSchoolLable"),
                    Text = title,
                    TextColor = color,
                    FontSize = titleSize
                };

                var subtitleLabel = new Label
                {
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Style = Resource<Style>("SelectSchoolLable"),
                    Text = subtitle,
                    TextColor = color,
                    VerticalOptions = LayoutOptions.Start,
                    FontSize = subtitleSize
                };

                var textStack = new StackLayout
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Children = { titleLabel, subtitleLabel }
                };
                Grid.SetRow(textStack, 1);

                Grid.SetRow(countLabel, 0);
                countLabel.HorizontalOptions = LayoutOptions.Fill;
                countLabel.HorizontalTextAlignment = TextAlignment.Center;
                countLabel.LineNumber = 1;
                countLabel.Style = Resource<Style>("SelectSchoolValue");
                ((Label)countLabel).TextColor = color;
                countLabel.VerticalOptions = LayoutOptions.Fill;
                countLabel.VerticalTextAlignment = TextAlignment.Center;
                countLabel.SetValue(Label.FontSizeProperty, (double)countSize);

                var content = new Grid
                {
                    Padding = new Thickness(5),
                    BackgroundColor = Color.White,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = new GridLength(30) },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    Children = { textStack, countLabel }
                };

                var card = new CardView
                {
                    CardViewHasShadow = true,
                    CardViewHorizontalOptions = LayoutOptions.Fill,
                    CardViewInnerFrameOutlineColor = Color.White,
                    BackgroundColor = Color.White,
                    CardViewInnerFrameOutlineColorThickness = new Thickness(5)
                };
                Grid.SetColumn(card, column);

                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                card.GestureRecognizers.Add(tap);

                card.CardViewContent = content;
                Children.Add(card);
                return card;
            }

            MainGrid = this;
            TotalStudents = new ResizeableFontLabel();
            PickupStudents = new ResizeableFontLabel();
            DroppedStudents = new ResizeableFontLabel();
            NotPickedStudents = new ResizeableFontLabel();
            NoOfQuiz = new ResizeableFontLabel();

            InputTransparent = false;
            for (int column = 0; column < 5; column++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            MyAgendaView = CreateCard(0, OpenAll, "My Agenda", "New Agenda", "pickupcolor",
                Size(14, 8), Size(10, 6), TotalStudents, Size(20, 16));

            MyHomeWorkView = CreateCard(1, OpenPickup, "My Homework", "New Homework", "droppedcolor",
                Size(14, 8), Size(10, 6), PickupStudents, Size(20, 16));

            MyCircularView = CreateCard(2, OpenDropped, "My Circular", "New Circular", "totalstudentcolor",
                Size(14, 8), Size(10, 6), DroppedStudents, Size(20, 16));

            CreateCard(3, OpenNotPicked, "Attendance", "Current Month", "inbuscolor",
                Size(13, 8), Size(10, 8), NotPickedStudents, Size(20, 18));

            MyQuizView = CreateCard(4, OpenQuiz, "Quiz", "New Quiz", "MainTheme",
                Size(14, 10), Size(10, 6), NoOfQuiz, Size(20, 18));
        }
    }
}
