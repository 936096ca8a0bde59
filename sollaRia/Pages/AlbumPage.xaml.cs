/*
 * Shows a student's gallery albums in two tabs, one for the whole school and one for the student's
 * class, chosen with a two-item switch. The constructor starts a load that is not awaited. The
 * load reads album data from a cached JSON string in PersistentStorage, or from the gallery
 * service when that cache is empty. It then fills in placeholders for missing fields, picks a
 * thumbnail for each album and sorts the albums into two collections. The end of the load, the
 * switch handler and the info handler all use those two fields and the switch index to choose what
 * the list shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Acr.UserDialogs;
using sollaRia.Model;
using sollaRia.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlbumPage : ContentPage
    {
        /// <summary>
        /// Albums whose gallery_type is "s". A new instance replaces it at the start of each load,
        /// and the list shows it while the first tab is selected.
        /// </summary>
        ObservableCollection<Gallery> albumSchool = new ObservableCollection<Gallery>();
        /// <summary>
        /// Albums for the student's own class, matched through their class_gallery entries. The
        /// list shows it while the second tab is selected.
        /// </summary>
        ObservableCollection<Gallery> albumClass = new ObservableCollection<Gallery>();

        public AlbumPage()
        {
            InitializeComponent();

            // Index 0 is the school tab and index 1 is the class tab; every handler below depends
            // on this order.
            RecordSwitch.ItemsSource = new List<string> { "School", "Class" };

            // LoadAlbum is async void, so the constructor returns at once and the page appears
            // behind the loading overlay while the data is fetched.
            LoadAlbum();
        }

        private async void LoadAlbum()
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Loading Album ... ", MaskType.Black);

                // Fresh collections make a repeated load start empty; the list is pointed at them
                // again further down.
                albumSchool = new ObservableCollection<Gallery>();
                albumClass = new ObservableCollection<Gallery>();
                AlbumPageMode list = null;

                // A non-empty cached string under "GalleryAlbums" takes priority, and the service
                // is queried only when that cache is empty.
                if (String.IsNullOrEmpty(PersistentStorage.Load("GalleryAlbums")))
                {
                    list = await Services.Services.GalleryAlbumService(App.studentInfo.unit_id);
                }
                else
                {
                    list = JsonConvert.DeserializeObject<AlbumPageMode>(PersistentStorage.Load("GalleryAlbums"));
                }

                if (list != null)
                {
                    // ToLower makes the check case-insensitive, so "Success" also passes. Any
                    // other status only hides the overlay and leaves the list as it was.
                    if (list.Status.ToLower().Equals("success"))
                    {

                        if (list.gallery.Count() > 0)
                        {
                            albumlistview.IsVisible = true;
                            noList.IsVisible = false;

                            foreach (var item in list.gallery)
                            {
                                // These placeholders let the later Equals calls run on fields that
                                // could be null, and give the UI text to show. Later code reads
                                // "avatar.jpg" as "no picture" and "N/A" as "no link".
                                if (String.IsNullOrEmpty(item.title)) item.title = "Unknown Album";
                                if (String.IsNullOrEmpty(item.gallery_type)) item.gallery_type = "N/A";
                                if (String.IsNullOrEmpty(item.type)) item.type = "N/A";
                                if (String.IsNullOrEmpty(item.link)) item.link = "N/A";
                                if (String.IsNullOrEmpty(item.pic)) item.pic = "avatar.jpg";

                                if (String.IsNullOrEmpty(item.description)) item.description = "No Description";
                                
                                // Albums of type "l" get a play-button image and have their photo
                                // flag cleared. Every other type, including the "N/A" placeholder,
                                // is treated as photos.
                                if (item.type.Equals("l"))
                                {
                                    item.photovisible = false;
                                    item.ImageUrl = Helpers.Helpers.GetImageFromResource("Assets.playbutton.png");
                                }
                                else //Photos
                                {
                                    item.photovisible = true;

                                    if (!item.pic.Equals("avatar.jpg"))
                                    {
                                        // The "renlelio" system nests uploads under the company id,
                                        // e.g. systemURL + "uploads/gallery/7/12/a.jpg" for
                                        // company 7, album 12; others use
                                        // "uploads/gallery/12/a.jpg".
                                        if (App.systemType.Equals("renlelio"))
                                        {
                                            // Caching lasts one day, because TimeSpan(1, 0, 0, 0)
                                            // is 1 day, 0 hours, 0 minutes and 0 seconds.
                                            item.ImageUrl = new UriImageSource
                                            {
                                                Uri = new Uri(App.systemURL + "uploads/gallery/" + App.studentInfo.company_id + "/" + item.id + "/" + item.pic),
                                                CachingEnabled = true,
                                                CacheValidity = new TimeSpan(1, 0, 0, 0)
                                            };
                                        }
                                        else
                                        {
                                            item.ImageUrl = new UriImageSource
                                            {
                                                Uri = new Uri(App.systemURL + "uploads/gallery/" + item.id + "/" + item.pic),
                                                CachingEnabled = true,
                                                CacheValidity = new TimeSpan(1, 0, 0, 0)
                                            };
                                        }

                                       
                                    }
                                    else
                                    {
                                        // The "avatar.jpg" placeholder set above means the album
                                        // had no picture, so a bundled image is used instead of
                                        // building a URL.
                                        item.ImageUrl = Helpers.Helpers.GetImageFromResource("Assets.noimage.png");

                                    }
                                }
                                    

                                // Any gallery_type other than "s" goes to the class branch,
                                // including the "N/A" placeholder.
                                if (item.gallery_type.Equals("s"))
                                {
                                    albumSchool.Add(item);
                                }
                                else
                                {
                                    // An album is added once for each class_gallery entry whose
                                    // class_id equals the student's class_id. An album with no
                                    // matching entry appears in neither tab.
                                    foreach (var cLass in item.class_gallery)
                                    {
                                        if (cLass.class_id.Equals(App.studentInfo.class_id))
                                        {
                                            albumClass.Add(item);
                                        }
                                    }

                                }

                            }

                            // The current tab is applied again here because a tab change made
                            // during the load would have found the collections still empty.
                            if (RecordSwitch.SelectedIndex == 0)
                            {
                                if (albumSchool.Count > 0)
                                {
                                    albumlistview.IsVisible = true;
                                    noList.IsVisible = false;
                                    albumlistview.FlowItemsSource = albumSchool;
                                }
                                else
                                {
                                    albumlistview.IsVisible = false;
                                    noList.IsVisible = true;
                                }
                            }
                            else
                            {
                                if (albumClass.Count > 0)
                                {
                                    albumlistview.IsVisible = true;
                                    noList.IsVisible = false;
                                    albumlistview.FlowItemsSource = albumClass;
                                }
                                else
                                {
                                    albumlistview.IsVisible = false;
                                    noList.IsVisible = true;
                                }
                            }                            
                        }
                        else
                        {
                            albumlistview.IsVisible = false;
                            noList.IsVisible = true;
                        }

                        // The overlay was shown before any branch was chosen, so each branch has
                        // to hide it.
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    // A null result, whether from the service or from the cached JSON, ends the
                    // load with this alert.
                    await DisplayAlert("Load Album Exception", "Null Exception in Response" + "\n" + "Please Contacr Administration.", "OK!");
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Load Album Exception", ex.Message + "\n" + "Please Contacr Administration.", "OK!");
            }

            try
            {
                // The service is called again once loading is over, whether the load succeeded or
                // failed. The call is not awaited and its result is discarded, so this try catches
                // only errors raised before the call returns.
                Services.Services.GalleryAlbumService(App.studentInfo.unit_id);
            }
            catch (Exception)
            {

            }
           
        }

        private async void albumlistview_FlowItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If the tapped item is not a Gallery, item is null and reading item.type throws
                // into the empty catch, so the tap is ignored.
                var item = e.Item as Gallery;

                // Only "p" opens the photo page; "l" and placeholder types go to the link branch,
                // where a missing link was already replaced by "N/A".
                if (item.type.Equals("p"))
                {
                    await Navigation.PushAsync(new GalleryPage(item));
                }
                else
                {
                    // The link page opens only when both tests pass; otherwise the user gets the
                    // not-found alert.
                    if (!String.IsNullOrEmpty(item.link) && !item.link.Equals("N/A"))
                    {
                        await Navigation.PushAsync(new Attachment.AttachmentPage(item.link, item.title));
                    }
                    else
                    {
                        await DisplayAlert("Not Found","Link not available for this video","OK!");
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows an album's title and description in an alert. The button's CommandParameter holds
        /// the album id, which is looked up in the collection of the selected tab.
        /// </summary>
        private async void info_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (RecordSwitch.SelectedIndex == 0)
                {
                    // First throws when no album has that id. Reading CommandParameter throws when
                    // sender is not an ImageButton. In both cases the empty catch drops the click
                    // without any alert.
                    var item = albumSchool.First(album => album.id == (sender as ImageButton).CommandParameter.ToString());
                    await DisplayAlert(item.title, item.description, "OK!");
                }
                else
                {
                    var item = albumClass.First(album => album.id == (sender as ImageButton).CommandParameter.ToString());
                    await DisplayAlert(item.title, item.description, "OK!");
                }
            }
            catch(Exception)
            { }
        }

        /// <summary>
        /// Points the list at the collection for the chosen tab, or shows the noList view when that
        /// collection is empty.
        /// </summary>
        private void RecordSwitch_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            try
            {

                // The source is cleared first so that, when the chosen collection is empty, the
                // list keeps none of the other tab's items.
                albumlistview.FlowItemsSource = null;

                // This tab logic matches the end of LoadAlbum, so any change to how tabs map to
                // collections has to be made in both places.
                if (RecordSwitch.SelectedIndex == 0)
                {
                    if (albumSchool.Count > 0)
                    {
                        albumlistview.IsVisible = true;
                        noList.IsVisible = false;
                        albumlistview.FlowItemsSource = albumSchool;
                    }
                    else
                    {
                        albumlistview.IsVisible = false;
                        noList.IsVisible = true;
                    }
                }
                else
                {
                    if (albumClass.Count > 0)
                    {
                        albumlistview.IsVisible = true;
                        noList.IsVisible = false;
                        albumlistview.FlowItemsSource = albumClass;
                    }
                    else
                    {
                        albumlistview.IsVisible = false;
                        noList.IsVisible = true;
                    }                   
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
