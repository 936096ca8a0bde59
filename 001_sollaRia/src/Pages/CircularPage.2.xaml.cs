using System;
using sollaRia.Views;
using LabelHtml.Forms.Plugin.Abstractions;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Cards;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace sollaRia.Pages
{
    public partial class CircularPage : ContentPage
    {
        /// <summary>
        /// Builds the page in code; details card and description labels start hidden until a
        /// circular is tapped.
        /// </summary>
        private void InitializeComponent()
        {
            var pageBackground = Color.FromRgb(240, 240, 241);

            SetValue(Page.TitleProperty, "Circular");
            BackgroundColor = pageBackground;

            grid = new Grid
            {
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // Left column: list of circulars
            var listStack = new StackLayout
            {
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 1,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(listStack, 0);

            classtitle = new ResizeableFontLabel
            {
                Margin = new Thickness(5),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblLargeNavyBold"],
                Text = "Circular List",
                VerticalOptions = LayoutOptions.Start,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 18d : 20d
            };
            listStack.Children.Add(classtitle);

            picker = new Picker
            {
                Title = "Select Attached File",
                TitleColor = (Color)Application.Current.Resources["MainTheme"],
                IsVisible = false
            };
            listStack.Children.Add(picker);

            CircularView = new ListView
            {
                BackgroundColor = pageBackground,
                GroupDisplayBinding = new Binding("Date"),
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                HorizontalOptions = LayoutOptions.Fill,
                IsGroupingEnabled = true,
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.None,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(CircularView, 2);
            CircularView.ItemTapped += AgendaView_ItemTapped;

            var itemTemplate = new DataTemplate();
            ((IDataTemplate)itemTemplate).LoadTemplate = new au
            {
                parentValues = new object[] { itemTemplate, CircularView, listStack, grid, this },
                root = this
            }.LoadDataTemplate;
            CircularView.ItemTemplate = itemTemplate;

            var groupHeaderTemplate = new DataTemplate();
            ((IDataTemplate)groupHeaderTemplate).LoadTemplate = new av
            {
                parentValues = new object[] { groupHeaderTemplate, CircularView, listStack, grid, this },
                root = this
            }.LoadDataTemplate;
            CircularView.GroupHeaderTemplate = groupHeaderTemplate;
            listStack.Children.Add(CircularView);

            nolist = new Label
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                Text = "No Circular Available",
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d
            };
            listStack.Children.Add(nolist);
            grid.Children.Add(listStack);

            // Middle column: divider
            var divider = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                BackgroundColor = Color.Gray
            };
            Grid.SetColumn(divider, 1);
            grid.Children.Add(divider);

            // Right column: profile header and circular details
            var detailColumn = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(detailColumn, 2);

            var header = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["MainTheme"],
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
                InitialsColor = (Color)Application.Current.Resources["AlternateTheme"],
                ShadowColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(3),
                CornerRadius = new Thickness(30),
                HeightRequest = Device.Idiom == TargetIdiom.Phone ? 50d : 60d,
                WidthRequest = Device.Idiom == TargetIdiom.Phone ? 50d : 60d
            };
            profileRow.Children.Add(UserImage);

            var profileInfo = new StackLayout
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
                Style = (Style)Application.Current.Resources["lblMediumNavy"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d
            };
            profileInfo.Children.Add(UserName);

            SchoolName = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblMediumNavy"],
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 10d : 12d
            };
            profileInfo.Children.Add(SchoolName);

            UserGrade = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblSmallNavy"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 10d : 12d
            };
            profileInfo.Children.Add(UserGrade);

            profileRow.Children.Add(profileInfo);
            header.Children.Add(profileRow);
            detailColumn.Children.Add(header);

            details = new SfCardView
            {
                Margin = new Thickness(0, 5, 5, 0),
                BackgroundColor = Color.White,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var detailScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var detailContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.Start
            };

            var iconRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            icon = new Image
            {
                HeightRequest = 30,
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            iconRow.Children.Add(icon);

            DueDate = new Label
            {
                FontSize = 10,
                Padding = new Thickness(1),
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            iconRow.Children.Add(DueDate);
            detailContent.Children.Add(iconRow);

            Title = new Label
            {
                FontSize = 16,
                Padding = new Thickness(1),
                TextColor = (Color)Application.Current.Resources["MainTheme"],
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            };
            detailContent.Children.Add(Title);

            var descriptionGrid = new Grid
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            desc = new HtmlLabel
            {
                FontSize = 14,
                IsVisible = false,
                Padding = new Thickness(1),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            descriptionGrid.Children.Add(desc);

            desc1 = new Label
            {
                IsVisible = false,
                FontSize = 14,
                Padding = new Thickness(1),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            descriptionGrid.Children.Add(desc1);
            detailContent.Children.Add(descriptionGrid);

            attachement = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(1),
                Margin = new Thickness(1),
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "Click to view Attached File",
                FontAttributes = FontAttributes.Italic,
                TextDecorations = TextDecorations.Underline,
                MaxLines = 1,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d
            };
            var attachmentTap = new TapGestureRecognizer();
            attachmentTap.Tapped += attached_Tapped;
            attachement.GestureRecognizers.Add(attachmentTap);
            detailContent.Children.Add(attachement);

            detailScroll.Content = detailContent;
            details.Content = detailScroll;
            detailColumn.Children.Add(details);
            grid.Children.Add(detailColumn);

            notap = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "Click Circular to view details",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.Idiom == TargetIdiom.Phone ? 11d : 13d
            };
            Grid.SetColumn(notap, 2);
            grid.Children.Add(notap);

            Content = grid;
        }
    }
}
