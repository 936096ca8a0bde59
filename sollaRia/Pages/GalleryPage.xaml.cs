/*
 * Shows the photos of one gallery album in a list and a carousel that stay in step, with a
 * position counter and arrow buttons that wrap around. The constructor sets the page title and
 * starts LoadPhotos. LoadPhotos reads the album from cached JSON or from the service, fills in
 * defaults, builds each photo URL, and binds the shared galleryPageModes collection to both views.
 * The tap, position-change and arrow handlers all index galleryPageModes by the carousel Position.
 * Tapping the open-image control pushes AttachmentPage with the link of the current photo.
 */
using Acr.UserDialogs;
using sollaRia.Model;
using sollaRia.Pages.Attachment;
using sollaRia.Services;
using Newtonsoft.Json;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;

namespace sollaRia.Pages
{
    [DesignTimeVisible(false)]
    public partial class GalleryPage : ContentPage
    {
        public GalleryPage(Gallery selectedAlbum)
        {
            InitializeComponent();
            Title = selectedAlbum.title;
            // LoadPhotos is async void, so the constructor returns before any photos arrive, and
            // load errors are reported inside LoadPhotos rather than to the caller.
            LoadPhotos(selectedAlbum.id);
        }

        /// <summary>
        /// Every handler indexes this collection with photocarouselView.Position, so it must hold
        /// the same items, in the same order, as the ItemsSource of both views.
        /// </summary>
        ObservableCollection<Album> galleryPageModes = new ObservableCollection<Album>();
        private async void LoadPhotos(string id)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Loading Photos ... ", MaskType.Black);
                galleryPageModes = new ObservableCollection<Album>();
                GalleryPageMode obj = null;
                // A non-empty cached JSON entry under "GalleryPhoto" + album id is used instead of
                // asking the server; the refresh after the load updates it for the next visit.
                if (string.IsNullOrEmpty(PersistentStorage.Load("GalleryPhoto" + id)))
                    obj = await Services.Services.GalleryPhotosService(App.studentInfo.unit_id, id);
                else
                    obj = JsonConvert.DeserializeObject<GalleryPageMode>(PersistentStorage.Load("GalleryPhoto" + id));
                if (obj != null)
                {
                    // Status is compared case-insensitively through ToLower. For any other status
                    // the loading dialog is hidden and the views keep whatever visibility they
                    // already had.
                    if (obj.Status.ToLower().Equals("success"))
                    {
                        if (obj.album.Count > 0)
                        {
                            foreach (var item in obj.album)
                            {
                                // Missing fields get defaults. An empty pic becomes "avatar.jpg",
                                // which sends the item to the placeholder image branch below and
                                // leaves its ImageLink unset.
                                if (string.IsNullOrEmpty(item.gallery))
                                    item.gallery = "N/A";
                                if (string.IsNullOrEmpty(item.pic))
                                    item.pic = "avatar.jpg";
                                if (!item.pic.Equals("avatar.jpg"))
                                {
                                    // Only the "renlelio" system puts the company id in the photo
                                    // path. For example, company 7, album 12 and pic "a.jpg" give
                                    // systemURL + "uploads/gallery/7/12/photo/a.jpg". Otherwise
                                    // the result is systemURL + "uploads/gallery/12/photo/a.jpg".
                                    if (App.systemType.Equals("renlelio"))
                                    {
                                        // CacheValidity of TimeSpan(1, 0, 0, 0) keeps the
                                        // downloaded image for one day. ImageLink holds the same
                                        // URL as a string, which OpenImage_Tapped later passes to
                                        // AttachmentPage.
                                        item.ImageUrl = new UriImageSource { Uri = new Uri(App.systemURL + "uploads/gallery/" + App.studentInfo.company_id + "/" + id + "/photo/" + item.pic), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
                                        item.ImageLink = App.systemURL + "uploads/gallery/" + App.studentInfo.company_id + "/" + id + "/photo/" + item.pic;
                                    }
                                    else
                                    {
                                        item.ImageUrl = new UriImageSource { Uri = new Uri(App.systemURL + "uploads/gallery/" + id + "/photo/" + item.pic), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
                                        item.ImageLink = App.systemURL + "uploads/gallery/" + id + "/photo/" + item.pic;
                                    }
                                }
                                else
                                    item.ImageUrl = new UriImageSource { Uri = new Uri("https://upload.wikimedia.org/wikipedia/commons/thumb/a/ac/No_image_available.svg/480px-No_image_available.svg.png"), CachingEnabled = true, CacheValidity = new TimeSpan(1, 0, 0, 0) };
                                // Items are added in the order the response gives them, so a list
                                // index and a carousel position refer to the same photo.
                                galleryPageModes.Add(item);
                            }
                            photolistview.IsVisible = true;
                            photocarouselView.IsVisible = true;
                            noList.IsVisible = false;
                            right.IsVisible = true;
                            left.IsVisible = true;
                            no_of_photos.IsVisible = true;
                            photolistview.ItemsSource = galleryPageModes;
                            photocarouselView.ItemsSource = galleryPageModes;
                            // Indexing element 0 is safe here because the Count > 0 check above
                            // guarantees at least one item.
                            photolistview.SelectedItem = galleryPageModes[0];
                            setcount();
                        }
                        else
                        {
                            // An empty album hides both views, the arrows and the counter, and
                            // shows the noList placeholder instead.
                            no_of_photos.IsVisible = false;
                            photolistview.IsVisible = false;
                            photocarouselView.IsVisible = false;
                            right.IsVisible = false;
                            left.IsVisible = false;
                            noList.IsVisible = true;
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                    else
                        UserDialogs.Instance.HideLoading();
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Load Album Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                }
            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Load Album Exception", e.Message + "\nPlease Contacr Administration.", "OK!");
            }
            // This second request for the same album runs after every outcome of the load above.
            // It is neither awaited nor used, so this catch sees only exceptions thrown before the
            // call returns its task.
            try
            {
                Services.Services.GalleryPhotosService(App.studentInfo.unit_id, id);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Moves the carousel to the tapped photo. If ItemData is not in the collection, IndexOf
        /// gives -1. Changing Position raises PositionChanged, which updates the selection and the
        /// counter, and any exception is swallowed.
        /// </summary>
        private void photolistview_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                photocarouselView.Position = galleryPageModes.IndexOf(e.ItemData as Album);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the photo at the current carousel position. Placeholder items have no ImageLink,
        /// and any failure, such as an index out of range, is swallowed.
        /// </summary>
        private async void OpenImage_Tapped(object sender, EventArgs args)
        {
            try
            {
                await Navigation.PushAsync(new AttachmentPage(galleryPageModes[photocarouselView.Position].ImageLink, ""));
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Keeps the list in step with the carousel: it scrolls the matching row to the centre with
        /// animation, selects that row, and refreshes the counter.
        /// </summary>
        private void photocarouselView_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            try
            {
                photolistview.LayoutManager.ScrollToRowIndex(photocarouselView.Position, Syncfusion.ListView.XForms.ScrollToPosition.Center, true);
                photolistview.SelectedItem = galleryPageModes[photocarouselView.Position];
                setcount();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Wraps from the last photo to the first. With 5 photos, Position 4 goes to 0 and any
        /// other position goes up by one.
        /// </summary>
        private void right_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (photocarouselView.Position == (galleryPageModes.Count - 1))
                    photocarouselView.Position = 0;
                else
                    photocarouselView.Position = photocarouselView.Position + 1;
                photolistview.SelectedItem = galleryPageModes[photocarouselView.Position];
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Wraps from the first photo to the last. With 5 photos, Position 0 goes to 4 and any
        /// other position goes down by one.
        /// </summary>
        private void left_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (photocarouselView.Position == 0)
                    photocarouselView.Position = (galleryPageModes.Count - 1);
                else
                    photocarouselView.Position = photocarouselView.Position - 1;
                photolistview.SelectedItem = galleryPageModes[photocarouselView.Position];
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Shows the position as one-based over the total. For example, Position 2 in an album of 5
        /// gives "3 / 5".
        /// </summary>
        private void setcount()
        {
            string count = (photocarouselView.Position + 1).ToString() + " / ";
            no_of_photos.Text = count + galleryPageModes.Count.ToString();
        }
    }
}
