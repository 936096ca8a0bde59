/*
 * Shows a student's class agenda: a profile header filled from App.studentInfo, a list of agenda
 * entries grouped under date headings, and a detail pane for the tapped entry with an attachment
 * viewer and a download button. OnAppearing resets agenda.Data and calls LoadAgenda, which checks
 * connectivity, asks Services.AgendaService for the student's entries and passes them to
 * ShowNotifications. When the checks fail or the request throws, LoadAgenda falls back to JSON
 * stored under the "Agenda" key in PersistentStorage. ShowNotifications turns entries into view
 * models, sorts them newest first and groups them by long-form date. Tapping an entry stores it in
 * selectedItem and filePath, which the attachment tap and the Download button then use to build
 * the file URL.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using sollaRia.Common;
using sollaRia.Models;
using sollaRia.Pages.Attachment;
using sollaRia.Renderer;
using sollaRia.Services;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace sollaRia.Pages
{
    public partial class AgendaPage : ContentPage
    {
        /// <summary>
        /// Last Agenda_Model whose Status was "success", whether it came from the service or from
        /// storage.
        /// </summary>
        private Agenda_Model list;
        /// <summary>
        /// Entry last tapped in the list; it stays null until a tap, and until then attached_Tapped
        /// does nothing.
        /// </summary>
        private Agenda_ViewModel selectedItem;

        /// <summary>
        /// Data is replaced with an empty list in OnAppearing and cleared at the start of
        /// ShowNotifications, so it holds only the entries of the latest load.
        /// </summary>
        private Agenda agenda = new Agenda();
        private ObservableCollection<GroupedAgenda_Model> _GroupedAgenda_Models;

        /// <summary>
        /// Entries from the latest ShowNotifications call, newest date first; ImageButton_Clicked
        /// searches it by file name.
        /// </summary>
        private List<Agenda_ViewModel> sorted;

        private ObservableCollection<GroupedAgenda_Model> GroupedAgenda_Models
        {
            get { return _GroupedAgenda_Models; }
            set { _GroupedAgenda_Models = value;}
        }
        /// <summary>
        /// Incremented on each online attempt or failed connectivity check and reset to 0 when a
        /// load yields entries; the stored-data path retries through Button_Clicked only while it
        /// is at most 3.
        /// </summary>
        int loadCount;
        ActivityIndicator loader = new ActivityIndicator();
        /// <summary>
        /// filePath is set from the tapped entry and read by Download_Clicked; start begins as
        /// today's date in yyyy-MM-dd form and moves back 30 days on each Button_Clicked call.
        /// </summary>
        string filePath = "", url = "",start=DateTime.Now.ToString("yyyy-MM-dd");
        public AgendaPage()
        {
            InitializeComponent();
            // Only the header is filled here; agenda entries are loaded in OnAppearing.
            LoadUserData();
        }

        public void LoadUserData()
        {
            //Display Uesr profile details
            string[] a = App.studentInfo.name.Split();
            // Split() with no arguments splits on whitespace, so a three-part name "A B C" shows
            // as "A B - " plus the school id, while one- or two-part names are shown in full.
            if (a.Count() > 2)
            {
                UserName.Text = a[0] + " " + a[1]+" - "+App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name+" - "+App.studentInfo.school_id;
            }
            UserGrade.Text = "Grade: " + App.studentInfo.classs +" "+App.studentInfo.section;

            SchoolName.Text = App.studentInfo.school_name;
            // A photo of "avatar.jpg" gets an initials avatar instead of a downloaded image.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Custom;
                // As with attachments, the "renlelio" photo path includes the selected unit id.
                if (App.systemType.Equals("renlelio"))
                {
                    // A CacheValidity of TimeSpan(1, 0, 0, 0) lets the cached photo be reused for
                    // one day.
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
                        Uri = new Uri(App.systemURL +ServiceConstants.studentphotoURL + App.studentInfo.photo),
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

            if (Device.Idiom==TargetIdiom.Phone)
            {
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }


        /// <summary>
        /// The service is called only after two checks in a row pass: first IsConnected or a probe
        /// of NetworkHost on port 443, then IsConnected or a probe of RemoteHost; each probe waits
        /// up to 5000 ms.
        /// </summary>
        private async void LoadAgenda()
        {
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
                    // Counted before the request; it goes back to 0 only when at least one entry
                    // arrives.
                    loadCount++;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Agenda ... ", MaskType.None);
                        Agenda_Model response = await Services.Services.AgendaService(App.studentInfo.student_id);

                        if (response != null)
                        {
                            // The comparison with "success" is case-sensitive; any other status is
                            // shown as an alert with the service's Message, and the method returns
                            // without reading the stored copy.
                            if (response.Status.Equals("success"))
                            {
                                list = response;
                                if (response.agendaLists.Count > 0)
                                {
                                    nolist.IsVisible = false;
                                    AgendaView.IsVisible = true;
                                    loadCount = 0;
                                    ShowNotifications(response.agendaLists);
                                }
                                else
                                {
                                    nolist.IsVisible = true;
                                    AgendaView.IsVisible = false;
                                }

                                UserDialogs.Instance.HideLoading();
                                // Returning here means the stored copy below is read only after a
                                // failed connectivity check or an exception.
                                return;
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert(response.Status, response.Message, "OK!");
                                return;
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Agenda Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Agenda Exception", e.Message + "\nPlease Contacr Administration.", "OK!");

                    }
                }
                else
                {
                    loadCount++;
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                loadCount++;
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
            // Stored JSON is deserialized with Newtonsoft.Json and handled like a live response.
            if (PersistentStorage.Load("Agenda") != null)
            {
                if (!string.IsNullOrEmpty(PersistentStorage.Load("Agenda")))
                {
                    var resp = JsonConvert.DeserializeObject<Agenda_Model>(PersistentStorage.Load("Agenda"));
                    if (resp != null)
                    {
                        if (resp.Status.Equals("success"))
                        {
                            list = resp;
                            if (resp.agendaLists.Count > 0)
                            {
                                nolist.IsVisible = false;
                                AgendaView.IsVisible = true;
                                loadCount = 0;
                                ShowNotifications(resp.agendaLists);
                            }
                            // With an empty stored list, Button_Clicked moves start back 30 days
                            // and calls LoadAgenda again. While offline, passes with loadCount 1,
                            // 2 and 3 retry and the fourth stops, so four attempts run in all.
                            if (resp.agendaLists.Count <= 0 && loadCount <= 3)
                            {
                                Button_Clicked(null, null);
                            }
                            UserDialogs.Instance.HideLoading();
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert(resp.Status, resp.Message, "OK!");
                        }

                    }
                }

            }

        }

        // Override Method to handle back button
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true below marks the back press as handled, so this pop is the only
                // navigation it causes.
                Navigation.PopAsync();
            }
            catch (Exception)
            {

            }
            return true;
        }



        // Used to show the list of notifications in List View
        private void ShowNotifications(List<AgendaList> agendaLists)
        {
            // Cleared first so repeated loads, including pull-to-refresh, do not add the same
            // entries twice.
            agenda.Data.Clear();
            foreach (var item in agendaLists)
            {
                bool attachementstatus = false;
                var newone = "new";
                // An empty agenda_file means there is no attachment.
                if(!item.agenda_file.Equals(""))
                {
                    attachementstatus = true;
                }
                else
                {
                    attachementstatus = false;
                }
                // seen_status "No" labels the entry "New" and any other value leaves it blank, so
                // the initial "new" is always replaced.
                if (item.seen_status.Equals("No"))
                {
                    newone = "New";
                }
                else
                {
                    newone = "";
                }
                // item.date is parsed with Convert.ToDateTime three times: Date in yyyy-MM-dd
                // form, Date1 in "MMMM dd, yyyy" form as the group heading, and sortDate as a
                // time-free DateTime for ordering.
                agenda.Data.Add(new Agenda_ViewModel
                {
                    id = item.homework_id.ToString(),
                    Date = Convert.ToDateTime(item.date).Date.ToString("yyyy-MM-dd"),
                    newone=newone,
                    text_type=item.text_type,
                    Date1 = Convert.ToDateTime(item.date).Date.ToString("MMMM dd, yyyy"),
                    Text = item.agenda_Detail,
                    Title = item.subject,
                    hasAttachment =attachementstatus,
                    sortDate=Convert.ToDateTime(item.date).Date,
                    file=item.agenda_file,
                    file_name = item.file_name
                });
            }
            var allAgenda = agenda.Data;

            sorted = allAgenda.OrderByDescending(c => c.sortDate).ToList();

            // Distinct over the sorted list keeps the headings newest first.
            var dates = sorted.Select(c => c.Date1).Distinct();

            GroupedAgenda_Models = new ObservableCollection<GroupedAgenda_Model>();
            foreach (var g in dates)
            {
                GroupedAgenda_Model group = new GroupedAgenda_Model
                {
                    Date = g
                };

                // Members come from allAgenda, not sorted, so within one date they keep the
                // service's order; each entry lands in exactly one group because the keys are its
                // own Date1 values.
                var singlegroup = allAgenda.Where(x => x.Date1 == g).ToList();

                foreach (var item in singlegroup)
                {
                    group.Add(item);
                }
                GroupedAgenda_Models.Add(group);
            }

            AgendaView.ItemsSource = GroupedAgenda_Models;

            if (agenda.Data.Count <= 0)
            {
                nolist.IsVisible = true;
                AgendaView.IsVisible = false;
            }

            // The refresh indicator is turned off at once and LoadAgenda runs again; the command
            // is recreated on every call.
            AgendaView.RefreshCommand = (new Command(() => { AgendaView.IsRefreshing = false; LoadAgenda(); }));
            
        }
       

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button's CommandParameter is matched against each entry's file; First throws
                // when nothing matches, the empty catch swallows it, and no page opens. With
                // duplicate file names the newest entry wins.
                var notificationitem = sorted.First(item => item.file == ((sender as ImageButton).CommandParameter).ToString());

                // For "renlelio" the selected unit id is added as a folder under
                // uploads/class_agenda.
                if (App.systemType.Equals("renlelio"))
                {
                    // For the "renlelio" system type, attachments sit under a per-unit folder. Other
                    // system types use the flat class_agenda folder.
                    App.fileurl = App.systemURL+"uploads/class_agenda/" + App.SelectedUnitID + "/" + notificationitem.file;
                }
                else
                {
                    App.fileurl = App.systemURL + "uploads/class_agenda/" + notificationitem.file;
                }
                Navigation.PushAsync(new AttachmentPage(App.fileurl, notificationitem.file_name));
            }
            catch (Exception)
            { 
            }
        }

        //Once Chat Room is Loaded Handle chatRoom Loaded Event 
        private void chatRoom_Navigated(object sender, WebNavigatedEventArgs e)
        {
            loader.IsVisible = false;
        }

        //Once Chat Room is loading, handle chatRoom Loading Event
        private void chatRoom_Navigating(object sender, WebNavigatingEventArgs e)
        {
            loader.IsVisible = true;
        }

        //Download Button to Download the agenda file
        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The handler is removed before it is added, so repeated taps keep one
                // subscription and show one result alert per download.
                var downloader = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Agenda File... ", MaskType.None);
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

                // Before any entry is tapped filePath is "", so the URL ends at the folder.
                if (App.systemType.Equals("renlelio"))
                {
                    url = App.systemURL + "uploads/class_agenda/" + App.SelectedUnitID + "/"+ filePath;
                }
                else
                {
                    url = App.systemURL + "uploads/class_agenda/" + filePath;
                }
                // The loading dialog stays open until Downloader_OnFileDownloaded hides it.
                downloader.DownloadFile(url, "Download");
            }
            catch (Exception)
            { 
            }
        }

        //Download Event Handler
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            // FileSaved picks which of the two alerts appears.
            if (e.FileSaved)
            {
                await DisplayAlert("Downloaded", "File Saved Successfully", "Close");
            }
            else
            {
                await DisplayAlert("Error", "Error while saving the file", "Close");
            }
        }

        //Handle Close Button of Agenda View Details Template
        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The child at index 1 is treated as the detail overlay; clearing SelectedItem
                // also removes the row highlight.
                if (grid.Children.Count > 1)
                {
                    grid.Children.RemoveAt(1);
                    AgendaView.SelectedItem = null;
                    
                }
            }
            catch (Exception)
            { 
            }
        }

        //Move the start date 30 days back and reload the agenda
        private void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                // start is parsed back from its yyyy-MM-dd text, moved 30 days earlier and stored
                // in the same form.
                start = System.Convert.ToDateTime(start).AddDays(-30).ToString("yyyy-MM-dd");
                LoadAgenda();
            }
            catch (Exception)
            { 
            }
        }

        //Once Agenda Page is Appearing, Handle OnAppearing Method
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // The alert is not awaited, so loading starts while it is still on screen.
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            try
            {
                // A fresh list before each load keeps entries from an earlier visit out of the
                // view.
                agenda.Data = new List<Agenda_ViewModel>();
                LoadAgenda();
            }
            catch (Exception)
            { 
            }
        }

        //Agenda List Item Tapped to show the notification template in detail 
        private async void AgendaView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // A non-Agenda_ViewModel item gives null here, and the NullReferenceException on
                // the next member access is swallowed by the empty catch.
                Agenda_ViewModel notificationitem = e.Item as Agenda_ViewModel;
                details.IsVisible=true;
                notap.IsVisible = false;
                
                selectedItem = notificationitem;
                // The download button takes the tapped entry's attachment.
                filePath = notificationitem.file;
                Title.Text = notificationitem.Title;
                // text_type "H" shows the text in desc; any other value shows it in desc1.
                if(notificationitem.text_type.Equals("H"))
                {
                    desc.IsVisible = true;
                    desc1.IsVisible = false;
                    desc.Text = notificationitem.Text;
                }
                else
                {
                    desc1.IsVisible = true;
                    desc.IsVisible = false;
                    desc1.Text = notificationitem.Text;
                }
              
                if (string.IsNullOrEmpty(notificationitem.file))
                {
                    attachement.IsVisible = false;
                }
                else
                {
                    attachement.IsVisible = true;
                }
                // The entry is marked seen after the details are shown; its "New" label in the
                // list changes only on the next load.
                await Services.Services.SeenAgenda(notificationitem.id, App.studentInfo.student_id);
            }
            catch (Exception)
            { 
            }
        }

        private void attached_Tapped(object sender, EventArgs e)
        {
            // URL building matches ImageButton_Clicked, but the file comes from selectedItem
            // instead of a button parameter.
            if(selectedItem!=null)
            {
                if (App.systemType.Equals("renlelio"))
                {
                    App.fileurl = App.systemURL + "uploads/class_agenda/" + App.SelectedUnitID + "/" + selectedItem.file;
                }
                else
                {
                    App.fileurl = App.systemURL + "uploads/class_agenda/" + selectedItem.file;
                }
                Navigation.PushAsync(new AttachmentPage(App.fileurl, selectedItem.file_name));
            }
        }
    }
}
