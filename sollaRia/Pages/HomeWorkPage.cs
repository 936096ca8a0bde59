/*
 * Shows a student's homework list grouped by date, opens or downloads homework attachments, and
 * uploads a picked file as a submission. LoadHomeWork checks connectivity, fetches the list from
 * the homework service and passes it to ShowNotifications, which builds view models, sorts them
 * newest first, groups them by date and binds them to the list view. When a connectivity check
 * fails or the request throws, a cached copy stored under "Homework" is shown instead. Tapping an
 * item fills the detail panel and records selectedItem and filePath, which the download and
 * attachment handlers read later. Upload_Clicked picks a file and passes it to SubmitHomeWork,
 * which posts a multipart form and reloads the list on success.
 */
using sollaRia.Common;
using sollaRia.Models;
using sollaRia.Pages.Attachment;
using sollaRia.Renderer;
using sollaRia.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;

namespace sollaRia.Pages
{
    public partial class HomeWorkPage : ContentPage
    {
        /// <summary>
        /// Items of the last list shown, newest first; ImageButton_Clicked and Upload_Clicked look
        /// items up here by file name or homework id, so it stays null until ShowNotifications has
        /// run once.
        /// </summary>
        private List<HomeWork_ViewModel> sorted;
        /// <summary>
        /// Rebuilt on every ShowNotifications call with one group per distinct date, then bound as
        /// the list view's ItemsSource.
        /// </summary>
        private ObservableCollection<GroupedHomeWork_Model> GroupedHomeWork { get; set; }
        /// <summary>
        /// Attachment file name of the item tapped last, set in HomeWorkView_ItemTapped and read by
        /// Download_Clicked; it stays empty until an item is tapped.
        /// </summary>
        private string filePath = "";
        /// <summary>
        /// Toggled by the chatRoom navigation handlers: visible while a web view navigates, hidden
        /// once navigation ends.
        /// </summary>
        private ActivityIndicator loader = new ActivityIndicator();
        /// <summary>
        /// Holds the view models built by ShowNotifications; its Data list is cleared and refilled
        /// on each call and replaced by a new list in OnAppearing.
        /// </summary>
        HomeWorks homeWorks = new HomeWorks();
        /// <summary>
        /// Item tapped last; uploaded_Tapped and attached_Tapped build their URLs from it and do
        /// nothing while it is null.
        /// </summary>
        private HomeWork_ViewModel selectedItem;
        /// <summary>
        /// Counts load attempts since a non-empty list was last shown; the retry in LoadHomeWork
        /// runs only while it is at most 3.
        /// </summary>
        int loadCount;

        public HomeWorkPage()
        {
            InitializeComponent();

            // InitializeComponent must come first, because LoadUserData writes into the named
            // controls that the XAML creates.
            LoadUserData();
        }

        /// <summary>
        /// Pull-to-refresh handler. It clears IsRefreshing at once, so the list's own spinner stops
        /// and the loading dialog inside LoadHomeWork shows progress instead.
        /// </summary>
        private async void RefreshHomeWork()
        {
            HomeWorkView.IsRefreshing = false;
            await LoadHomeWork();
        }

        private async Task LoadHomeWork()
        {
            // The outer check passes when the device reports a connection or NetworkHost answers
            // on port 443 within 5000 ms; the inner one probes RemoteHost on RemotePort. Both
            // start with IsConnected, so when a connection is reported neither probe runs.
            if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.NetworkHost, 443, 5000))
            {
                if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000))
                {
                    // Raised for every attempt and reset only when a non-empty list is shown.
                    // Example: offline with an empty cache, successive attempts raise it to 1, 2
                    // and 3 and each retries; the fourth raises it to 4 and the retry stops.
                    loadCount++;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Homework ... ", MaskType.Gradient);

                        // Requests the homework list for the current student. The result's Status,
                        // Message and homeWorkLists drive every branch below.
                        var alert = await Services.Services.HomeworkService(App.studentInfo.student_id);
                        if (alert != null)
                        {
                            // Status is compared case-sensitively here, while SubmitHomeWork
                            // lowercases it first.
                            if (alert.Status.Equals("success"))
                            {
                                if (alert.homeWorkLists.Count > 0)
                                {
                                    HomeWorkView.IsVisible = true;
                                    nolist.IsVisible = false;
                                    // Showing a non-empty list ends the retry sequence counted by
                                    // loadCount.
                                    loadCount = 0;
                                    ShowNotifications(alert.homeWorkLists);
                                }
                                else
                                {
                                    nolist.IsVisible = true;
                                    HomeWorkView.IsVisible = false;
                                }

                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A non-success reply shows the server's status as the title and
                                // its message as the text.
                                await DisplayAlert(alert.Status, alert.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Homework Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                        // Every server reply, successful or not, leaves here, so the cached copy
                        // below is read only after a failed connectivity check or an exception.
                        return;
                    }
                    catch (Exception ex)
                    {
                        // After an exception, execution continues to the cached fallback below.
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Homework Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                    }
                }
                else
                {
                    loadCount++;
                    await DisplayAlert("Alert!", Common.ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                loadCount++;
                await DisplayAlert("Alert!", Common.ServiceConstants.DataErrorMessage, "OK!");
            }

            // A null or empty cached text skips the fallback completely, so nothing is shown
            // beyond the alert above.
            if (PersistentStorage.Load("Homework") != null && !string.IsNullOrEmpty(PersistentStorage.Load("Homework")))
            {

                // The cache holds the same JSON shape as a server reply. Malformed text makes
                // DeserializeObject throw, and because this method has no handler around it, the
                // exception goes to the caller.
                HomeWork_Model aler = JsonConvert.DeserializeObject<HomeWork_Model>(PersistentStorage.Load("Homework"));
                if (aler != null)
                {
                    if (aler.Status.Equals("success"))
                    {
                        if (aler.homeWorkLists.Count > 0)
                        {
                            HomeWorkView.IsVisible = true;
                            nolist.IsVisible = false;
                            loadCount = 0;
                            ShowNotifications(aler.homeWorkLists);
                        }

                        // An empty cached list triggers a fresh online load through
                        // Button_Clicked. loadCount grows by one per attempt and resets to
                        // zero whenever a non-empty list is shown, so this retry loop stops after
                        // a few consecutive empty results.
                        if (aler.homeWorkLists.Count <= 0 && loadCount <= 3)
                        {
                            // Button_Clicked ignores its arguments, hence the nulls. It is async
                            // void, so this method does not wait for the retry, and the
                            // HideLoading below runs at once.
                            Button_Clicked(null, null);
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert(aler.Status, aler.Message, "OK!");
                    }
                }
            }
        }

        /// <summary>
        /// Actions to automatically call when device backbutton is pressed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception)
            {
                // ignored
            }

            return true;
        }

        /// <summary>
        /// Turns raw server items into HomeWork_ViewModel items, then sorts, groups and binds them.
        /// Any exception, such as a date string that Convert.ToDateTime cannot parse, is swallowed;
        /// the list view then keeps whatever ItemsSource it had before.
        /// </summary>
        private void ShowNotifications(List<HomeWorkList> homeWorkLists)
        {
            try
            {
                // Clearing first keeps items from an earlier load from appearing twice.
                homeWorks.Data.Clear();

                foreach (HomeWorkList item in homeWorkLists)
                {
                    var allowUpload = false;
                    var hasAttachment = false;
                    var newone = "new";
                    var DueDate = "";
                    var uploadDate = "";

                    // An empty homework_file string means the item has no attachment.
                    if (!item.homework_file.Equals(""))
                    {
                        hasAttachment = true;
                    }
                    else
                    {
                        hasAttachment = false;
                    }
                    // Only items whose allowUpload flag is "1" can take a submission, and even
                    // then a passed due date closes uploads below.
                    if (item.allowUpload.Equals("1"))
                    {
                        allowUpload = true;
                        if (string.IsNullOrEmpty(item.due_date))
                        {
                            DueDate = "";
                        }
                        else
                        {
                            var dateTime = DateTime.Now;
                            // Now is shifted by App.GlobalDuration seconds before the comparison.
                            // Example: with GlobalDuration 3600 and a due time of 10:30, at 9:45
                            // the shifted time is 10:45, so the item counts as past due and
                            // uploads close.
                            var newCurrentDate = dateTime.AddSeconds(App.GlobalDuration);
                            DateTime startdate = Convert.ToDateTime(item.due_date);
                            DueDate = "Due Date: " + startdate.ToString("MMMM dd, yyyy HH:mm");
                            // A Compare result of zero also counts as passed, so a due time equal
                            // to the shifted now closes uploads.
                            if (DateTime.Compare(newCurrentDate, Convert.ToDateTime(item.due_date)) >= 0)
                            {
                                DueDate = "Due Date Passed";
                                allowUpload = false;
                            }
                        }

                    }
                    else
                    {
                        // For items without uploads, a submission date is shown only when the
                        // server sent a real one; the all-zero placeholder forms count as no date.
                        allowUpload = false;
                        if (!string.IsNullOrEmpty(item.uploaded_homework_date) &&
                            !item.uploaded_homework_date.Equals("0000-00-00 00:00:00") &&
                            !item.uploaded_homework_date.Equals("0000-00-00") &&
                            !item.uploaded_homework_date.Equals("00:00:00"))
                        {
                            DateTime startdate = Convert.ToDateTime(item.uploaded_homework_date);
                            // Puts the day before the month, while the due date text above puts
                            // the month first.
                            uploadDate = "Submitted on: " + startdate.ToString("dd MMMM, yyyy HH:mm");
                        }
                    }


                    // Only the exact value "No" marks the item New; any other value leaves the
                    // badge blank.
                    if (item.seen_status.Equals("No"))
                    {
                        newone = "New";
                    }
                    else
                    {
                        newone = "";
                    }

                    // Date (yyyy-MM-dd) is the grouping key and Date1 the display heading.
                    // sortDate drops the time, so items from the same day tie when sorted.
                    // homework_upload_file receives the raw allowUpload flag, which
                    // HomeWorkView_ItemTapped reads, and allowDownload is always the opposite of
                    // allowUpload.
                    var cur = new HomeWork_ViewModel()
                    {
                        Date = Convert.ToDateTime(item.date).Date.ToString("yyyy-MM-dd"),
                        newone = newone,
                        text_type = item.text_type,
                        Date1 = Convert.ToDateTime(item.date).Date.ToString("MMMM dd, yyyy"),
                        Text = item.homework_Detail,
                        Title = item.subject,
                        hasAttachment = hasAttachment,
                        DueDate = DueDate,
                        sortDate = Convert.ToDateTime(item.date).Date,
                        file = item.homework_file,
                        homework_id = item.homework_id.ToString(),
                        allowUpload = allowUpload,
                        homework_upload_file = item.allowUpload,
                        homework_upload_date = uploadDate,
                        allowDownload = !allowUpload,
                        fileName = item.file_name,
                        work_id = item.work_id.ToString(),
                        remarks = item.remarks
                    };
                    homeWorks.Data.Add(cur);
                }

                List<HomeWork_ViewModel> allHomeWork = homeWorks.Data;
                // OrderByDescending is stable, so items with the same day keep the server's order.
                sorted = allHomeWork.OrderByDescending(d => d.sortDate).ToList();
                // Distinct keeps first-seen order, so the groups come out newest day first.
                IEnumerable<string> myUniqueDates = sorted.Select(d => d.Date).Distinct();
                GroupedHomeWork = new ObservableCollection<GroupedHomeWork_Model>();
                foreach (var date in myUniqueDates)
                {
                    var group = new GroupedHomeWork_Model { Date = date };
                    // Members are taken from the unsorted list; within one day this matches the
                    // sorted order, because all items that day share the same sortDate.
                    var Itemsd = allHomeWork.Where(d => d.Date == date).ToList();
                    foreach (var per in Itemsd)
                    {
                        group.Add(per);
                    }
                    GroupedHomeWork.Add(group);
                }

                HomeWorkView.ItemsSource = GroupedHomeWork;

                // Data is empty here only when the list passed in was empty.
                if (homeWorks.Data.Count <= 0)
                {
                    HomeWorkView.IsVisible = false;
                    nolist.IsVisible = true;
                }

                HomeWorkView.SelectedItem = 0;

                // Pull-to-refresh runs RefreshHomeWork.
                HomeWorkView.RefreshCommand = new Command(RefreshHomeWork);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// The button's CommandParameter holds the attachment file name. First throws when no item
        /// matches, or when sorted is still null, and the catch then ends the handler without
        /// navigating.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                var fileurl = "";
                var dat = sorted.First(item => item.file == (sender as ImageButton).CommandParameter.ToString());

                // On "renlelio" systems, files are stored under a per-unit folder and a different
                // directory name, so the URL layout depends on the system type.
                if (App.systemType.Equals("renlelio"))
                {
                    // The "renlelio" layout adds the selected unit as a folder; the other layout
                    // uses the home_work folder directly under uploads.
                    fileurl = App.systemURL + "uploads/homework/" + App.SelectedUnitID + "/" + dat.file;
                }
                else
                {
                    fileurl = App.systemURL + "uploads/home_work/" + dat.file;

                }
                // The URL is also stored on App.fileurl before the attachment page is pushed;
                // PushAsync is not awaited.
                App.fileurl = fileurl;
                Navigation.PushAsync(new Attachment.AttachmentPage(fileurl, dat.fileName));
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public void LoadUserData()
        {
            // Split with no arguments splits on whitespace. Example: a three-word name "A B C"
            // shows as "A B - " followed by the school id, while names of one or two words are
            // shown whole.
            var names = App.studentInfo.name.Split();
            if (names.Count() > 2)
            {
                UserName.Text = names[0] + " " + names[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }

            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;

            // A photo named "avatar.jpg" shows the first letter of the student's name instead of
            // loading an image.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Image;
                if (App.systemType.Equals("renlelio"))
                {
                    // The image is cached for one day, as set by TimeSpan(1, 0, 0, 0); the
                    // "renlelio" path adds the unit folder before the photo name.
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(
                            App.systemURL + ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };
                }
                else
                {
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(
                             App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };
                }

            }
            else
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
                UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }
            // Only phones round the avatar, using a radius of 25 on each corner.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }

        }

        private void chatRoom_Navigated(object sender, WebNavigatedEventArgs e)
        {
            loader.IsVisible = false;
        }

        private void chatRoom_Navigating(object sender, WebNavigatingEventArgs e)
        {
            loader.IsVisible = true;
        }

        /// <summary>
        /// Downloads the attachment of the item tapped last. When nothing has been tapped, filePath
        /// is empty and the URL ends at the folder. The loading dialog stays up until
        /// Downloader_OnFileDownloaded hides it.
        /// </summary>
        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                var downloader = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Homework File... ", MaskType.Gradient);
                // Removing the handler before adding it keeps one subscription when the service
                // returns the same instance on every click.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

                if (App.systemType.Equals("renlelio"))
                {
                    // filePath is the attachment of the homework tapped last.
                    downloader.DownloadFile(App.systemURL + "uploads/homework/" + App.SelectedUnitID + "/" + filePath, "Download");
                }
                else
                {
                    // This is the same URL layout that ImageButton_Clicked and attached_Tapped use
                    // for attachments.
                    downloader.DownloadFile(App.systemURL + "uploads/home_work/" + filePath, "Download");
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Receives the downloader's result event and hides the dialog shown by Download_Clicked.
        /// On UWP the alert is posted to the UI thread with BeginInvokeOnMainThread; on other
        /// platforms it is awaited directly from the handler.
        /// </summary>
        async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            if (e.FileSaved)
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("Downloaded", "File Saved Successfully", "Close");
                    });

                }
                else
                {
                    await DisplayAlert("Downloaded", "File Saved Successfully", "Close");
                }

            }
            else
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await DisplayAlert("Error", "Error while saving the file", "Close");
                    });
                }
                else
                {
                    await DisplayAlert("Error", "Error while saving the file", "Close");
                }

            }
        }

        /// <summary>
        /// Removes the grid's second child when one exists and resets the list selection with -1.
        /// The Count check makes a second tap harmless once only the first child remains.
        /// </summary>
        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (grid.Children.Count > 1)
                {
                    grid.Children.RemoveAt(1);
                    HomeWorkView.SelectedItem = -1;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
        /// <summary>
        /// Shared entry point for a manual reload and for LoadHomeWork's own retry. The catch
        /// swallows anything LoadHomeWork throws, including a malformed cache.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                await LoadHomeWork();
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Actions to automatically call before loading page.
        /// </summary>
        protected override void OnAppearing()
        {
            // Runs on every appearance, including returning from an attachment page, so the list
            // reloads each time. On phones the tablet advice is not awaited, so loading starts
            // while it is still displayed.
            base.OnAppearing();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(Common.ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }

            try
            { homeWorks.Data = new List<HomeWork_ViewModel>(); LoadHomeWork(); }
            catch (Exception)
            {
            }
        }
        private async void Upload_Clicked(object sender, EventArgs e)
        {
            try
            {


                // The button's CommandParameter carries the homework id. The lookup runs before
                // the picker opens, so an unknown id, or a null sorted list, ends the handler
                // through the catch.
                var homework = sorted.First(item => item.homework_id == (sender as Button).CommandParameter.ToString());

                // PickFile returns null when the user cancels, which leads to the "No File
                // Selected" alert.
                FileData file = await CrossFilePicker.Current.PickFile();
                if (file != null)
                {
                    if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.NetworkHost, 443, 5000))
                    {
                        if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000))
                        {
                            // SubmitHomeWork is async void and not awaited; it shows its own
                            // progress dialog and alerts.
                            SubmitHomeWork(homework.homework_id, file, homework.work_id);
                        }
                        else
                        {
                            await DisplayAlert("Alert!", Common.ServiceConstants.ServerErrorMessage, "OK!");
                        }
                    }
                    else
                    {
                        await DisplayAlert("Alert!", Common.ServiceConstants.DataErrorMessage, "OK!");
                    }
                }
                else
                {
                    await DisplayAlert("Alert!", "No File Selected", "OK!");
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }
        /// <summary>
        /// Uploads one file as a submission and reloads the list afterwards. Its connectivity check
        /// probes only RemoteHost, not NetworkHost. Form fields map as follows: "id" takes work_id,
        /// "work_id" takes homeworkid, plus unit_id and student_id.
        /// </summary>
        private async void SubmitHomeWork(string homeworkid, FileData file, string work_id)
        {
            UserDialogs.Instance.ShowLoading("Uploading Homework file... ", MaskType.Gradient);
            if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000))
            {
                try
                {
                    HttpClient httpClient = new HttpClient();
                    // Make your request...
                    using (var form = new MultipartFormDataContent())
                    {
                        if (file != null)
                        {
                            form.Headers.ContentType.MediaType = "multipart/form-data";
                            // The file goes into the "userfile" part under its bare name, without
                            // the directory taken from FilePath.
                            form.Add(new StreamContent(file.GetStream()), "userfile",
                                Path.GetFileName(file.FilePath));
                        }

                        form.Add(new StringContent(work_id), "id");
                        form.Add(new StringContent(App.SelectedUnitID), "unit_id");
                        form.Add(new StringContent(App.studentInfo.student_id), "student_id");
                        form.Add(new StringContent(homeworkid), "work_id");
                        HttpResponseMessage response =
                            await httpClient.PostAsync(
                                App.systemURL + ServiceConstants.mainURL + "/upload_homework", form);



                        // A non-success HTTP status throws here, and the catch shows the
                        // exception's message.
                        response.EnsureSuccessStatusCode();
                        httpClient.Dispose();

                        string sd = await response.Content.ReadAsStringAsync();
                        if (!string.IsNullOrEmpty(sd))
                        {
                            var alert = JsonConvert.DeserializeObject<sollaRia.Models.Response>(sd);
                            // Status is lowercased before the comparison, so "Success" also
                            // counts.
                            if (alert != null && alert.Status.ToLower().Equals("success"))
                            {

                                // Reloading shows the new submission state; LoadHomeWork shows and
                                // hides its own loading dialog in between.
                                await LoadHomeWork();
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(alert.Status, alert.Message, "OK!");
                                return;
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Upload Homework Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Upload Homework Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                }
                // Reached after success or after a caught exception; the early returns for a
                // non-success status or an empty body skip this and leave the detail panel open.
                details.IsVisible = false;
                notap.IsVisible = true;
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert!", Common.ServiceConstants.ServerErrorMessage, "OK!");
            }
        }

        /// <summary>
        /// Fills the detail panel from the tapped item and records it in selectedItem and filePath
        /// for the download and attachment handlers. Finally it reports the item as seen through
        /// SeenHomework, without await; a failure before that point skips the report through the
        /// catch.
        /// </summary>
        private void HomeWorkView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                details.IsVisible = true;
                notap.IsVisible = false;

                HomeWork_ViewModel item = e.Item as HomeWork_ViewModel;
                selectedItem = item;
                filePath = item.file;
                // DueDate shows the item's due date, or nothing; a submission date, when present,
                // then replaces it in green.
                if (!string.IsNullOrEmpty(item.DueDate))
                {
                    DueDate.Text = item.DueDate;
                    DueDate.TextColor = Color.Red;
                }
                else
                {
                    DueDate.Text = "";
                }
                if (!string.IsNullOrEmpty(selectedItem.remarks))
                {
                    remarks.Text = selectedItem.remarks;
                }
                else
                {
                    remarks.Text = "No Remarks";
                }
                if (!string.IsNullOrEmpty(item.homework_upload_date))
                {
                    DueDate.Text = item.homework_upload_date;
                    DueDate.TextColor = Color.Green;


                }

                Title.Text = item.Title;

                // A text_type of "H" shows the text in desc; every other value uses desc1.
                if (item.text_type.Equals("H"))
                {
                    desc.IsVisible = true;
                    desc1.IsVisible = false;
                    desc.Text = item.Text;
                }
                else
                {
                    desc.IsVisible = false;
                    desc1.IsVisible = true;
                    desc1.Text = item.Text;
                }

                // homework_upload_file holds the allowUpload flag copied in ShowNotifications, so
                // the uploaded link shows only for items whose flag is non-empty and not "1".
                if (string.IsNullOrEmpty(item.homework_upload_file) || item.homework_upload_file.Equals("1"))
                {
                    uploaded.IsVisible = false;
                }
                else
                {
                    uploaded.IsVisible = true;
                }

                // The attachment link shows only when the item has a file name.
                if (string.IsNullOrEmpty(item.file))
                {
                    attachement.IsVisible = false;
                }
                else
                {
                    attachement.IsVisible = true;
                }

                Services.Services.SeenHomework(item.homework_id, App.studentInfo.student_id);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void HomeWorkView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
        }

        /// <summary>
        /// Builds the URL of the student's submitted file from work_id plus the extension of
        /// homework_upload_file. Example: "a.pdf" keeps ".pdf", giving uploads/student_work/
        /// followed by work_id and ".pdf". With no '.', LastIndexOf returns -1, Remove throws, and
        /// the catch ends the handler.
        /// </summary>
        private void uploaded_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (selectedItem != null)
                {
                    string type = selectedItem.homework_upload_file;
                    type = type.Remove(0, type.LastIndexOf('.'));
                    var fileurl = "";
                    if (App.systemType.Equals("renlelio"))
                    {
                        // The "renlelio" layout adds the selected unit folder, as it does for
                        // homework attachments.
                        fileurl = App.systemURL + "uploads/student_work/" + App.SelectedUnitID + "/" +
                                       selectedItem.work_id + type;
                    }
                    else
                    {
                        fileurl = App.systemURL + "uploads/student_work/" +
                                       selectedItem.work_id + type;
                    }
                    App.fileurl = fileurl;
                    Navigation.PushAsync(new Attachment.AttachmentPage(fileurl, selectedItem.homework_upload_file));
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Opens the selected item's attachment with the same URL layout as ImageButton_Clicked.
        /// There is no try here, so an exception from the navigation call is not caught in this
        /// handler.
        /// </summary>
        private void attached_Tapped(object sender, EventArgs e)
        {
            if (selectedItem != null)
            {
                var fileurl = "";
                if (App.systemType.Equals("renlelio"))
                {
                    fileurl = App.systemURL + "uploads/homework/" + App.SelectedUnitID + "/" + selectedItem.file;
                }
                else
                {
                    fileurl = App.systemURL + "uploads/home_work/" + selectedItem.file;

                }
                App.fileurl = fileurl;
                Navigation.PushAsync(new Attachment.AttachmentPage(fileurl, selectedItem.fileName));
            }
        }
    }
}
