/*
 * Shows the signed-in student's header (name, grade, school, and a photo or initials avatar) above
 * a searchable list of book categories. Each time the page appears, the list is first built from
 * the JSON cached under "BookCatagory". Connectivity is then checked, and if the server is
 * reachable the list is replaced with the result of getBookCatagoryService. Both paths build the
 * list the same way: a synthetic "All Categories" entry goes at index 0, categories whose status
 * is zero or less are dropped, and the remaining statuses are summed into the first entry's count.
 * The catagories field holds that list for the search filter, and tapping an entry opens
 * LibraryPage with it.
 */
using Acr.UserDialogs;
using CardViewNetStandard;
using sollaRia.Common;
using sollaRia.Model;
using sollaRia.Services;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.AvatarView;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookCategoryPage : ContentPage
    {
        /// <summary>
        /// Holds the last list built by LoadCatagory, which the search bar filters. It starts
        /// empty, so searching before any load shows nothing.
        /// </summary>
        List<Catagory> catagories = new List<Catagory>();
        public BookCategoryPage()
        {
            InitializeComponent();
            LoadUserData();
        }
        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace. A name with more than two parts is
            // shortened to its first two words, so "A B C" with school id 7 shows "A B - 7".
            var name = App.studentInfo.name.Split();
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
            // A photo value of "avatar.jpg" counts as having no photo, and the avatar falls back
            // to the name's initial.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {

                UserImage.ContentType = ContentType.Custom;
                // On the "renlelio" system the photo path also includes the selected unit ID.
                if (App.systemType.Equals("renlelio"))
                {
                    // The downloaded photo is cached for one day, so repeated visits within that
                    // time reuse the cached image.
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };

                }
                else
                {
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };

                }
            }
            else
            {
                UserImage.ContentType = ContentType.Initials;
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // On phones the avatar is rounded with a radius of 25 on every corner.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so this page cannot be popped that
            // way.
            return true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // LoadCatagory is async void and is not awaited, so the tablet hint and the selection
            // reset below run before loading finishes.
            LoadCatagory();

            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // Clears the selection so a row tapped before navigating away does not stay selected
            // when the page returns.
            CategorylistView.SelectedItem = null;
        }
        private async void LoadCatagory()
        {
            try
            {
                // With no cache, a loading mask is shown instead of a list. Only the network path
                // below hides it.
                if (!string.IsNullOrEmpty(PersistentStorage.Load("BookCatagory")))
                {
                    BookCatagoryModel bookCatagory = JsonConvert.DeserializeObject<BookCatagoryModel>(PersistentStorage.Load("BookCatagory"));
                    if (bookCatagory != null)
                    {
                        // Status is compared case-insensitively. Cached data without "success" is
                        // ignored, and no loading mask is shown in that case.
                        if (bookCatagory.Status.ToLower().Equals("success"))
                        {
                            if (bookCatagory.category.Count > 0)
                            {
                                noList.IsVisible = false;
                                CategorylistView.IsVisible = true;
                                catagories = bookCatagory.category;
                                // Inserting at index 0 puts the "All Categories" entry first, so
                                // the loop below starts at index 1 to skip it.
                                catagories.Insert(0, new Catagory() { id = 0, name = "All Categories", CoverName = "ALL" });
                                int TotalBooks = 0;
                                // After RemoveAt the next element shifts into slot i, and i--
                                // makes the loop examine it. For example, statuses [_,3,0,5]
                                // remove the 0, keep 3 and 5, and total 8.
                                for (int i = 1; i < catagories.Count; i++)
                                {
                                    if (catagories[i].status > 0)
                                    {
                                        // The cover shows the first character of the name. An
                                        // empty name makes Substring throw, which lands in the
                                        // catch below.
                                        catagories[i].CoverName = catagories[i].name.Substring(0, 1);
                                        catagories[i].count = "Total Book(s): " + catagories[i].status;
                                        TotalBooks += catagories[i].status;
                                    }
                                    else
                                    {
                                        catagories.RemoveAt(i);
                                        i--;
                                    }
                                }
                                // The "All Categories" entry shows the sum of all kept statuses,
                                // for example "Total Book(s): 8".
                                catagories[0].count = "Total Book(s): " + TotalBooks;
                                CategorylistView.ItemsSource = catagories;
                            }
                            else
                            {
                                noList.IsVisible = true;
                                CategorylistView.IsVisible = false;
                            }
                            UserDialogs.Instance.HideLoading();
                        }
                    }

                }
                else
                {
                    // This mask stays visible until one of the network-path branches below hides
                    // it.
                    UserDialogs.Instance.ShowLoading("Loading Catagories", MaskType.Black);
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Loading Catagories Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");

            }
            // A device that reports no connection is still treated as online if NetworkHost
            // answers on port 443 within 5000 ms.
            bool networkConnection = CrossConnectivity.Current.IsConnected;
            if (!networkConnection)
            {
                networkConnection = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }

            //If there is network available
            if (networkConnection)
            {
                // Connectivity is read again, and RemoteHost on RemotePort is probed only when the
                // device still reports no connection.
                networkConnection = CrossConnectivity.Current.IsConnected;
                if (!networkConnection)
                {
                    networkConnection = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                //If the server is available
                if (networkConnection)
                {
                    try
                    {

                        // A successful response replaces any list built from the cache. The
                        // response itself is not written back to storage here.
                        var result = await Services.Services.getBookCatagoryService();
                        if (result != null)
                        {
                            if (result.Status.ToLower().Equals("success"))
                            {
                                if (result.category.Count > 0)
                                {
                                    noList.IsVisible = false;
                                    CategorylistView.IsVisible = true;
                                    // The list view is cleared before catagories is pointed at the
                                    // new list and rebound.
                                    CategorylistView.ItemsSource = null;
                                    catagories = result.category;
                                    catagories.Insert(0, new Catagory() { id = 0, name = "All Categories", CoverName = "ALL" });
                                    int TotalBooks = 0;
                                    for (int i = 1; i < catagories.Count; i++)
                                    {
                                        if (catagories[i].status > 0)
                                        {
                                            catagories[i].CoverName = catagories[i].name.Substring(0, 1);
                                            catagories[i].count = "Total Book(s): " + catagories[i].status;
                                            TotalBooks += catagories[i].status;
                                        }
                                        else
                                        {
                                            catagories.RemoveAt(i);
                                            i--;
                                        }
                                    }
                                    catagories[0].count = "Total Book(s): " + TotalBooks;
                                    CategorylistView.ItemsSource = catagories;
                                }
                                else
                                {
                                    noList.IsVisible = true;
                                    CategorylistView.IsVisible = false;
                                }
                                // Loading is hidden on both the empty and non-empty success
                                // branches.
                                UserDialogs.Instance.HideLoading();

                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A non-success response shows the server's Status as the alert
                                // title and its Message as the body. The list already shown from
                                // the cache stays as it was.
                                await DisplayAlert(result.Status, result.Message, "OK!");

                            }

                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Loading Catagories Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Loading Catagories Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");

                    }
                }

                //If the server is not available
                else
                {
                    UserDialogs.Instance.HideLoading();
                    // Reached when the device reports a connection (or the first probe succeeded)
                    // but the second check fails.
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }



            }
            // There is not network connection
            else
            {
                UserDialogs.Instance.HideLoading();
                // Reached when neither the device state nor the first probe shows a network.
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }


        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty or whitespace-only text restores the full list, including the "All Categories"
            // entry.
            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                CategorylistView.ItemsSource = catagories;
                return;
            }
            // The filter is a case-insensitive substring match on name. It is a lazy Where over
            // catagories and is rebuilt on each keystroke. "All Categories" stays in the results
            // only when the search text matches its name.
            CategorylistView.ItemsSource = catagories.Where(i => i.name.ToLower().Contains(e.NewTextValue.ToLower()));
        }

        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            // The keyboard is hidden through the platform implementation of IKeyboardHelper
            // registered with DependencyService.
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }

        private void CategorylistView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The "as" cast yields null for any item that is not a Catagory, and that null is
            // passed on to LibraryPage. The "All Categories" entry passes id 0.
            var catagory = e.ItemData as Catagory;

            // PushAsync is not awaited, so the handler returns before the navigation completes.
            Navigation.PushAsync(new LibraryPage(catagory));
        }

        private void History_Clicked(object sender, EventArgs e)
        {
            // Opens the book history page on the same navigation stack.
            Navigation.PushAsync(new BookHistory());
        }
    }
}
