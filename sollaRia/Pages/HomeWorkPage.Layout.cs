/*
 * Builds the homework screen in code: a three-column grid with a grouped list on the left, a
 * one-unit gray divider, and a detail pane on the right. The detail pane holds a user header above
 * a hidden card. The list's row and date-header templates come from the two template builders.
 * Refresh, selection, tap, attachment and upload events are wired to handlers such as
 * RefreshHomeWork and HomeWorkView_ItemSelected, which read and update the fields assigned here,
 * so InitializeComponent must run before any of them. Two download helpers fetch a URL into memory
 * and close the loading dialog.
 */
using System;
using System.Collections.Generic;
using System.Net;
using sollaRia.Models;
using sollaRia.Views;
using Acr.UserDialogs;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Plugin.Connectivity;
using System.Linq;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Cards;
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfPdfViewer.XForms;
using sollaRia.Extensions;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        /// <summary>
        /// extension is compared case-sensitively with bare strings such as "jpg" in
        /// DownloadimageStream, so a value like ".jpg" falls into the png branch there.
        /// </summary>
        string path, extension;
        bool loading;

        /// <summary>
        /// Page root: column 0 holds the list, column 1 the divider and column 2 both the detail
        /// pane and the notap hint, which share that cell.
        /// </summary>
        Grid grid;
        ResizeableFontLabel classtitle;
        ListView HomeWorkView;
        Label nolist;
        SfAvatarView UserImage;
        ResizeableFontLabel UserName;
        ResizeableFontLabel SchoolName;
        ResizeableFontLabel UserGrade;
        /// <summary>
        /// details starts hidden while notap fills the same grid column, so showing one without
        /// hiding the other draws both in that cell.
        /// </summary>
        SfCardView details;
        Label DueDate;
        Label Title;
        /// <summary>
        /// desc and desc1 sit in the same grid cell and both start hidden, so whichever is made
        /// visible shows the description, as HTML or as plain text.
        /// </summary>
        HtmlLabel desc;
        Label desc1;
        Label attachement;
        Label uploaded;
        Label remarks;
        Label notap;

        /// <summary>
        /// Picks the phone value only when the idiom is Phone; tablets, desktops and other idioms
        /// get the other value, e.g. ForIdiom(18, 20) gives 18 on a phone and 20 on a tablet.
        /// </summary>
        private static double ForIdiom(double phone, double other)
        {
            return Device.Idiom == TargetIdiom.Phone ? phone : other;
        }

        /// <summary>
        /// Builds the tree top-down and assigns Content only at the end. Styles and colors are cast
        /// from Application.Current.Resources by key, so a missing key such as lblLargeNavyBold or
        /// MainTheme throws while the page is being built.
        /// </summary>
        private void InitializeComponent()
        {
            Color pageBackground = Color.FromRgb(240, 240, 241);
            BackgroundColor = pageBackground;
            base.Title = "Homework";

            grid = new Grid
            {
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            StackLayout listLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = pageBackground,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(listLayout, 0);

            classtitle = new ResizeableFontLabel
            {
                LineNumber = 1,
                Text = "Homework List",
                Style = (Style)Application.Current.Resources["lblLargeNavyBold"],
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = ForIdiom(18, 20)
            };
            listLayout.Children.Add(classtitle);

            HomeWorkView = new ListView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                IsPullToRefreshEnabled = true,
                RefreshCommand = new Command(RefreshHomeWork),
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Date"),
                SelectedItem = "0",
                ItemTemplate = CreateHomeWorkItemTemplate(),
                GroupHeaderTemplate = CreateDateHeaderTemplate()
            };
            HomeWorkView.ItemSelected += HomeWorkView_ItemSelected;
            HomeWorkView.ItemTapped += HomeWorkView_ItemTapped;
            listLayout.Children.Add(HomeWorkView);

            nolist = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "No Homework Available",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                IsVisible = false,
                FontSize = ForIdiom(11, 13)
            };
            listLayout.Children.Add(nolist);
            grid.Children.Add(listLayout);

            BoxView divider = new BoxView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = 1,
                BackgroundColor = Color.Gray
            };
            Grid.SetColumn(divider, 1);
            grid.Children.Add(divider);

            StackLayout detailLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(detailLayout, 2);

            StackLayout headerLayout = new StackLayout
            {
                BackgroundColor = (Color)Application.Current.Resources["MainTheme"],
                Margin = new Thickness(0, 1, 0, 0),
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start
            };

            StackLayout userLayout = new StackLayout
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
                ContentType = ContentType.Custom,
                BackgroundColor = Color.White,
                BorderColor = Color.Black,
                InitialsColor = (Color)Application.Current.Resources["AlternateTheme"],
                ShadowColor = Color.Gray,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(3),
                CornerRadius = new Thickness(30),
                HeightRequest = ForIdiom(50, 60),
                WidthRequest = ForIdiom(50, 60)
            };
            userLayout.Children.Add(UserImage);

            StackLayout userTextLayout = new StackLayout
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
                FontSize = ForIdiom(14, 16)
            };
            userTextLayout.Children.Add(UserName);

            SchoolName = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblMediumNavy"],
                VerticalOptions = LayoutOptions.Start,
                FontSize = ForIdiom(10, 12)
            };
            userTextLayout.Children.Add(SchoolName);

            UserGrade = new ResizeableFontLabel
            {
                HorizontalOptions = LayoutOptions.Start,
                LineNumber = 1,
                Style = (Style)Application.Current.Resources["lblSmallNavy"],
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                FontSize = ForIdiom(10, 12)
            };
            userTextLayout.Children.Add(UserGrade);

            userLayout.Children.Add(userTextLayout);
            headerLayout.Children.Add(userLayout);
            detailLayout.Children.Add(headerLayout);

            details = new SfCardView
            {
                Margin = new Thickness(0, 5, 5, 0),
                BackgroundColor = Color.White,
                IsVisible = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            ScrollView detailScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout detailContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            DueDate = new Label
            {
                FontSize = 10,
                Padding = new Thickness(1),
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            detailContent.Children.Add(DueDate);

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

            Grid descriptionGrid = new Grid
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

            StackLayout attachmentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.Transparent,
                Orientation = StackOrientation.Horizontal
            };

            attachement = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(1),
                Margin = new Thickness(1),
                BackgroundColor = Color.LightCyan,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = "Click to view Attached Homework",
                FontAttributes = FontAttributes.Italic,
                TextDecorations = TextDecorations.Underline,
                MaxLines = 1,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = ForIdiom(11, 13)
            };
            TapGestureRecognizer attachedTap = new TapGestureRecognizer();
            attachedTap.Tapped += attached_Tapped;
            attachement.GestureRecognizers.Add(attachedTap);
            attachmentLayout.Children.Add(attachement);

            uploaded = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Padding = new Thickness(1),
                Margin = new Thickness(1),
                BackgroundColor = Color.LightCyan,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "Click to view Uploaded Homework",
                FontAttributes = FontAttributes.Italic,
                TextDecorations = TextDecorations.Underline,
                MaxLines = 1,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                FontSize = ForIdiom(11, 13)
            };
            TapGestureRecognizer uploadedTap = new TapGestureRecognizer();
            uploadedTap.Tapped += uploaded_Tapped;
            uploaded.GestureRecognizers.Add(uploadedTap);
            attachmentLayout.Children.Add(uploaded);
            detailContent.Children.Add(attachmentLayout);

            SfCardView remarksCard = new SfCardView
            {
                Margin = new Thickness(2, 5, 5, 2),
                BackgroundColor = Color.FromRgb(254, 255, 156),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            StackLayout remarksLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            Label remarksTitle = new Label
            {
                FontSize = 16,
                Padding = new Thickness(2),
                Text = "Remarks",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                FontAttributes = FontAttributes.Bold
            };
            remarksLayout.Children.Add(remarksTitle);

            remarks = new Label
            {
                FontSize = 14,
                Padding = new Thickness(2),
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start
            };
            remarksLayout.Children.Add(remarks);

            remarksCard.Content = remarksLayout;
            detailContent.Children.Add(remarksCard);
            detailScroll.Content = detailContent;
            details.Content = detailScroll;
            detailLayout.Children.Add(details);
            grid.Children.Add(detailLayout);

            notap = new Label
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                Text = "Click Homework to view details",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = ForIdiom(11, 13)
            };
            Grid.SetColumn(notap, 2);
            grid.Children.Add(notap);

            Content = grid;
        }

        #region Pdf Section
        /// <summary>
        /// Fetches the URL fully into memory and returns a Uri built from the same string, or null
        /// if anything throws, including a malformed URL or a network error, so callers must treat
        /// null as failure.
        /// </summary>
        private async Task<Uri> DownloadPdfStream(string filename)
        {
            try
            {
                // WebRequest.Create throws for a malformed or unsupported URI, and the catch below
                // turns that into a null result.
                WebRequest webRequest = WebRequest.Create(filename);

                using WebResponse webResponse = await webRequest.GetResponseAsync();

                using var stream = webResponse.GetResponseStream();

                var filestream = new MemoryStream();

                await stream.CopyToAsync(filestream);

                filestream.Position = 0;

                // The loading dialog is hidden on both the success and the failure path, so a
                // dialog shown by the caller closes either way.
                UserDialogs.Instance.HideLoading();
                return new Uri(filename);
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                return null;
            }
        }

        /// <summary>
        /// Downloads the imagestream.
        /// </summary>
        /// <returns>The imagestream.</returns>
        /// <param name="filename">Filename.</param>
        private async Task<ImageSource> DownloadimageStream(string filename)
        {
			try
			{
                // Upper-cases the extension letters in the URL, e.g. extension "jpg" turns
                // "…/hw1.jpg" into "…/hw1.JPG". Replace works on the whole string, so any "jpg",
                // "jpeg" or "png" elsewhere in the path changes too.
                if (extension == "jpg" || extension == "jpeg" || extension == "JPG" || extension == "JPEG")
                {
                    filename = filename.Replace("jpg", "JPG");
                    filename = filename.Replace("jpeg", "JPEG");
                }
                else
                {
                    // Any extension other than the four jpg/jpeg spellings lands here, e.g. "png"
                    // turns "…/a.png" into "…/a.PNG".
                    filename = filename.Replace("png", "PNG");
                    filename = filename.Replace("jpeg", "JPEG");
                }
                WebRequest webRequest = WebRequest.Create(filename);

                using WebResponse webResponse = await webRequest.GetResponseAsync();

                using var stream = webResponse.GetResponseStream();

                var filestream = new MemoryStream();

                await stream.CopyToAsync(filestream);

                // The stream is rewound so the image loader reads from the first byte, and the
                // factory lambda returns this same MemoryStream instance on every call.
                filestream.Position = 0;

                // The dialog is hidden only here; on failure the exception goes to the caller with
                // the dialog still showing.
                UserDialogs.Instance.HideLoading();
                return ImageSource.FromStream(() => filestream);

            }
			catch (Exception ex)
			{
				throw ex;
            }
        }

        #endregion

        /// <summary>
        /// Each row is a card of four auto-height rows inside a badge view. The card binds
        /// allowDownload, homework_upload_date, DueDate, Title, Text, file, hasAttachment,
        /// homework_id, allowUpload and newone on the item. Row 3 stacks the attachment button
        /// (end), the Upload button (start) and the details hint (center) in one cell.
        /// </summary>
        DataTemplate CreateHomeWorkItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid pGrid = new Grid() { HorizontalOptions = LayoutOptions.FillAndExpand };
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });
                pGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                var datesRow = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand, Orientation = StackOrientation.Horizontal, VerticalOptions = LayoutOptions.Start };
                Grid.SetRow(datesRow, 0);
                var uploadDateLabel = new Views.ResizeableFontLabel { LineNumber = 1, LineBreakMode = LineBreakMode.WordWrap, MaxLines = 1, Margin = new Thickness(0, 5, 5, 0), TextColor = Color.Green, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.EndAndExpand, VerticalOptions = LayoutOptions.Start,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                // The upload date is shown only for items whose allowDownload is true; the due
                // date next to it is always shown.
                uploadDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("allowDownload"));
                uploadDateLabel.SetBinding(Label.TextProperty, new Binding("homework_upload_date"));
                var dueDateLabel = new Views.ResizeableFontLabel { LineNumber = 1, Margin = new Thickness(0, 5, 5, 0), HorizontalTextAlignment = TextAlignment.End, HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = Color.Red, VerticalOptions = LayoutOptions.Start, VerticalTextAlignment = TextAlignment.Center,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                dueDateLabel.SetBinding(Label.TextProperty, new Binding("DueDate"));
                datesRow.Children.Add(uploadDateLabel);
                datesRow.Children.Add(dueDateLabel);
                pGrid.Children.Add(datesRow);

                var titleLabel = new Views.ResizeableFontLabel { LineNumber = 1, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.Start, LineBreakMode = LineBreakMode.TailTruncation, TextColor = (Color)Application.Current.Resources["AlternateTheme"], VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 16, Tablet = 16, Phone = 14 }
                };
                Grid.SetRow(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
                pGrid.Children.Add(titleLabel);
                var textLabel = new HtmlLabel
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Margin = new Thickness(0, 0, 0, 10),
                    MaxLines = 1, HorizontalOptions = LayoutOptions.Start, TextColor = Color.Black, VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                Grid.SetRow(textLabel, 2);
                textLabel.SetBinding(Label.TextProperty, new Binding("Text"));
                pGrid.Children.Add(textLabel);


                var attachmentButton = new ImageButton()
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(2),
                    HeightRequest = 35,
                    WidthRequest = 35,
                    Source = (ImageSource)new sollaRia.Extensions.ImageExtension { Source = "Assets.attach.png" }.ProvideValue(null),
                    BackgroundColor = Color.Transparent

                };
                Grid.SetRow(attachmentButton, 3);
                // The item's file value rides along as CommandParameter, so the one click handler
                // shared by all rows can tell which attachment was pressed.
                attachmentButton.SetBinding(ImageButton.CommandParameterProperty, new Binding("file"));
                attachmentButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("hasAttachment"));
                attachmentButton.Clicked += ImageButton_Clicked;
                pGrid.Children.Add(attachmentButton);
                var btnUpload = new Button
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(2),
                    HeightRequest = 40,
                    CornerRadius = 5,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button)),
                    WidthRequest = 100,
                    BackgroundColor = Color.DarkRed,
                    TextColor = Color.White,
                    Text = "Upload"
                };
                Grid.SetRow(btnUpload, 3);
                // homework_id goes along as CommandParameter the same way, so Upload_Clicked can
                // see which homework the pressed button belongs to.
                btnUpload.SetBinding(Button.CommandParameterProperty, new Binding("homework_id"));
                btnUpload.SetBinding(VisualElement.IsVisibleProperty, new Binding("allowUpload"));
                btnUpload.Clicked += Upload_Clicked;
                pGrid.Children.Add(btnUpload);

                var cardCol = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Click to view details",
                    BackgroundColor = Color.LightCyan,

                    TextColor = Color.Black,
                    FontAttributes = FontAttributes.Italic,
                    TextDecorations = TextDecorations.Underline,
                    MaxLines = 1,
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 }
                };
                Grid.SetRow(cardCol, 3);
                pGrid.Children.Add(cardCol);

                SfCardView cardView = new SfCardView
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(5),
                    BackgroundColor = Color.White,
                    Content = pGrid
                };


                // BadgeType None with a green background gives a plain badge at the card's bottom
                // right, and its text is bound to each item's newone.
                var badgeAppIssues = new Syncfusion.XForms.BadgeView.SfBadgeView
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    Content = cardView,
                    BadgeSettings = new Syncfusion.XForms.BadgeView.BadgeSetting
                    {
                        BadgeType = Syncfusion.XForms.BadgeView.BadgeType.None,
                        BadgeAlignment = Syncfusion.XForms.BadgeView.BadgeAlignment.End,
                        BadgePosition = Syncfusion.XForms.BadgeView.BadgePosition.BottomRight,
                        BackgroundColor = Color.Green
                    },
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                badgeAppIssues.SetBinding(Syncfusion.XForms.BadgeView.SfBadgeView.BadgeTextProperty, new Binding { Path = "newone" });
                return new ViewCell
                {
                    View = badgeAppIssues

                };
            });


        }

        /// <summary>
        /// The group header shows the group's Date in a themed card inside a fixed 50-unit cell.
        /// </summary>
        private DataTemplate CreateDateHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var dateLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d
                };
                // This path must match the list's GroupDisplayBinding of "Date" so the header and
                // grouping show the same value.
                dateLabel.SetBinding(Label.TextProperty, "Date");

                var card = new SfCardView
                {
                    Margin = new Thickness(5d, 10d, 5d, 0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = ResolveResourceColor("MainTheme"),
                    Content = dateLabel
                };

                return new ViewCell
                {
                    Height = 50d,
                    View = card
                };
            });
        }

        /// <summary>
        /// Looks the key up in the page's own Resources first and falls back to the application's;
        /// if neither has it, the app-level indexer throws. E.g. "MainTheme" absent from the page
        /// resolves to the app value.
        /// </summary>
        private Color ResolveResourceColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// A popup page that returns true from OnBackgroundClicked, so a tap on the backdrop always
        /// closes it, whatever CloseWhenBackgroundIsClicked is set to.
        /// </summary>
        public class BackPopup : Rg.Plugins.Popup.Pages.PopupPage
        {
			protected override bool OnBackgroundClicked() => true;
        }
    }
}
