using System;
using System.Collections.Generic;
using sollaRia.Common;
using sollaRia.DependencyInjection;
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

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CircularPage : ContentPage
    {
        private string start = "";
        private int loadCount;
        private ActivityIndicator loader = new ActivityIndicator();
        private Models.Circular circular = new Models.Circular();
        private Models.Circular_Model list;
        private Models.Circular_ViewModel selectedItem;
        private string filePath = "";
        private List<Models.Circular_ViewModel> sorted;
        private ObservableCollection<Models.GroupedCircular_Model> GroupedCircular_Models { get; set; }
        private List<string> fileid = new List<string>();
        public CircularPage()
        {
            InitializeComponent();
            LoadUserData();
        }
        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace. A name of three or more words is
            // shortened to its first two words before the school id is added.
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

            // "avatar.jpg" marks a student without a photo, so initials from the name are shown
            // instead. Photos are cached for one day.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Image;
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

            if (Device.Idiom == TargetIdiom.Phone)
            {
                // A radius of 25 on every corner rounds the avatar on phones.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        private async void LoadCircular()
        {
            // This is a two-stage check. If the device reports no connection, NetworkHost is
            // probed on port 443 with a 5000 ms timeout before the page gives up with
            // DataErrorMessage.
            bool isReachable = CrossConnectivity.Current.IsConnected;
            if (!isReachable)
            {
                isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }

            if (isReachable)
            {
                // The second stage repeats the check against RemoteHost. Failing it shows
                // ServerErrorMessage instead of the data-connection message.
                isReachable = CrossConnectivity.Current.IsConnected;
                if (!isReachable)
                {
                    isReachable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000);
                }

                if (isReachable)
                {
                    // This counts consecutive online attempts that have not yet produced a
                    // non-empty list. The cache fallback reads it to limit how often it retries.
                    loadCount++;

                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Circular ... ", MaskType.Black);
                        var cnobj = await Services.Services.CircularService(App.studentInfo.student_id);
                        if (cnobj != null)
                        {
                            if (cnobj.Status.Equals("success"))
                            {
                                list = cnobj;
                                if (cnobj.circularLists.Count > 0)
                                {
                                    CircularView.IsVisible = true;
                                    nolist.IsVisible = false;

                                    loadCount = 0;
                                    ShowNotifications(cnobj.circularLists);
                                }
                                else
                                {
                                    nolist.IsVisible = true;
                                    CircularView.IsVisible = false;
                                }

                                // The loading dialog is hidden before returning, because the
                                // return skips the cache step that would otherwise hide it.
                                UserDialogs.Instance.HideLoading();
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

            // The cache is reached only when the live load did not return. That covers being
            // offline, the server being unreachable, or an exception during the request. Every
            // successful or server-error path returns earlier.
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
                        // online attempt and is reset to 0 whenever a non-empty list is shown.
                        if (cn.circularLists.Count <= 0 && loadCount <= 3)
                        {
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
        /// Returning true always consumes the back press here. PopAsync is started but not awaited,
        /// and any exception it throws is ignored.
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
        private void ShowNotifications(List<CircularList> circularLists)
        {
            try
            {
                // Clearing the list first stops a reload or cache fallback from adding duplicates
                // to notices already shown.
                circular.Data.Clear();

                foreach (var items in circularLists)
                {
                    bool isattached = false;
                    string dueDate = "";
                    string daynewold = "new";
                    // A notice is marked as having an attachment if it has a main file or at least
                    // one entry in circular_attachment.
                    if (!items.file.Equals(""))
                        isattached = true;
                    else
                        isattached = false;
                    if (items.circular_attachment != null && items.circular_attachment.Count > 0)
                        isattached = true;

                    // Only seen_status "No" shows the "New" badge. The initial value "new" is
                    // always overwritten here.
                    if (items.seen_status.Equals("No"))
                        daynewold = "New";
                    else
                        daynewold = "";

                    // The all-zero timestamp is the server's "no due date" value, so it is treated
                    // the same as an empty field and no due-date text is shown.
                    if (string.IsNullOrEmpty(items.due_date) || items.due_date.Equals("0000-00-00 00:00:00"))
                        dueDate = "";
                    else
                    {
                        // A notice counts as overdue once the current time plus App.GlobalDuration
                        // seconds reaches its due date. For example, with GlobalDuration 3600 and
                        // a due time of 15:00, the notice reads "Due Date Passed" from 14:00
                        // onwards.
                        var timetocheck = DateTime.Now.AddSeconds(App.GlobalDuration);
                        dueDate = "Due Date: " + Convert.ToDateTime(items.due_date).ToString("MMMM dd, yyyy HH:mm");
                        if (DateTime.Compare(timetocheck, Convert.ToDateTime(items.due_date)) >= 0)
                            dueDate = "Due Date Passed";
                    }


                    // Date is the yyyy-MM-dd grouping key and Date1 is the display form of the
                    // same day. sortDate drops the time, so notices from the same day sort as
                    // equal.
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
                    // Type codes map to tile styles: "l" uses blue with the info icon, "h" uses
                    // red with white text and the emergency icon, and "m" uses orange with the
                    // info icon. Any other code leaves the colours and image unset.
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
                sorted = data.OrderByDescending(item => item.sortDate).ToList();

                // Groups follow the newest-first order of the distinct yyyy-MM-dd keys. Items
                // inside a group are taken from the unsorted data, so they keep the server's
                // order.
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
                // The refresh command is rebuilt on every load. LoadCircular is not awaited, so
                // IsRefreshing is cleared straight away rather than when loading finishes.
                CircularView.RefreshCommand = new Command(() => {
                    CircularView.IsRefreshing = true;
                    LoadCircular();
                    CircularView.IsRefreshing = false;
                });

            }
            catch (Exception ex)
            { }


        }


        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // This picks the first notice whose file matches the button's CommandParameter. If
                // none matches, First throws and the catch below ends the tap without navigating.
                var test = sorted.First(item => item.file == ((sender as ImageButton).CommandParameter).ToString());
                // When App.systemType equals "renlelio", file URLs carry an extra SelectedUnitID
                // path segment. The same rule applies in every URL built on this page except the
                // download.
                if (App.systemType.Equals("renlelio"))
                    App.fileurl = App.systemURL + list.Path + App.SelectedUnitID +  "/" + test.file;
                else
                    App.fileurl = App.systemURL + list.Path + test.file;
                
                if (test.circular_attachment != null && test.circular_attachment.Count>0)
                {
                    List<string> stringAttached = new List<string>();
                    // fileid stays parallel to the picker's item list. Index 0 is the main file,
                    // followed by each extra attachment in order. A picker index therefore maps
                    // straight to a file id. For example, a main file plus 2 extras gives 3
                    // entries, and choosing index 2 opens the second extra.
                    fileid = new List<string>(); ;
                    stringAttached.Add(test.fileName);
                    fileid.Add(test.file);
                    foreach (var x in test.circular_attachment)
                    {
                        stringAttached.Add(x.file_name);
                        fileid.Add(x.file);
                    }
                    picker.ItemsSource = stringAttached;
                    // The handler is removed before it is added, so repeated taps leave exactly
                    // one subscription and one selection opens only one page.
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
        private void Pick_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                Picker picker = sender as Picker;
                // SelectedIndex is -1 when nothing is chosen, for example after the items source
                // is replaced, so no page is opened in that case.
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

        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                var downloadService = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Circular File... ", MaskType.Black);
                downloadService.OnFileDownloaded += Downloader_OnFileDownloaded;
               
                downloadService.DownloadFile(App.systemURL + list.Path + App.SelectedUnitID+"/" + filePath, "Download");
            }
            catch (Exception ex)
            { }
        }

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

        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Only a second child of the grid is removed, so the first child always stays.
                if (grid.Children.Count > 1)
                {

                    grid.Children.RemoveAt(1);
                    CircularView.SelectedItem = 0;
                }
            }
            catch (Exception er)
            { }
        }
        private void Button_Clicked(object sender, System.EventArgs e)
        {
            try
            {
                LoadCircular();
            }
            catch (Exception ex)
            { }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            try
            {
                // A fresh list on every appearance means returning to the page rebuilds the
                // notices from a new load.
                circular.Data = new List<Circular_ViewModel>();
                LoadCircular();
            }
            catch (Exception ex)
            { }
        }

        private void AgendaView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {

                Circular_ViewModel itemss = e.Item as Circular_ViewModel;

                details.IsVisible = true;
                notap.IsVisible = false;
                selectedItem = itemss;

                details.BackgroundColor = Xamarin.Forms.Color.FromHex(itemss.BGcolor);
                attachement.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);
                icon.Source = itemss.TileImage;
                Title.Text = itemss.Title;
                Title.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);

                // The due-date label is updated only when the notice has due-date text, so a
                // notice without one leaves the previous text in place.
                if (!string.IsNullOrEmpty(itemss.DueDate) || itemss.DueDate.Equals("0000-00-00 00:00:00"))
                {
                    DueDate.Text = itemss.DueDate;
                    DueDate.TextColor = Xamarin.Forms.Color.FromHex(itemss.TEXTcolor);
                }
                if (string.IsNullOrEmpty(itemss.file))
                    attachement.IsVisible = false;
                else
                    attachement.IsVisible = true;
                // Text type "H" uses the desc view, and every other type uses desc1. Only one of
                // the two is visible at a time.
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

                // Each tap marks the notice as seen for this student. The call is not awaited, so
                // the details are shown whether or not it succeeds.
                Services.Services.SeenCircular(itemss.id, App.studentInfo.student_id);

            }
            catch (Exception exa) { }

        }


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
    }
}
