/*
 * Shows the current student's circulars in two columns: a grouped, pull-to-refresh list on the
 * left, and on the right a profile header with a detail card for the tapped circular. OnAppearing
 * resets circular.Data and calls LoadCircular, which checks connectivity, fetches through
 * Services.CircularService and falls back to the "Circular" entry in PersistentStorage when
 * offline, unreachable or failing. ShowNotifications turns each CircularList record into a
 * Circular_ViewModel, groups the rows by creation date and binds them to the list. Tapping a row
 * fills the card and stores the row in selectedItem and filePath. The attachment handlers then
 * build App.fileurl from list.Path and either open AttachmentPage or fill the picker, whose
 * selection reads the shared fileid list by index.
 */
using System;
using System.Collections.Generic;
using sollaRia.Common;
using sollaRia.Models;
using sollaRia.Pages.Attachment;
using sollaRia.Renderer;
using sollaRia.Services;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Collections.ObjectModel;
using sollaRia.Helpers;
using sollaRia.Views;
using LabelHtml.Forms.Plugin.Abstractions;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.Cards;
using Xamarin.Forms.Internals;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using sollaRia.Extensions;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Syncfusion.XForms.BadgeView;
using FFImageLoading;
using FFImageLoading.Work;
using Rg.Plugins.Popup.Extensions;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularPage : ContentPage
    {
        private string start = "";
        private int loadCount;
        /// <summary>
        /// Only the chatRoom navigation handlers use this; they show it while a navigation is in
        /// progress and hide it once it ends.
        /// </summary>
        private ActivityIndicator loader = new ActivityIndicator();
        /// <summary>
        /// ShowNotifications clears and refills Data on every load, and OnAppearing replaces it
        /// with a new list before each first load.
        /// </summary>
        private Models.Circular circular = new Models.Circular();
        /// <summary>
        /// Holds the last Circular_Model with status "success", from the server or the cache, even
        /// when it has no rows. Its Path is the base of every attachment and download URL, so those
        /// handlers rely on at least one load having succeeded.
        /// </summary>
        private Models.Circular_Model list;
        private Models.Circular_ViewModel selectedItem;
        private string filePath = "";
        /// <summary>
        /// The rows ordered newest first; ImageButton_Clicked looks a row up here by its file
        /// value.
        /// </summary>
        private List<Models.Circular_ViewModel> sorted;
        private ObservableCollection<Models.GroupedCircular_Model> GroupedCircular_Models { get; set; }
        /// <summary>
        /// Kept parallel to the picker's ItemsSource: entry i holds the file id for picker item i,
        /// with the circular's main file at index 0 and each extra attachment after it.
        /// </summary>
        private List<string> fileid = new List<string>();
        private Grid grid;
        private ResizeableFontLabel classtitle;
        private Picker picker;
        private ListView CircularView;
        private Label nolist;
        private SfAvatarView UserImage;
        private ResizeableFontLabel UserName;
        private ResizeableFontLabel SchoolName;
        private ResizeableFontLabel UserGrade;
        private SfCardView details;
        private Image icon;
        private Label DueDate;
        /// <summary>
        /// Declared with new, so it hides Page.Title: inside this class Title is the detail label,
        /// and the page heading is set through Page.TitleProperty in InitializeComponent.
        /// </summary>
        private new Label Title;
        private HtmlLabel desc;
        private Label desc1;
        private Label attachement;
        private Label notap;
        /// <summary>
        /// The controls are built in code first, because LoadUserData writes to UserName,
        /// UserGrade, SchoolName and UserImage and would find them null if it ran earlier.
        /// </summary>
        public CircularPage()
        {
            InitializeComponent();
            LoadUserData();
        }
        /// <summary>
        /// Fills the profile header from App.studentInfo. Split() with no arguments splits on
        /// whitespace, so a name with three or more parts keeps only the first two: "A B C" with
        /// school id 7 becomes "A B - 7", while "A B" is shown whole as "A B - 7".
        /// </summary>
        public void LoadUserData()
        {
            string[] splitterName = App.studentInfo.name.Split();

            if (splitterName.Count() > 2)
            {
                UserName.Text = splitterName[0] + " " + splitterName[1] + " - " + App.studentInfo.school_id;

            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;

            }

            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;

            // A photo value of "avatar.jpg" counts as no photo, and the avatar then shows the
            // first character of the name. Any other value is loaded from the server and cached
            // for one day, since TimeSpan(1, 0, 0, 0) is one day.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Image;
                // As with attachment files, the "renlelio" system type puts SelectedUnitID as an
                // extra folder before the photo name.
                if (App.systemType.Equals("renlelio"))
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
                else
                    UserImage.ImageSource = new UriImageSource { Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
            }
            else
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
                UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }

            // The radius is half the avatar size so the image is a circle: 25 for the 50-unit
            // phone avatar, and the 30 set in InitializeComponent for the 60-unit tablet avatar.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        /// <summary>
        /// This is async void, so callers' try/catch only covers the part before the first await.
        /// The server path returns on success, on a non-success status and on a null response. The
        /// cache below is reached only after the offline alert, the unreachable-server alert or a
        /// caught exception.
        /// </summary>
        private async void LoadCircular()
        {
            // This counts consecutive attempts, online or not, that have not yet produced a
            // non-empty list. The cache fallback reads it to limit how often it retries.
            loadCount++;

            // The first check passes when the device reports a connection; otherwise NetworkHost
            // is probed on port 443 with a 5000 ms timeout. The second check repeats this against
            // RemoteHost and RemotePort, so when IsConnected is true neither host is probed.
            bool isReachable = CrossConnectivity.Current.IsConnected;
            if (!isReachable)
            {
                isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }

            if (isReachable)
            {
                isReachable = CrossConnectivity.Current.IsConnected;
                if (!isReachable)
                {
                    isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }

                if (isReachable)
                {
                    try
                    {
                        // The loading mask is shown only on the server path, and each exit from
                        // this block hides it before any alert appears.
                        UserDialogs.Instance.ShowLoading("Loading Circular ... ", MaskType.Black);
                        var cnobj = await Services.Services.CircularService(App.studentInfo.student_id);
                        if (cnobj != null)
                        {
                            if (cnobj.Status.Equals("success"))
                            {
                                // list is stored even when the result is empty, so list.Path stays
                                // available.
                                list = cnobj;
                                if (cnobj.circularLists.Count > 0)
                                {
                                    CircularView.IsVisible = true;
                                    nolist.IsVisible = false;

                                    loadCount = 0;
                                    // The rows are built only from a non-empty list; an empty one
                                    // just swaps the list for the "No Circular Available" label.
                                    ShowNotifications(cnobj.circularLists);
                                }
                                else
                                {
                                    nolist.IsVisible = true;
                                    CircularView.IsVisible = false;
                                }

                                UserDialogs.Instance.HideLoading();
                                // Returning here keeps a successful server result from being
                                // replaced by the cached copy.
                                return;
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(cnobj.Status, cnobj.Message, "OK!");
                                return;
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Circular Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Circular Exception", ex.Message+"\nPlease Contacr Administration.", "OK!");
                    }
                }
                else
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
            }
            else
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");

            // The stored entry is read again for each use. It is parsed as a Circular_Model and
            // gets the same status and empty-list handling as a server response.
            if (PersistentStorage.Load("Circular") != null && !string.IsNullOrEmpty(PersistentStorage.Load("Circular")))
            {
                var cn = JsonConvert.DeserializeObject<Circular_Model>(PersistentStorage.Load("Circular"));
                if (cn != null)
                {
                    if (cn.Status.Equals("success"))
                    {
                        list = cn;
                        if (cn.circularLists.Count > 0)
                        {
                            CircularView.IsVisible = true;
                            nolist.IsVisible = false;

                            loadCount = 0;
                            ShowNotifications(cn.circularLists);
                        }
                        // When the cached list is empty, a reload is retried through
                        // Button_Clicked while loadCount is at most 3. loadCount goes up once per
                        // attempt and is reset to 0 whenever a non-empty list is shown.
                        if (cn.circularLists.Count <= 0 && loadCount <= 3)
                        {
                            // Button_Clicked starts LoadCircular without awaiting it, so this call
                            // continues to HideLoading while the retry is still running.
                            Button_Clicked(null, null);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert(cn.Status, cn.Message, "OK!");
                    }
                }

            }
        }
        /// <summary>
        /// The page pops itself and returns true so the platform does not handle the back press a
        /// second time. PopAsync is not awaited, so the catch only sees exceptions thrown before
        /// its first await.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                this.Navigation.PopAsync();

            }
            catch (Exception)
            {

            }
            return true;
        }
        /// <summary>
        /// Rebuilds all rows from scratch on each call. Every row gets an attachment flag, a badge
        /// text, due-date text and type colours. The rows are then sorted newest first, grouped by
        /// creation date and bound to CircularView.
        /// </summary>
        private void ShowNotifications(List<CircularList> circularLists)
        {
            try
            {
                circular.Data.Clear();

                foreach (var items in circularLists)
                {
                    bool isattached = false;
                    string dueDate = "";
                    string daynewold = "new";
                    // A row counts as having an attachment when its main file name is non-empty or
                    // it has at least one extra circular_attachment entry.
                    if (!items.file.Equals(""))
                        isattached = true;
                    else
                        isattached = false;
                    if (items.circular_attachment != null && items.circular_attachment.Count > 0)
                        isattached = true;

                    // A seen_status of "No" gives the badge text "New"; any other value leaves the
                    // badge text empty.
                    if (items.seen_status.Equals("No"))
                        daynewold = "New";
                    else
                        daynewold = "";

                    // A null, empty or "0000-00-00 00:00:00" due date gives no due-date text.
                    if (string.IsNullOrEmpty(items.due_date) || items.due_date.Equals("0000-00-00 00:00:00"))
                        dueDate = "";
                    else
                    {
                        // The deadline is checked against now plus App.GlobalDuration seconds. If
                        // GlobalDuration is 3600 and the due date is 30 minutes away, the due date
                        // falls before that moment and the row already shows "Due Date Passed";
                        // otherwise it shows "Due Date: " with the full month name, two-digit day,
                        // year and 24-hour time.
                        var timetocheck = DateTime.Now.AddSeconds(App.GlobalDuration);
                        dueDate = "Due Date: " + Convert.ToDateTime(items.due_date).ToString("MMMM dd, yyyy HH:mm");
                        if (DateTime.Compare(timetocheck, Convert.ToDateTime(items.due_date)) >= 0)
                            dueDate = "Due Date Passed";
                    }


                    // Date, in yyyy-MM-dd form, is the grouping key and the group header text;
                    // sortDate keeps only the date part, so rows from the same day tie when
                    // sorted. Convert.ToDateTime parses created_date with the current culture.
                    Models.Circular_ViewModel addobj = new Models.Circular_ViewModel()
                    {
                        id = items.circular_id.ToString(),
                        Date = (Convert.ToDateTime(items.created_date)).Date.ToString("yyyy-MM-dd"),
                        newone = daynewold,
                        text_type = items.text_type,
                        Date1 = (Convert.ToDateTime(items.created_date)).Date.ToString("MMMM dd, yyyy"),
                        Text = items.circular,
                        Title = items.title,
                        hasAttachment = isattached,
                        sortDate = (Convert.ToDateTime(items.created_date)).Date,
                        file = items.file,
                        fileName = items.file_name,
                        DueDate = dueDate,
                        circular_attachment = items.circular_attachment,
                        type = items.type
                    };
                    // Only types "l", "h" and "m" get a background colour, text colour and tile
                    // image; any other type leaves BGcolor, TEXTcolor and TileImage unset.
                    if (items.type.Equals("l"))
                    {
                        addobj.BGcolor = "#b5e2ff";
                        addobj.TEXTcolor = "#000000";
                        addobj.TileImage = Helpers.Helpers.GetImageFromResource("Assets.info.png");
                    }
                    else if (items.type.Equals("h"))
                    {
                        addobj.BGcolor = "#ff2626";
                        addobj.TEXTcolor = "#ffffff";
                        addobj.TileImage = Helpers.Helpers.GetImageFromResource("Assets.emergency.png");
                    }
                    else if (items.type.Equals("m"))
                    {
                        addobj.BGcolor = "#ff9b26";
                        addobj.TEXTcolor = "#000000"; 
                        addobj.TileImage = Helpers.Helpers.GetImageFromResource("Assets.info.png");
                    }
                    circular.Data.Add(addobj);
                }
                var data = circular.Data;
                // OrderByDescending is a stable sort, so rows with the same day keep the order the
                // server sent them in.
                sorted = data.OrderByDescending(item => item.sortDate).ToList();

                // Distinct keeps first-seen order from the sorted rows, so groups appear newest
                // day first. Each group's members are taken from the unsorted data, in server
                // order. For example, rows created on days D2, D1, D2 give group D2 holding rows 1
                // and 3, then group D1 holding row 2.
                var ListOfDates = sorted.Select(i => i.Date).Distinct();
                GroupedCircular_Models = new ObservableCollection<GroupedCircular_Model>();
                foreach (var dt in ListOfDates)
                {
                    var mygroup = new GroupedCircular_Model { Date = dt };
                    foreach (var lst in data.Where(item => item.Date == dt).ToList())
                    {
                        mygroup.Add(lst);
                    }
                    GroupedCircular_Models.Add(mygroup);
                }
                CircularView.ItemsSource = GroupedCircular_Models;
                if (circular.Data.Count <= 0)
                {
                    CircularView.IsVisible = false;
                    nolist.IsVisible = true;
                }
                // The command is recreated on every rebuild. Because LoadCircular is async void,
                // IsRefreshing is set back to false as soon as the load starts, not when it ends.
                CircularView.RefreshCommand = new Command(() => {
                    CircularView.IsRefreshing = true;
                    LoadCircular();
                    CircularView.IsRefreshing = false;
                });

            }
            catch (Exception ex)
            { }


        }


        /// <summary>
        /// The button's CommandParameter is bound to the row's file, and the first row in sorted
        /// with that file is used. If two circulars share a file value, the newest one wins; if
        /// none matches, First throws and the catch ends the handler.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var test = sorted.First(item => item.file == ((sender as ImageButton).CommandParameter).ToString());
                // When App.systemType equals "renlelio", file URLs carry an extra SelectedUnitID
                // path segment. The same rule applies in every URL built on this page except the
                // download.
                if (App.systemType.Equals("renlelio"))
                    App.fileurl = App.systemURL + list.Path + App.SelectedUnitID +  "/" + test.file;
                else
                    App.fileurl = App.systemURL + list.Path + test.file;
                
                // With extra attachments, the picker lists the main file name first and then each
                // attachment name, while fileid is refilled in the same order. Without extras, the
                // main file opens straight away.
                if (test.circular_attachment != null && test.circular_attachment.Count>0)
                {
                    List<string> stringAttached = new List<string>();
                    fileid = new List<string>(); ;
                    stringAttached.Add(test.fileName);
                    fileid.Add(test.file);
                    foreach (var x in test.circular_attachment)
                    {
                        stringAttached.Add(x.file_name);
                        fileid.Add(x.file);
                    }
                    picker.ItemsSource = stringAttached;
                    // Removing the handler before adding it keeps exactly one subscription however
                    // often the button is tapped.
                    picker.SelectedIndexChanged -= Pick_SelectedIndexChanged;
                    picker.SelectedIndexChanged += Pick_SelectedIndexChanged;
                    picker.Focus();
                }
                else
                    this.Navigation.PushAsync(new AttachmentPage(App.fileurl, test.fileName));
            }
            catch (Exception er)
            { }
        }
        /// <summary>
        /// Picker index i maps to fileid[i] because both lists are built in the same order. An
        /// index of -1, which occurs when no item is selected, is ignored.
        /// </summary>
        private void Pick_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = sender as Picker;
                if (picker.SelectedIndex != -1)
                {
                    if (App.systemType.Equals("renlelio"))
                        App.fileurl = App.systemURL + list.Path + App.SelectedUnitID + "/" + fileid[picker.SelectedIndex];
                    else
                        App.fileurl = App.systemURL + list.Path + fileid[picker.SelectedIndex];
                   
                    this.Navigation.PushAsync(new AttachmentPage(App.fileurl, picker.SelectedItem.ToString()));
                }
            }
            catch (Exception er)
            { }
        }
        private void chatRoom_Navigated(object sender, WebNavigatedEventArgs e)
        {
            this.loader.IsVisible = false;
        }

        private void chatRoom_Navigating(object sender, WebNavigatingEventArgs e)
        {
            this.loader.IsVisible = true;
        }

        /// <summary>
        /// Unlike the view URLs, this one always includes the SelectedUnitID segment whatever
        /// App.systemType is. It uses filePath, which holds the file of the last tapped row. The
        /// loading mask stays up until Downloader_OnFileDownloaded hides it.
        /// </summary>
        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                var downloadService = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Circular File... ", MaskType.Black);
                // Unsubscribing first keeps a single handler on the shared download service across
                // repeated clicks.
                downloadService.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloadService.OnFileDownloaded += Downloader_OnFileDownloaded;
               
                downloadService.DownloadFile(App.systemURL + list.Path + App.SelectedUnitID+"/" + filePath, "Download");
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Raised by the download service; it hides the mask shown by Download_Clicked and reports
        /// the result through e.FileSaved.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            if (e.FileSaved)
            {
                await this.DisplayAlert("Downloaded", "File Saved Successfully", "Close");
            }
            else
            {
                await this.DisplayAlert("Error", "Error while saving the file", "Close");
            }
        }

        /// <summary>
        /// InitializeComponent adds the grid children in this order: list column, divider, detail
        /// column, then the notap label. So index 1 is the divider BoxView, and the list selection
        /// is cleared at the same time.
        /// </summary>
        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (grid.Children.Count > 1)
                {

                    grid.Children.RemoveAt(1);
                    CircularView.SelectedItem = null;
                }
            }
            catch (Exception er)
            { }
        }
        /// <summary>
        /// Also called with null arguments by LoadCircular to retry after an empty cached list. The
        /// catch only covers LoadCircular's synchronous start.
        /// </summary>
        private void Button_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                LoadCircular();
            }
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// The phone notice is not awaited, so loading starts while the alert is open.
        /// circular.Data gets a fresh list before each load, so returning to the page rebuilds the
        /// rows from new data.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            try
            {
                circular.Data = new List<Circular_ViewModel>();
                LoadCircular();
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Shows the detail card and hides the "Click Circular to view details" placeholder, which
        /// shares column 2 with it. selectedItem and filePath are set here for the attachment label
        /// and the download button. Colours come from the row's hex strings, so the card matches
        /// the list tile.
        /// </summary>
        private void CircularView_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            try
            {

                Circular_ViewModel itemss = e.Item as Circular_ViewModel;

                details.IsVisible = true;
                notap.IsVisible = false;
                selectedItem = itemss;
                // The download button takes the tapped notice's attachment.
                filePath = itemss.file;

                details.BackgroundColor = Xamarin.Forms.Color.FromHex(itemss.BGcolor);
                attachement.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);
                icon.Source = itemss.TileImage;
                Title.Text = itemss.Title;
                Title.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);

                // The due-date label is updated only when the notice has due-date text; a
                // notice without one clears it.
                if (!string.IsNullOrEmpty(itemss.DueDate) || itemss.DueDate.Equals("0000-00-00 00:00:00"))
                {
                    DueDate.Text = itemss.DueDate;
                    DueDate.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);
                }
                else
                    DueDate.Text = "";
                // The attachment label depends only on the main file; a row whose only attachments
                // are extras does not show it.
                if (string.IsNullOrEmpty(itemss.file))
                    attachement.IsVisible = false;
                else
                    attachement.IsVisible = true;
                // Text type "H" goes to the HtmlLabel and any other type to the plain label. Both
                // share one grid cell, so exactly one of them is visible.
                if (itemss.text_type.Equals("H"))
                {
                    desc.IsVisible = true;
                    desc1.IsVisible = false;
                    desc.Text = itemss.Text;
                    desc.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor); ;
                }
                else
                {
                    desc.IsVisible = false;
                    desc1.IsVisible = true;
                    desc1.Text = itemss.Text;
                    desc1.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor); ;
                }

                // The result of this call is not used here. The row's "New" badge keeps its text
                // until a later load rebuilds the rows from fresh data.
                Services.Services.SeenCircular(itemss.id, App.studentInfo.student_id);

            }
            catch (Exception exa) { }

        }


        /// <summary>
        /// Does the same as ImageButton_Clicked, but for the row last tapped in the list. It does
        /// nothing until a row has been tapped.
        /// </summary>
        private void attached_Tapped(object sender, EventArgs e)
        {
            if (selectedItem != null)
            {

                if (App.systemType.Equals("renlelio"))
                    App.fileurl = App.systemURL + list.Path +  App.SelectedUnitID + "/" + selectedItem.file;
                else
                    App.fileurl = App.systemURL + list.Path + selectedItem.file;

                if (selectedItem.circular_attachment != null && selectedItem.circular_attachment.Count > 0)
                {
                    List<string> stringAttached = new List<string>();
                    fileid = new List<string>();
                    stringAttached.Add(selectedItem.fileName);
                    fileid.Add(selectedItem.file);
                    foreach (var x in selectedItem.circular_attachment)
                    {
                        stringAttached.Add(x.file_name);
                        fileid.Add(x.file);
                    }
                    picker.ItemsSource = stringAttached;
                    picker.SelectedIndexChanged -= Pick_SelectedIndexChanged;
                    picker.SelectedIndexChanged += Pick_SelectedIndexChanged;
                    picker.Focus();
                }
                else
                    this.Navigation.PushAsync(new AttachmentPage(App.fileurl, selectedItem.fileName));
            }
        }
        /// <summary>
        /// Clears the refresh spinner first, then starts a load that runs on without being awaited.
        /// </summary>
        private void RefreshCircular()
        {
            CircularView.IsRefreshing = false;
            LoadCircular();
        }
        /// <summary>
        /// Builds the whole page in code as a three-column grid: a star-width list column, a 1-unit
        /// divider and a star-width detail column. The notap label is added last in column 2, over
        /// the hidden detail card, and stays until the first tap. The header controls must exist
        /// here before the constructor calls LoadUserData.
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
            CircularView.ItemTapped += CircularView_ItemTapped;

            CircularView.ItemTemplate = CreateCircularItemTemplate();

            CircularView.GroupHeaderTemplate = DateItemTemplate;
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

        /// <summary>
        /// Each row is a 4x3 grid inside a card inside a badge view. The tile image spans rows 0 to
        /// 2 in column 0, the due date sits in row 0 column 2, and the title and one-line text are
        /// in column 1. Row 3 holds the attachment button in column 2 and the "Click to view
        /// details" label across all three columns.
        /// </summary>
        private DataTemplate CreateCircularItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid();
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var tileImage = new Image
                {
                    Margin = new Thickness(2),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 35
                };
                Grid.SetRow(tileImage, 0);
                Grid.SetRowSpan(tileImage, 3);
                Grid.SetColumn(tileImage, 0);
                tileImage.SetBinding(Image.SourceProperty, "TileImage");
                grid.Children.Add(tileImage);

                var dueDateLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    Margin = new Thickness(0, 5, 5, 0),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(dueDateLabel, 0);
                Grid.SetColumn(dueDateLabel, 2);
                dueDateLabel.SetBinding(Label.TextProperty, "DueDate");
                dueDateLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                // The OnIdiom value replaces the named size set above: 11 on phones and 13 on
                // tablets and other devices.
                dueDateLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(dueDateLabel);

                var titleLabel = new ResizeableFontLabel
                {
                    LineNumber = 1,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(titleLabel, 1);
                Grid.SetColumn(titleLabel, 1);
                titleLabel.SetBinding(Label.TextProperty, "Title");
                titleLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                titleLabel.FontSize = new OnIdiom<double> { Default = 16, Tablet = 16, Phone = 14 };
                grid.Children.Add(titleLabel);

                var textLabel = new HtmlLabel
                {
                    Margin = new Thickness(0, 0, 0, 10),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    MaxLines = 1,
                    HorizontalOptions = LayoutOptions.Start,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(textLabel, 2);
                Grid.SetColumn(textLabel, 1);
                textLabel.SetBinding(Label.TextProperty, "Text");
                textLabel.SetBinding(Label.TextColorProperty, "TEXTcolor");
                textLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(textLabel);

                var attachmentButton = new ImageButton
                {
                    Margin = new Thickness(2),
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 35,
                    HorizontalOptions = LayoutOptions.End,
                    Source = (ImageSource)new ImageExtension { Source = "Assets.attach.png" }.ProvideValue(null),
                    VerticalOptions = LayoutOptions.End,
                    WidthRequest = 35
                };
                Grid.SetRow(attachmentButton, 3);
                Grid.SetColumn(attachmentButton, 2);
                attachmentButton.Clicked += ImageButton_Clicked;
                // The file value passed here is how ImageButton_Clicked finds the tapped row in
                // sorted; hasAttachment decides whether the button is shown at all.
                attachmentButton.SetBinding(ImageButton.CommandParameterProperty, "file");
                attachmentButton.SetBinding(VisualElement.IsVisibleProperty, "hasAttachment");
                grid.Children.Add(attachmentButton);

                var detailsLabel = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.Transparent,
                    Margin = new Thickness(1),
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "Click to view details",
                    FontAttributes = FontAttributes.Italic,
                    TextDecorations = TextDecorations.Underline,
                    MaxLines = 1,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center
                };
                Grid.SetRow(detailsLabel, 3);
                Grid.SetColumn(detailsLabel, 0);
                Grid.SetColumnSpan(detailsLabel, 3);
                detailsLabel.FontSize = new OnIdiom<double> { Default = 13, Tablet = 13, Phone = 11 };
                grid.Children.Add(detailsLabel);

                var card = new SfCardView
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(5)
                };
                // The card background and the label text colours are bound to the hex strings
                // chosen per type in ShowNotifications.
                card.SetBinding(SfCardView.BackgroundColorProperty, "BGcolor");
                card.SetValue(SfCardView.HasShadowProperty, true);
                card.SetValue(SfCardView.ContentProperty, grid);

                var badgeView = new SfBadgeView
                {
                    Margin = new Thickness(1),
                    Padding = new Thickness(1),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = card
                };
                // The badge text is "New" for unseen circulars and empty otherwise, with green
                // shown at the bottom right.
                badgeView.SetBinding(SfBadgeView.BadgeTextProperty, "newone");
                badgeView.BadgeSettings = new BadgeSetting
                {
                    BackgroundColor = Color.Green,
                    BadgeAlignment = BadgeAlignment.End,
                    BadgePosition = BadgePosition.BottomRight,
                    BadgeType = BadgeType.None
                };

                return new ViewCell { View = badgeView };
            });
        }

        /// <summary>
        /// Each read returns a new template; InitializeComponent reads it once for the group
        /// headers.
        /// </summary>
        public DataTemplate DateItemTemplate => new DataTemplate(CreateDateItemCell);

        /// <summary>
        /// Builds the 50-unit group header: a theme-coloured card whose centred white label binds
        /// to the group's Date, which is the yyyy-MM-dd key.
        /// </summary>
        private object CreateDateItemCell()
        {
            var cell = new ViewCell();
            cell.Height = 50d;

            var card = new SfCardView();
            card.Margin = new Thickness(5d, 10d, 5d, 0d);
            card.Padding = new Thickness(0d);
            card.BackgroundColor = (Color)FindThemeResource("MainTheme");

            var dateLabel = new ResizeableFontLabel();
            dateLabel.FontAttributes = FontAttributes.Bold;
            dateLabel.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(ResizeableFontLabel));
            dateLabel.HorizontalOptions = LayoutOptions.Center;
            dateLabel.HorizontalTextAlignment = TextAlignment.Center;
            dateLabel.LineNumber = 1;
            dateLabel.SetBinding(Label.TextProperty, "Date");
            dateLabel.TextColor = Color.White;
            dateLabel.VerticalTextAlignment = TextAlignment.Center;
            // This idiom-based size, 14 on phones and 16 elsewhere, replaces the named size set
            // earlier.
            dateLabel.FontSize = Device.Idiom == TargetIdiom.Phone ? 14d : 16d;

            card.Content = dateLabel;
            cell.View = card;
            return cell;
        }

        /// <summary>
        /// Looks in the page's own resources first and then falls back to the application
        /// resources, so a page-level key of the same name takes precedence.
        /// </summary>
        private object FindThemeResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
