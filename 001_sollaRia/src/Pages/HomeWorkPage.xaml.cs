using System;
using System.Collections.Generic;
using System.Net;
using sollaRia.Models;
using sollaRia.Views;
using Acr.UserDialogs;
using System.IO;
using Xamarin.Forms;
using System.Threading.Tasks;
using Plugin.Connectivity;
using System.Linq;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Cards;
using LabelHtml.Forms.Plugin.Abstractions;
using Xamarin.Essentials;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        List<HomeWorkmodel> homeWorkdetails;
        string path, extension;
        bool loading;

        Grid grid;
        ResizeableFontLabel classtitle;
        ListView HomeWorkView;
        Label nolist;
        SfAvatarView UserImage;
        ResizeableFontLabel UserName;
        ResizeableFontLabel SchoolName;
        ResizeableFontLabel UserGrade;
        SfCardView details;
        Label DueDate;
        Label Title;
        HtmlLabel desc;
        Label desc1;
        Label attachement;
        Label uploaded;
        Label remarks;
        Label notap;

        public HomeWorkPage()
        {
			try
			{
                InitializeComponent();
                
                // An empty or English language setting keeps the English texts set in
                // InitializeComponent.
                if (string.IsNullOrEmpty(AppConstants.Language) || AppConstants.Language == "English")
                {

                }
                else
                {
					UserDialogs.Instance.ShowLoading();
					// Blocks the constructor until the keyword table is loaded, so the lookup at
					// index 477 below reads filled data. The loading dialog is shown first because
					// the UI waits here.
					Task.Run(async () =>
					{
						await Languageservices.Languageservice.GetStringLanguageKeyword();
					}).Wait();
                    nolist.Text = AppConstants.DynamicLanguages[477];
					UserDialogs.Instance.HideLoading();
                }
                // These values come from the logged-in student and school details, which must be
                // set before this page is built.
                SchoolName.Text = AppConstants.schooldetails.SchoolName;
                UserName.Text = AppConstants.StudentLoginDetails.StudentName;
                UserGrade.Text = AppConstants.StudentLoginDetails.GradeClass;
                userimagelogic();

            }
			catch (Exception ex)
			{
                UserDialogs.Instance.HideLoading();
			}
        }

        private static double ForIdiom(double phone, double other)
        {
            // Phones get the first value, while tablets and all other idioms get the second.
            return Device.Idiom == TargetIdiom.Phone ? phone : other;
        }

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
                SelectionMode = ListViewSelectionMode.Single,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = pageBackground,
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Date"),
                SelectedItem = "0",
                ItemTemplate = new DataTemplate(LoadHomeWorkItemTemplate),
                GroupHeaderTemplate = new DataTemplate(LoadHomeWorkGroupHeaderTemplate)
            };
            HomeWorkView.ItemSelected += HomeWorkView_ItemSelected;
            HomeWorkView.ItemTapped += AgendaView_ItemTapped;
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

        async void userimagelogic()
        {
			try
			{
                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        UserImage.ImageSource = AppConstants.StudentLoginDetails.StudentProfile;
                        break;

                    case Device.iOS:
                        UserImage.ImageSource = AppConstants.StudentLoginDetails.StudentProfile;
                        break;
                }
            }
			catch (Exception ex)
			{
                
			}
           
        }
        private void HomeWorkView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
			try
			{
                // Clearing the selection below raises this event again with null. This return
                // stops that second pass.
                if (e.SelectedItem == null)
                {
                    return;
                }
                ((ListView)sender).SelectedItem = null;
            }
			catch (Exception ex)
			{
                
			}
          
        }
        protected override void OnAppearing()
        {
           
			try
			{
                // Runs the fetch only on the first appearance. The flag is set before the queued
                // work runs, so returning to the page does not reload the list.
                if (!loading)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        base.OnAppearing();
                        await GetHomeWork();
                    });
                    loading = true;
                }
            }
			catch (Exception ex)
			{
                
			}
        }

        /// <summary>
        /// List item tap event; clears the selection.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AgendaView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
			try
			{
                // Tapping clears the selection, so the same row can be tapped again and still
                // raise the event.
                HomeWorkmodel homeWorkmodel = (HomeWorkmodel)e.Item;
                ((ListView)sender).SelectedItem = null;
            }
			catch (Exception ex)
			{
                
			}
            
        }

        /// <summary>
        /// Click event to show the details card with the description.
        /// </summary>
        private void descclick_Tapped(object sender, System.EventArgs e)
        {
			try
			{
                details.IsVisible = true;
                // Gives the card a fixed size when it is shown from the description tap.
                details.HeightRequest = 100;
                details.WidthRequest = 300;
                desc.IsVisible = true;
                desc1.IsVisible = false;
                description.IsVisible = false;
            }
			catch (Exception ex)
			{
                
			}
           
        }

        /// <summary>
        /// Async method to get the homework details from the API.
        /// </summary>
        /// <returns>The home work.</returns>
        async public Task GetHomeWork()
        {
			try
			{
                UserDialogs.Instance.ShowLoading();
                if (CrossConnectivity.Current.IsConnected)
                {
                    HomeWorkModel homeWorkmodel = new HomeWorkModel();
                    homeWorkmodel.Studentid = AppConstants.StudentLoginDetails.StudentID;
                    LookupService lookupService = new LookupService();
                    homeWorkdetails = await lookupService.GetStudentHomeWorkDetails(homeWorkmodel);
					// Takes the group with the latest due date, only to decide whether the
					// empty-list label shows. An empty result from the service gives an empty
					// sequence through the ?? fallback, so the label appears instead of an
					// exception.
					IEnumerable<HomeWorkmodel> dailyHomework = homeWorkdetails
					   .OrderByDescending(list => list.HWDetails.DueDate)
					   .GroupBy(x => x.HWDetails.DueDate)
					   .FirstOrDefault()?
					   .Select(x => x) ?? Enumerable.Empty<HomeWorkmodel>();

					if (dailyHomework.Any())
					{
						nolist.IsVisible = false;
					}
					else
					{
						nolist.IsVisible = true;
					}
                    // Due dates are converted to local time after the grouping above, so that
                    // check used the unconverted values. Items with null HWDetails keep their date
                    // untouched.
                    foreach (var item in homeWorkdetails)
                    {
                        if (item.HWDetails != null)
                        {
                            item.HWDetails.DueDate = AppConstants.GetLocalDateTime(item.HWDetails.DueDate);
                        }
                    }
                    HomeWorkView.ItemsSource = homeWorkdetails;
                }
                UserDialogs.Instance.HideLoading();
            }
			catch (Exception ex)
			{
                UserDialogs.Instance.HideLoading();
			}
        }

        /// <summary>
        /// Uploaded homeworks click event
        /// </summary>
        private async void uploaded_Tapped(object sender, System.EventArgs e)
        {
			try
            {
                
                attached.IsVisible = false;
                SelectedimageFrm.IsVisible = false;
                galleryimage.Source = null;
                gallerypdf.Source = null;
                UserDialogs.Instance.ShowLoading();
                HomeWorkmodel homeWorkmodel = (HomeWorkmodel)((Label)sender).BindingContext;
                string path = homeWorkmodel.HWDetails.HomeWorkAttachment;
                // The extension is everything after the last dot, for example "x/y/task.pdf" gives
                // "pdf". A path with no dot yields the whole path. It is kept in a field because
                // DownloadimageStream reads it to choose its renaming.
                extension = path.Substring(path.LastIndexOf('.') + 1);
                // Only all-lowercase or all-uppercase "pdf" is matched. Any other extension goes
                // to the image branch.
                if (extension == "pdf" || extension == "PDF")
                {
                    galleryimage.IsVisible = false;
                    gallerypdf.IsVisible = true;
                    // Result blocks until the download finishes. On failure the download returns
                    // null, and the viewer gets no address. The loading dialog is hidden inside
                    // the download method.
                    gallerypdf.Uri = Task.Run(async () => await DownloadPdfStream(path))?.Result;
                    PopUp.IsVisible = true;
                }
                else
                {
                    galleryimage.IsVisible = true;
                    gallerypdf.IsVisible = false;
                    galleryimage.Source = Task.Run(async () => await DownloadimageStream(path))?.Result;
                    PopUp.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Attached homeworks click event
        /// </summary>
        private async void attached_Tapped(object sender, System.EventArgs e)
        {
			try
			{
                
                attached.IsVisible = false;
                SelectedimageFrm.IsVisible = false;
                galleryimage.Source = null;
                gallerypdf.Source = null;
                UserDialogs.Instance.ShowLoading();
                // The label's binding context must be a HomeWorkmodel with HWDetails set.
                // Otherwise the cast or the path read throws and only the dialog is hidden.
                HomeWorkmodel homeWorkmodel = (HomeWorkmodel)((Label)sender).BindingContext;
                string path = homeWorkmodel.HWDetails.Attachment;
                // Attached and uploaded files use the same branching. Only the source property
                // differs: Attachment here, HomeWorkAttachment in uploaded_Tapped.
                extension = path.Substring(path.LastIndexOf('.') + 1);
                if (extension == "pdf" || extension == "PDF")
                {
                    galleryimage.IsVisible = false;
                    gallerypdf.IsVisible = true;
                    gallerypdf.Uri = Task.Run(async () => await DownloadPdfStream(path))?.Result;
                    PopUp.IsVisible = true;
                }
                else
                {
                    galleryimage.IsVisible = true;
                    gallerypdf.IsVisible = false;
                    galleryimage.Source = Task.Run(async () => await DownloadimageStream(path))?.Result;
                    PopUp.IsVisible = true;
                }
            }
			catch (Exception ex)
			{
                UserDialogs.Instance.HideLoading();
            }
        }

        #region Pdf Section
        private async Task<Uri> DownloadPdfStream(string filename)
        {
            try
            {
                WebRequest webRequest = WebRequest.Create(filename);

                WebResponse webResponse = await webRequest.GetResponseAsync();

                var stream = webResponse.GetResponseStream();

                var filestream = new MemoryStream();

                await stream.CopyToAsync(filestream);

                filestream.Position = 0;

                UserDialogs.Instance.HideLoading();
                // Returns the original address, not the copied stream, so the viewer loads the
                // file from the web itself. The download here only succeeds when the address is
                // reachable.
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
                // Replace works on the whole address, not just the ending. For example,
                // "a/jpgs/b.jpg" becomes "a/JPGs/b.JPG".
                if (extension == "jpg" || extension == "jpeg" || extension == "JPG" || extension == "JPEG")
                {
                    filename = filename.Replace("jpg", "JPG");
                    filename = filename.Replace("jpeg", "JPEG");
                }
                else
                {
                    filename = filename.Replace("png", "PNG");
                    filename = filename.Replace("jpeg", "JPEG");
                }
                WebRequest webRequest = WebRequest.Create(filename);

                WebResponse webResponse = await webRequest.GetResponseAsync();

                var stream = webResponse.GetResponseStream();

                var filestream = new MemoryStream();

                await stream.CopyToAsync(filestream);

                filestream.Position = 0;

                UserDialogs.Instance.HideLoading();
                // The factory returns the same MemoryStream on every call. Position was reset to 0
                // above so reading starts at the beginning.
                return ImageSource.FromStream(() => filestream);

            }
			catch (Exception ex)
			{
				// Rethrown to the tap handler. There it arrives wrapped by Result and is caught,
				// which hides the loading dialog.
				throw ex;
            }
        }


        private void closeiamg_Clicked(object sender, EventArgs e)
        {
			try
			{
                // Closing also drops both sources, so the next open does not briefly show the
                // previous file.
                PopUp.IsVisible = false;
                galleryimage.Source = null;
                gallerypdf.Source = null;
            }
			catch (Exception ex)
			{
                
			}
           
        }

        #endregion


        public class BackPopup : Rg.Plugins.Popup.Pages.PopupPage
        {
			/// <summary>
			/// Returning true lets a tap outside the popup close it.
			/// </summary>
			protected override bool OnBackgroundClicked() => true;
        }
    }
}
