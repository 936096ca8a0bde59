/*
 * Shows the signed-in student's header and a searchable list of school policies. Tapping a policy
 * opens a popup with its description and, when it has a file, a PDF button that opens the
 * attachment page. The list is filled in two passes: first from the JSON cached under the
 * "SchoolPolicy" key, then from the server once connectivity checks pass. The shared policies list
 * feeds both the list view and the search filter, and the selectedpolicy field carries the tapped
 * item from the tap handler to the PDF button handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.Net.Http;
using Newtonsoft.Json;
using Plugin.Connectivity;
using sollaRia.Model;
using sollaRia.Services;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Pages.Attachment;

namespace sollaRia.Pages
{
    public partial class PolicyPage : ContentPage
    {
        
        /// <summary>
        /// Set by PolicylistView_ItemTapped and read by Pdf_Clicked, so the PDF button opens the
        /// file of the last tapped row rather than the item captured by the popup.
        /// </summary>
        Policy selectedpolicy;
        
        /// <summary>
        /// LoadUserData reads App.studentInfo directly, so that object and its name, photo and
        /// school fields must be set before this page is constructed, or the header code throws.
        /// </summary>
        public PolicyPage()
        {
            InitializeComponent();
            LoadUserData();
        }

        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace; for "Ana Maria Lopez" there are
            // three parts, so the header shows "Ana Maria - " plus the school id, while names of
            // one or two words are shown whole.
            string[] nameParts = App.studentInfo.name.Split();
            if (nameParts.Count() > 2)
            {
                UserName.Text = nameParts[0] + " " + nameParts[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }

            UserGrade.Text = "Grade: "+ App.studentInfo.classs +" "+App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;
            // "avatar.jpg" marks a student without their own photo; only other values are loaded
            // from the server, and the rest get a single-letter initials avatar built from the
            // name.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Custom;
                // For the "renlelio" system type, the photo path also carries the selected unit ID
                // as a folder segment.
                if (App.systemType.Equals("renlelio"))
                {
                    // Cached images stay valid for 24 hours, so a changed photo at the same URL
                    // may not show until the cache expires.
                    UserImage.ImageSource = new UriImageSource() { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(24, 0, 0) };
                }
                else
                {
                    UserImage.ImageSource = new UriImageSource() { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(24, 0, 0) };
                }
            }
            else
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
                UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }

            if (Device.Idiom == TargetIdiom.Phone)
            {
                // A radius of 25 on every corner rounds the avatar on phones.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }

        }

        /// <summary>
        /// On appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // LoadPolicy is async void and is not awaited, so the phone alert below can appear
            // while policies are still loading, and the list reloads every time the page
            // reappears.
            LoadPolicy();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // Clears any highlighted row when the page comes back into view, for example after
            // returning from the attachment page.
            PolicylistView.SelectedItem = null;
        }

        #region Methods

        /// <summary>
        /// Load school policy list
        /// </summary>
        private async void LoadPolicy()
        {
            try
            {
                // The spinner is shown only when no cached copy exists; with a cache, the cached
                // list is shown at once and the network refresh replaces it quietly.
                if (string.IsNullOrEmpty(PersistentStorage.Load("SchoolPolicy")))
                {
                    UserDialogs.Instance.ShowLoading("Loading Policies", MaskType.Black);
                }
                else
                {
                    PolicyModel policyModel = JsonConvert.DeserializeObject<PolicyModel>(PersistentStorage.Load("SchoolPolicy"));
                    if (policyModel != null)
                    {
                        if (policyModel.Status.ToLower().Equals("success"))
                        {
                            if(policyModel.school_policy.Count > 0)
                            {
                                noList.IsVisible = false;
                                SearchBar.IsVisible = true;
                                PolicylistView.IsVisible = true;
                                policies = policyModel.school_policy;
                                // Placeholders are needed because SearchBar_TextChanged calls
                                // title.ToLower(), which would throw on a null title; the popup
                                // also shows the description text as-is.
                                for(int i = 0; i < policies.Count; i++)
                                {
                                    if (string.IsNullOrEmpty(policies[i].title))
                                    {
                                        policies[i].title = "No Title";
                                    }
                                    if (string.IsNullOrEmpty(policies[i].description))
                                    {
                                        policies[i].description = "No Description";
                                    }
                                }
                                PolicylistView.ItemsSource = policies;
                            }
                            else
                            {
                                noList.IsVisible = true;
                                PolicylistView.IsVisible = false;
                                SearchBar.IsVisible = false;
                            }
                            
                            // Nothing is hidden if the cached status is not "success", since no
                            // spinner was shown on this path.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Loading Catagories Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
            }

            // When the device reports no connection, a probe to NetworkHost on port 443 with a
            // 5000 ms timeout decides whether to continue; a failed probe ends in the data-error
            // alert.
            var isReachable = CrossConnectivity.Current.IsConnected;
            if (!isReachable)
            {
                isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (isReachable)
            {
                // The connection flag is read again and, if still false, RemoteHost on RemotePort
                // is probed; only when this second check passes is the server asked for policies,
                // otherwise the server-error alert is shown.
                isReachable = CrossConnectivity.Current.IsConnected;
                if (!isReachable)
                {
                    isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (isReachable)
                {
                    try
                    {
                            
                        PolicyModel policyModel = await Services.Services.getSchoolPolicy();
                        if (policyModel != null)
                        {
                            if (policyModel.Status.ToLower().Equals("success"))
                            {
                                if (policyModel.school_policy.Count > 0)
                                {
                                    noList.IsVisible = false;
                                    SearchBar.IsVisible = true;
                                    PolicylistView.IsVisible = true;
                                    // Clearing ItemsSource first makes the list view drop its old
                                    // source before the freshly fetched list is bound.
                                    PolicylistView.ItemsSource = null;
                                    // Replacing the shared field here also changes what the search
                                    // filter works on, so later searches run against the server
                                    // data rather than the cache.
                                    policies = policyModel.school_policy;
                                    for (int i = 0; i < policies.Count; i++)
                                    {
                                        if (string.IsNullOrEmpty(policies[i].title))
                                        {
                                            policies[i].title = "No Title";
                                        }
                                        if (string.IsNullOrEmpty(policies[i].description))
                                        {
                                            policies[i].description = "No Description";
                                        }
                                    }
                                    PolicylistView.ItemsSource = policies;
                                }
                                else
                                {
                                    noList.IsVisible = true;
                                    PolicylistView.IsVisible = false;
                                    SearchBar.IsVisible = false;
                                }

                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A non-success reply uses the server's Status as the alert title
                                // and its Message as the body, and the cached list already on
                                // screen is left as it was.
                                await DisplayAlert(policyModel.Status, policyModel.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Loading Policies Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Loading Policies Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }

        /// <summary>
        /// Holds the full, unfiltered list. Search results are derived from it and never written
        /// back, so clearing the query can restore everything.
        /// </summary>
        List<Policy> policies = new List<Policy>();

        /// <summary>
        /// SearchBar text changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // An empty or whitespace-only query restores the full list.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                PolicylistView.ItemsSource = policies;
            }
            else
            {
                // Matching is a case-insensitive substring test on the title only, so "dress"
                // matches "School Dress Code" but not a policy that mentions dress only in its
                // description.
                PolicylistView.ItemsSource = policies.Where(i => i.title.ToLower().Contains(e.NewTextValue.ToLower()));
            }
        }

        /// <summary>
        /// SearchBar button pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // Filtering has already happened in SearchBar_TextChanged as the user typed, so the
            // search button only closes the on-screen keyboard through the platform service.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
        #endregion

        /// <summary>
        /// Disabled back button in Android
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the page is not popped.
            return true;

        }

        /// <summary>
        /// Replaced on each call to showInfoDialog; Pdf_Clicked dismisses whichever instance is
        /// current.
        /// </summary>
        Syncfusion.XForms.PopupLayout.SfPopupLayout popupLayout = new Syncfusion.XForms.PopupLayout.SfPopupLayout();

        private void showInfoDialog(Policy item)
        {
            // Dismissing the previous popup first keeps only one policy popup open at a time.
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            popupLayout = new Syncfusion.XForms.PopupLayout.SfPopupLayout();
            popupLayout.PopupView.PopupStyle.HeaderBackgroundColor = Palette.MainTheme;
            popupLayout.PopupView.AnimationMode = Syncfusion.XForms.PopupLayout.AnimationMode.Zoom;
            popupLayout.PopupView.PopupStyle.BorderColor = Palette.MainTheme;
            popupLayout.PopupView.PopupStyle.HeaderFontAttribute = FontAttributes.Bold;
            popupLayout.PopupView.PopupStyle.HeaderTextAlignment = TextAlignment.Start;
            popupLayout.PopupView.PopupStyle.HeaderTextColor = Color.White;
            popupLayout.PopupView.PopupStyle.OverlayColor = Color.Gray;
            popupLayout.PopupView.PopupStyle.OverlayOpacity = 0.7;
            popupLayout.PopupView.HeaderTitle = item.title;
            // Height is sized to the content, so long descriptions grow the popup, and the
            // ScrollView below keeps the content scrollable.
            popupLayout.PopupView.AutoSizeMode = Syncfusion.XForms.PopupLayout.AutoSizeMode.Height;
            popupLayout.PopupView.ShowFooter = false;
            // The width request of 500 sets how wide the description column is inside the popup.
            StackLayout stack1 = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Spacing = 2,
                WidthRequest = 500,
                Padding = 10
            };
            Label labelDetails = new Label()
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                FontSize = 16
            };
            labelDetails.Text = item.description;

            stack1.Children.Add(labelDetails);

            ImageButton pdf = new ImageButton();

            // The button is only given an icon and a click handler when the policy has a file, and
            // only then is it added to the content below.
            if (!string.IsNullOrEmpty(item.file))
            {
                pdf.Source = Helpers.Helpers.GetImageFromResource("Assets/pdf-icon.png");
                pdf.BackgroundColor = Color.Transparent;
                pdf.Clicked += Pdf_Clicked;
                pdf.HorizontalOptions = LayoutOptions.End;
                pdf.VerticalOptions = LayoutOptions.End;
                pdf.Aspect = Aspect.AspectFit;
                pdf.Margin = 10;
                pdf.HeightRequest = 50;
            }

            // The content is built inside the template factory, and the PDF button is appended
            // there after the description label, so it sits below the text.
            DataTemplate dataTemplate1 = new DataTemplate(() =>
            {
             
                if (!string.IsNullOrEmpty(item.file))
                {
                    stack1.Children.Add(pdf);
                }
                ScrollView scrollView = new ScrollView();
                scrollView.Padding = 10;
                scrollView.Content = stack1;
                scrollView.BackgroundColor = Color.White;
                return scrollView;
            });

            popupLayout.PopupView.ContentTemplate = dataTemplate1;
            popupLayout.Show(false);
        }

        private void Pdf_Clicked(object sender, EventArgs e)
        {
            if (popupLayout != null)
            {
                // The popup is closed before navigating so it does not stay over the attachment
                // page.
                popupLayout.Dismiss();
            }
            if (selectedpolicy != null)
            {
                // For a file "rules.pdf", the attachment page gets systemURL +
                // "uploads/school_policy/rules.pdf" as the address and "rules.pdf" as the file
                // name.
                Navigation.PushAsync(new AttachmentPage(App.systemURL + "uploads/school_policy/" + selectedpolicy.file, selectedpolicy.file));
            }
        }

        private void PolicylistView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // ItemData is cast with "as", so a non-Policy item gives null, which is then passed to
            // showInfoDialog.
            Policy details = e.ItemData as Policy;
            selectedpolicy = details;
            // Clearing the selection right away means the row does not stay highlighted and can be
            // tapped again to reopen the popup.
            PolicylistView.SelectedItem = null;
            showInfoDialog(details);
        }
    }
}
