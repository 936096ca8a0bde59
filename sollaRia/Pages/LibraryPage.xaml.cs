/*
 * Shows the books of one category for the signed-in student, with a header filled from
 * App.studentInfo, a searchable list, and popups for book details and book requests. GetBooks
 * first fills the list from JSON cached in PersistentStorage under "Books_" plus the category id.
 * If the connectivity checks pass, it then fetches fresh data from the service and refills the
 * list; both passes turn each book's status and available_copy into a label, a color and a flag
 * for the request button. Tapping a book stores it in selected_book, which GetBookInfo,
 * ReturnDate_DateSelected and Pdf_Clicked read and Button_Clicked sets again. For issued or
 * requested books, GetBookInfo loads the details into bookinfo before showInfoDialog builds the
 * popup. The popupLayout field holds the current popup, and each opener dismisses the old one
 * before replacing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Xamarin.Forms;
using sollaRia.Model;
using sollaRia.Models;
using Acr.UserDialogs;
using Xamarin.Forms.Xaml;
using sollaRia.Extensions;
using sollaRia.Common;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Border;
using DLToolkit.Forms.Controls;
using Syncfusion.XForms.PopupLayout;
using sollaRia.Helpers;
using Xamarin.Essentials;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LibraryPage : ContentPage
    {
        /// <summary>
        /// The popup currently on screen, or null before the first one opens; Button_Clicked and
        /// Pdf_Clicked dismiss it before moving on.
        /// </summary>
        SfPopupLayout popupLayout;
        /// <summary>
        /// Set on a list tap and again in Button_Clicked, cleared after a successful request. While
        /// it is set, the cached pass of GetBooks labels the book with the same id "Requested".
        /// </summary>
        Book selected_book;
        public LibraryPage(Catagory cat)
        {
            InitializeComponent();
            // The header depends only on App.studentInfo, so it is filled before any book loading
            // starts.
            LoadUserData();
            
            // GetBooks uses selected_catagory.id for its cache key and its service argument, so
            // the category must be assigned first. GetBooks is not awaited here, so the
            // constructor returns while loading continues.
            selected_catagory = cat;
            GetBooks();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // OnAppearing can run more than once, and the tablet hint shows on a phone each time
            // it does.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
        }
        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace. A name of more than two words keeps
            // only the first two: "First Middle Last" with school_id 42 shows "First Middle - 42",
            // while "First Last" shows "First Last - 42".
            string[] username = App.studentInfo.name.Split();
            if (username.Count() > 2)
            {
                UserName.Text = username[0] + " " + username[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }
            // Shows class and section separated by a space, for example "Grade: 5 B".
            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;
            // A photo value of "avatar.jpg" means there is no own photo, so the else branch shows
            // initials instead.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Image;
                // When App.systemType equals "renlelio", the photo URL inserts App.SelectedUnitID
                // and a slash between studentphotoURL and the file name. Otherwise the file sits
                // directly under studentphotoURL. In both cases the image is cached for one day.
                if (App.systemType.Equals("renlelio"))
                {
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = TimeSpan.FromDays(1)
                    };
                }
                else
                {
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = TimeSpan.FromDays(1)
                    };
                }

            }
            else
            {
                // The fallback avatar shows a single initial taken from the student's name.
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
                UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }
            if(Device.Idiom == TargetIdiom.Phone)
            {
                // A radius of 25 on all four corners rounds the avatar on phones.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
            
        }
        /// <summary>
        /// Holds the books from the most recent successful load. The search handlers filter it, and
        /// Button_Clicked looks up the chosen id in it.
        /// </summary>
        List<Book> books = new List<Book>();
        async Task GetBooks()
        {
            // Clearing the source first means the previous category's or previous load's items do
            // not stay visible while this load runs.
            booklistView.ItemsSource = null;
            try
            {
                // The cache key is "Books_" plus the category id, so category 5 reads "Books_5".
                // With no cached value, the loading mask is shown and only the network pass below
                // can fill the list and hide the mask.
                if (string.IsNullOrEmpty(PersistentStorage.Load("Books_" + selected_catagory.id)))
                {
                    UserDialogs.Instance.ShowLoading("Loading Books", MaskType.Black);
                }
                else
                {
                    // Cached JSON whose Status is not "success" (compared case-insensitively)
                    // leaves the list untouched, and the mask stays in that case too.
                    BooksModel model = JsonConvert.DeserializeObject<BooksModel>(PersistentStorage.Load("Books_" + selected_catagory.id));

                    if (model != null && model.Status.ToLower().Equals("success"))
                    {
                        // An empty book list hides the list view and shows the noList placeholder
                        // instead.
                        if (model.book.Count > 0)
                        {
                            noList.IsVisible = false;
                            booklistView.IsVisible = true;
                            books = model.book;
                            // Each book is changed in place. Deserialization creates fresh objects
                            // on every call, so the "Author: " prefix is added once per load
                            // rather than piling up.
                            foreach (var item in books)
                            {
                                // ind is the visited item's position, so books[ind] is the element
                                // being prepared.
                                var ind = books.IndexOf(item);
                                if (string.IsNullOrEmpty(item.author))
                                {
                                    books[ind].author = "Author: N/A";
                                }
                                else
                                {
                                    books[ind].author = "Author: " + item.author;
                                }
                                // A cover URL joins systemURL, the model's path and the book's
                                // photo file. A book without a photo gets the bundled nocover.jpg.
                                if (!string.IsNullOrEmpty(item.photo))
                                {
                                    books[ind].CoverIcon = new UriImageSource
                                    {
                                        Uri = new Uri(App.systemURL + model.path + books[ind].photo),
                                        CachingEnabled = true,
                                        CacheValidity = TimeSpan.FromDays(1)
                                    };
                                }
                                else
                                {
                                    books[ind].CoverIcon = Helpers.Helpers.GetImageFromResource("Assets/nocover.jpg");
                                }
                                // The branches are checked in order and the first match wins. With
                                // available_copy "0" and an empty status, the book shows red "Not
                                // Available". With "0" and status "return", it shows the same. A
                                // book matching selected_book shows blue "Requested". Status
                                // "request" also shows "Requested", and "issue" shows green
                                // "Issued", even when available_copy is "0". Anything else shows
                                // no label and the request button.
                                if (books[ind].available_copy.Equals("0") && string.IsNullOrEmpty(books[ind].status))
                                {
                                    books[ind].stock = true;
                                    books[ind].LabelText = "Not Available";
                                    books[ind].LabelColor = Color.Red.ToHex().ToString();
                                    books[ind].stockButton = false;
                                }
                                else if (books[ind].available_copy.Equals("0") && books[ind].status.Equals("return"))
                                {
                                    books[ind].stock = true;
                                    books[ind].LabelText = "Not Available";
                                    books[ind].LabelColor = Color.Red.ToHex().ToString();
                                    books[ind].stockButton = false;
                                }
                                else if (selected_book != null && books[ind].id.ToString().ToLower().Equals(selected_book.id.ToString()))
                                {
                                    books[ind].stock = true;
                                    books[ind].LabelText = "Requested";
                                    books[ind].LabelColor = Color.Blue.ToHex().ToString();
                                    books[ind].stockButton = false;
                                }
                                else if (books[ind].status.ToLower().Equals("request"))
                                {
                                    books[ind].stock = true;
                                    books[ind].LabelText = "Requested";
                                    books[ind].LabelColor = Color.Blue.ToHex().ToString();
                                    books[ind].stockButton = false;

                                }
                                else if (books[ind].status.ToLower().Equals("issue"))
                                {
                                    books[ind].stock = true;
                                    books[ind].LabelText = "Issued";
                                    books[ind].LabelColor = Color.Green.ToHex().ToString();
                                    books[ind].stockButton = false;
                                }
                                else
                                {
                                    // Only this branch sets stockButton to true, marking the book
                                    // as free to request.
                                    books[ind].stock = false;
                                    books[ind].LabelText = "";
                                    books[ind].LabelColor = Color.Black.ToHex().ToString();
                                    books[ind].stockButton = true;
                                }
                            }
                            // Reapplies the current search text, so a reload keeps the filter: a
                            // case-insensitive substring match on the title.
                            if (string.IsNullOrWhiteSpace(SearchBar.Text))
                            {
                                booklistView.ItemsSource = books;
                            }
                            else
                            {
                                booklistView.ItemsSource = books.Where(i =>
                                                                    i.title.ToLower().Contains(SearchBar.Text.ToLower()));
                            }
                        }
                        else
                        {
                            noList.IsVisible = true;
                            booklistView.IsVisible = false;
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }

            }
            catch (Exception ex)
            {
                // A failure in the cached pass is reported, but execution still falls through to
                // the network pass below.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Loading Books Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
            }
            // Because each check starts with IsConnected, a connected device passes both checks
            // without probing anything. Offline, the first check probes NetworkHost on port 443;
            // if that fails, DataErrorMessage is shown. The second check probes RemoteHost on
            // RemotePort; if that fails, ServerErrorMessage is shown.
            if (CrossConnectivity.Current.IsConnected ||
                await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443))
            {
                if (CrossConnectivity.Current.IsConnected ||
                    await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort))
                {
                    try
                    {
                        // The service takes the category id as a string and returns the same
                        // BooksModel shape that the cache holds.
                        BooksModel model = await Services.Services.getBookService(selected_catagory.id.ToString());

                        if (model != null)
                        {
                            if (model.Status.ToLower().Equals("success"))
                            {
                                if (model.book.Count > 0)
                                {
                                    noList.IsVisible = false;
                                    booklistView.IsVisible = true;
                                    // Fresh server data replaces the cached list. It uses the same
                                    // status mapping but without the selected_book check, so the
                                    // server's status alone decides each label.
                                    books = model.book;
                                    foreach (var item in books)
                                    {
                                        var ind = books.IndexOf(item);
                                        if (string.IsNullOrEmpty(item.author))
                                        {
                                            books[ind].author = "Author: N/A";
                                        }
                                        else
                                        {
                                            books[ind].author = "Author: " + item.author;
                                        }
                                        if (!string.IsNullOrEmpty(item.photo))
                                        {
                                            books[ind].CoverIcon = new UriImageSource
                                            {
                                                Uri = new Uri(App.systemURL + model.path + books[ind].photo),
                                                CachingEnabled = true,
                                                CacheValidity = TimeSpan.FromDays(1)
                                            };
                                        }
                                        else
                                        {
                                            books[ind].CoverIcon = Helpers.Helpers.GetImageFromResource("Assets/nocover.jpg");
                                        }
                                        if (books[ind].available_copy.Equals("0") && string.IsNullOrEmpty(books[ind].status))
                                        {
                                            books[ind].stock = true;
                                            books[ind].LabelText = "Not Available";
                                            books[ind].LabelColor = Color.Red.ToHex().ToString();
                                            books[ind].stockButton = false;
                                        }
                                        else if (books[ind].available_copy.Equals("0") && books[ind].status.Equals("return"))
                                        {
                                            books[ind].stock = true;
                                            books[ind].LabelText = "Not Available";
                                            books[ind].LabelColor = Color.Red.ToHex().ToString();
                                            books[ind].stockButton = false;
                                        }
                                        else if (books[ind].status.ToLower().Equals("request"))
                                        {
                                            books[ind].stock = true;
                                            books[ind].LabelText = "Requested";
                                            books[ind].LabelColor = Color.Blue.ToHex().ToString();
                                            books[ind].stockButton = false;

                                        }
                                        else if (books[ind].status.ToLower().Equals("issue"))
                                        {
                                            books[ind].stock = true;
                                            books[ind].LabelText = "Issued";
                                            books[ind].LabelColor = Color.Green.ToHex().ToString();
                                            books[ind].stockButton = false;
                                        }
                                        else
                                        {
                                            books[ind].stock = false;
                                            books[ind].LabelText = "";
                                            books[ind].LabelColor = Color.Black.ToHex().ToString();
                                            books[ind].stockButton = true;
                                        }
                                    }
                                    // Setting the source to null and then back forces the list to
                                    // rebind. This pass does not apply the search text, so the
                                    // full list shows until the search box changes.
                                    booklistView.ItemsSource = null;
                                    booklistView.ItemsSource = books;
                                }
                                else
                                {
                                    noList.IsVisible = true;
                                    booklistView.IsVisible = false;
                                }
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A non-success response shows the server's own Status as the
                                // title and its Message as the body.
                                await DisplayAlert(model.Status, model.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Loading Books Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Loading Books Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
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
        /// Starts as an empty Catagory; the constructor replaces it with the category passed in.
        /// </summary>
        Catagory selected_catagory = new Catagory();
        /// <summary>
        /// Details of the last loaded issued or requested book. showInfoDialog reads its dates and
        /// comments, so it must be filled before the dialog opens for such a book.
        /// </summary>
        BookInfo bookinfo = new BookInfo();
        /// <summary>
        /// Uses the same cache-then-network pattern as GetBooks, keyed "BookInfo_" plus
        /// selected_book.id. The caller sets selected_book to the same book as item. Each
        /// successful pass calls showInfoDialog, so with a cache hit the dialog opens twice, and
        /// the second call dismisses and replaces the first.
        /// </summary>
        async Task GetBookInfo(Book item)
        {
            try
            {
                if (string.IsNullOrEmpty(PersistentStorage.Load("BookInfo_" + selected_book.id)))
                {
                    UserDialogs.Instance.ShowLoading("Loading Book Info", MaskType.Black);
                }
                else
                {
                    BookInfoModel model = JsonConvert.DeserializeObject<BookInfoModel>(PersistentStorage.Load("BookInfo_" + selected_book.id));
                    if (model != null && model.Status.ToLower().Equals("success"))
                    {
                        // A cached entry without book_info opens no dialog from the cache; the
                        // network pass can still open one.
                        if (model.book_info != null)
                        {
                            bookinfo = model.book_info;
                            showInfoDialog(item);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Loading Books Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
            }
            if (CrossConnectivity.Current.IsConnected ||
                await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443))
            {
                if (CrossConnectivity.Current.IsConnected ||
                    await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort))
                {
                    try
                    {
                        // The service takes the book id as a string; on "success", book_info is
                        // used as returned.
                        BookInfoModel model = await Services.Services.GetBookInfoService(selected_book.id.ToString());
                        if (model != null)
                        {
                            if (model.Status.ToLower().Equals("success"))
                            {
                                bookinfo = model.book_info;
                                showInfoDialog(item);
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(model.Status, model.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Loading Books Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Loading Books Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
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
        /// An empty or whitespace-only search restores the full list. Otherwise titles are matched
        /// case-insensitively by substring, so "har" matches "Harbor Tales". Where returns a lazy
        /// sequence that is evaluated when the list reads it.
        /// </summary>
        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (string.IsNullOrWhiteSpace(e.NewTextValue))
            {
                booklistView.ItemsSource = books;
            }
            else
            {
                booklistView.ItemsSource = books.Where(i =>
                                                    i.title.ToLower().Contains(e.NewTextValue.ToLower()));
            }
        }
        /// <summary>
        /// Hides the on-screen keyboard through the platform's IKeyboardHelper implementation,
        /// which DependencyService resolves.
        /// </summary>
        private void SearchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            DependencyService.Get<IKeyboardHelper>().HideKeyboard();
        }
        /// <summary>
        /// The dialog returns true only for "Yes". On confirmation, the detail popup is closed, the
        /// book is looked up, and the request is sent.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Alert!", "Are you sure you want to Request this book?", "Yes", "No!"))
            {
                if (popupLayout != null)
                {
                    popupLayout.Dismiss();
                }
                // The button's CommandParameter holds the book id set in showInfoDialog, so 17
                // becomes "17" and parses back to 17. First throws if no book in the list has that
                // id.
                selected_book = books.First(item => item.id == int.Parse((sender as Button).CommandParameter.ToString()));
                // Called directly with null arguments, because the handler ignores sender and e
                // and reads only selected_book.
                ReturnDate_DateSelected(null, null);
            }
        }
        /// <summary>
        /// Also wired as the DatePicker's DateSelected handler in showDialog. The picked date is
        /// not passed on; only selected_book's id is sent to the request service.
        /// </summary>
        private async void ReturnDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Takes selected_book into a local before the awaits, so the request uses the book
            // that was chosen when the call began.
            var item = selected_book;

            if (CrossConnectivity.Current.IsConnected ||
                await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443))
            {
                if (CrossConnectivity.Current.IsConnected ||
                    await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort))
                {
                    try
                    {
                        // The mask is shown only after both connectivity checks pass.
                        UserDialogs.Instance.ShowLoading("Requesting Book", MaskType.Black);

                        Response response = await Services.Services.RequestBookService(item.id.ToString());

                        if (response != null)
                        {
                            if (response.Status.ToLower().Equals("success"))
                            {
                                // The list is reloaded before selected_book is cleared, so the
                                // cached pass of GetBooks can still mark the just-requested book
                                // "Requested" even if the cached JSON predates the request.
                                await GetBooks();
                                selected_book = null;
                                if (popupLayout != null)
                                {
                                    popupLayout.Dismiss();
                                }
                                // GetBooks may already have hidden the mask; hiding it again keeps
                                // the state consistent.
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(response.Status, response.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Issue Books Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Issue Books Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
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
                // No mask has been shown on this path, so only the alert is needed.
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }
        /// <summary>
        /// Returning true tells Xamarin.Forms the press was handled, so the hardware back button
        /// does not leave this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Opens a popup with a date picker whose earliest selectable date is today. Choosing a
        /// date runs ReturnDate_DateSelected, which requests selected_book.
        /// </summary>
        private void showDialog()
        {
            // The format "MMMM dd, yyyy" shows the full month name, a two-digit day and a
            // four-digit year. MinimumDate uses today's date without the time, so today itself can
            // be picked.
            DatePicker popupContent = new DatePicker
            {
                Format = "MMMM dd, yyyy",
                MinimumDate = DateTime.Now.Date,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = 10
            };

            popupContent.DateSelected += ReturnDate_DateSelected;
            // Only one popup is kept: the previous one is dismissed before the field is
            // overwritten.
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            popupLayout = new SfPopupLayout();
            popupLayout.PopupView.PopupStyle.HeaderBackgroundColor = Palette.MainTheme;
            popupLayout.PopupView.AnimationMode = AnimationMode.Zoom;
            popupLayout.PopupView.PopupStyle.BorderColor = Palette.MainTheme;
            popupLayout.PopupView.PopupStyle.HeaderFontAttribute = FontAttributes.Bold;
            popupLayout.PopupView.PopupStyle.HeaderTextAlignment = TextAlignment.Start;
            popupLayout.PopupView.PopupStyle.HeaderTextColor = Xamarin.Forms.Color.White;
            popupLayout.PopupView.PopupStyle.OverlayColor = Xamarin.Forms.Color.Gray;
            popupLayout.PopupView.PopupStyle.OverlayOpacity = 0.7;
            popupLayout.PopupView.HeaderTitle = "Select Return Date";
            // A fixed height of 100 is enough to fit the single picker row under the header.
            popupLayout.PopupView.HeightRequest = 100;
            popupLayout.PopupView.ShowFooter = false;
            // The template hands back the same picker instance each time, so its DateSelected
            // subscription from above stays attached.
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                return popupContent;
            });
            popupLayout.PopupView.ContentTemplate = dataTemplate;
            popupLayout.Show();
        }
        /// <summary>
        /// The tapped book becomes selected_book. Issued or requested books (status compared
        /// lower-cased) need bookinfo, so GetBookInfo loads it and opens the dialog. Other books
        /// open the dialog straight away.
        /// </summary>
        private async void booklistView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            Book item = e.ItemData as Book;
            selected_book = item;
            if (item.status.ToLower().Equals("issue") || item.status.ToLower().Equals("request"))
            {
                await GetBookInfo(item);
            }
            else
            {
                showInfoDialog(item);
            }
        }
        /// <summary>
        /// Builds the detail popup as a two-column grid: the cover on the left and text on the
        /// right. Issued or requested books get dates and comments from bookinfo. Other books that
        /// still have copies get an Issue Book button. A PDF icon is added when the book has a
        /// link.
        /// </summary>
        private void showInfoDialog(Book item)
        {
            // item.author already carries the "Author: " prefix added by GetBooks.
            Label label = new Label
            {
                FontSize = 18,
                Text = item.author,
                BackgroundColor = Color.Transparent,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            StackLayout mainStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Spacing = 2,
                WidthRequest = 500,
                Padding = 10
            };

            mainStackLayout.Children.Add(label);
            // Starts as an unconfigured Button. It is replaced only when copies are available, and
            // the template adds it under that same condition.
            Button issuebook = new Button();
            if (item.status.ToLower().Equals("issue") || item.status.ToLower().Equals("request"))
            {
                // Dates that are empty or "0000-00-00" are skipped; "0000-00-00" is not a valid
                // DateTime and Convert.ToDateTime could not parse it.
                if (!string.IsNullOrEmpty(bookinfo.request_date) && !bookinfo.request_date.Equals("0000-00-00"))
                {
                    // TextType.Html makes the label render the <b> tags; the date is shown in the
                    // "MMMM dd, yyyy" form.
                    Label rd = new Label
                    {
                        FontSize = 16,
                        TextType = TextType.Html,
                        Text = "<b>Request Date: </b>&#7;" + Convert.ToDateTime(bookinfo.request_date).ToString("MMMM dd, yyyy"),
                        BackgroundColor = Color.Transparent,
                        TextColor = Color.Black,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Start
                    };
                    mainStackLayout.Children.Add(rd);
                }
                // A requested book shows when its request expires. An issued book shows its issue
                // date and return due date instead.
                if (item.status.ToLower().Equals("request"))
                {
                    if (!string.IsNullOrEmpty(bookinfo.expiry_date) && !bookinfo.expiry_date.Equals("0000-00-00"))
                    {
                        // The expiry line is red to set it apart from the black request date.
                        Label ed = new Label
                        {
                            FontSize = 16,
                            TextType = TextType.Html,
                            Text = "<b>Request Expire: </b>&#2;" + Convert.ToDateTime(bookinfo.expiry_date).ToString("MMMM dd, yyyy"),
                            BackgroundColor = Color.Transparent,
                            TextColor = Color.Red,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Start
                        };
                        mainStackLayout.Children.Add(ed);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(bookinfo.issue_date) && !bookinfo.issue_date.Equals("0000-00-00"))
                    {
                        Label id = new Label
                        {
                            FontSize = 16,
                            TextType = TextType.Html,
                            Text = "<b>Issue Date: </b>&#8;" + Convert.ToDateTime(bookinfo.issue_date).ToString("MMMM dd, yyyy"),
                            BackgroundColor = Color.Transparent,
                            TextColor = Color.Black,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Start
                        };
                        mainStackLayout.Children.Add(id);
                    }
                    if (!string.IsNullOrEmpty(bookinfo.return_date) && !bookinfo.return_date.Equals("0000-00-00"))
                    {
                        // The return due date is red, like the request expiry, to mark a deadline.
                        Label rd = new Label
                        {
                            FontSize = 16,
                            TextType = TextType.Html,
                            Text = "<b>Return Due Date: </b>&#7;" + Convert.ToDateTime(bookinfo.return_date).ToString("MMMM dd, yyyy"),
                            BackgroundColor = Color.Transparent,
                            TextColor = Color.Red,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.Start
                        };
                        mainStackLayout.Children.Add(rd);
                    }
                }

                Label cd = new Label
                {
                    FontSize = 16,
                    TextType = TextType.Html,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // An empty comment is replaced inside bookinfo itself, so the stored object keeps
                // "No comments" afterwards.
                if(string.IsNullOrEmpty(bookinfo.comments))
                {
                    bookinfo.comments = "No comments";
                }
                // The comment text follows an underlined bold heading and a line break. Because
                // the label renders HTML, any markup inside the comments is rendered too.
                cd.Text = "<b><u>Comments</u> </b>" + "<br>" + bookinfo.comments;
                mainStackLayout.Children.Add(cd);
            }
            else 
            {
                // available_copy is a string compared with "0", so a value such as "2" shows the
                // Issue Book button.
                if (!item.available_copy.Equals("0"))
                {
                    // CommandParameter carries the book id that Button_Clicked parses back to find
                    // the book.
                    issuebook = new Button
                    {
                        Text = "Issue Book",
                        BackgroundColor = Color.Green,
                        CornerRadius = 2,
                        Margin = 10,
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        CommandParameter = item.id
                    };
                    // Removing before adding guarantees a single subscription; on a brand-new
                    // Button the removal has no effect.
                    issuebook.Clicked -= Button_Clicked;
                    issuebook.Clicked += Button_Clicked;
                    issuebook.HorizontalOptions= LayoutOptions.Center;
                    issuebook.VerticalOptions = LayoutOptions.End;
                }
            }

            // The image button always exists, but it is configured and placed in the popup only
            // when item.link is not empty.
            ImageButton pdf = new ImageButton();
            if (!string.IsNullOrEmpty(item.link))
            {
                pdf.Source = Helpers.Helpers.GetImageFromResource("Assets/pdf-icon.png"); 
                pdf.BackgroundColor = Color.Transparent;
                // Pdf_Clicked opens selected_book.link, which matches item because a tap sets
                // selected_book before this dialog is built.
                pdf.Clicked += Pdf_Clicked;
                pdf.HorizontalOptions = LayoutOptions.End;
                pdf.VerticalOptions = LayoutOptions.End;
                pdf.Aspect = Aspect.AspectFit;
                pdf.Margin = new Thickness(10);
                pdf.HeightRequest = 50;
            }
            // The cover uses the CoverIcon that GetBooks prepared, either the remote cover or
            // nocover.jpg, at a requested 300 by 450.
            Syncfusion.XForms.AvatarView.SfAvatarView cat = new Syncfusion.XForms.AvatarView.SfAvatarView
            {
                AvatarShape = Syncfusion.XForms.AvatarView.AvatarShape.RoundedSquare,
                ContentType = Syncfusion.XForms.AvatarView.ContentType.Image,
                ImageSource = item.CoverIcon,
                BackgroundColor = Xamarin.Forms.Color.Transparent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = 3,
                HeightRequest = 450,
                WidthRequest = 300
            };

            // Two auto-width columns hold the cover in column 0 and the details in column 1.
            Grid stack = new Grid
            {
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
            };
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            stack.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            stack.Children.Add(cat,0,0);
            stack.Children.Add(mainStackLayout, 1, 0);
            

            // Everything goes into cell 0,0 of an outer grid, so the PDF icon (bottom-right) and
            // the Issue Book button (bottom-centre) sit on top of the content. Later children draw
            // above earlier ones. The button condition matches the one that configured issuebook.
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                Grid grid = new Grid();
                grid.Children.Add(stack,0,0);
                if(!string.IsNullOrEmpty(item.link))
                {
                    grid.Children.Add(pdf, 0, 0);
                }
                if (!item.status.ToLower().Equals("issue") && !item.status.ToLower().Equals("request") && !item.available_copy.Equals("0") )
                {
                    grid.Children.Add(issuebook, 0, 0);
                }
                return grid;
            });
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            // A new popup replaces the old one. AutoSizeMode.Height sizes it to its content,
            // unlike the fixed-height date popup.
            popupLayout = new SfPopupLayout();
            popupLayout.PopupView.PopupStyle.HeaderBackgroundColor = Palette.MainTheme;
            popupLayout.PopupView.AnimationMode = AnimationMode.Zoom;
            popupLayout.PopupView.PopupStyle.BorderColor = Palette.MainTheme;
            popupLayout.PopupView.PopupStyle.HeaderFontAttribute = FontAttributes.Bold;
            popupLayout.PopupView.PopupStyle.HeaderTextAlignment = TextAlignment.Start;
            popupLayout.PopupView.PopupStyle.HeaderTextColor = Xamarin.Forms.Color.White;
            popupLayout.PopupView.PopupStyle.OverlayColor = Xamarin.Forms.Color.Gray;
            popupLayout.PopupView.PopupStyle.OverlayOpacity = 0.7;
            popupLayout.PopupView.HeaderTitle = item.title;
            popupLayout.PopupView.AutoSizeMode = AutoSizeMode.Height;
            popupLayout.PopupView.ShowFooter = false;
            popupLayout.PopupView.ContentTemplate = dataTemplate;
            popupLayout.Show();
        }
        /// <summary>
        /// The popup is closed before navigating. AttachmentPage receives the full URL, built from
        /// systemURL, "uploads/book_pdf/" and selected_book.link, plus the bare link. PushAsync is
        /// not awaited.
        /// </summary>
        private void Pdf_Clicked(object sender, EventArgs e)
        {
            if (popupLayout != null)
            {
                popupLayout.Dismiss();
            }
            Navigation.PushAsync(new Attachment.AttachmentPage(App.systemURL + "uploads/book_pdf/" + selected_book.link, selected_book.link));
        }
        /// <summary>
        /// Opens the BookHistory page on top of this one; PushAsync is not awaited.
        /// </summary>
        private void History_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new BookHistory());
        }
    }
}
