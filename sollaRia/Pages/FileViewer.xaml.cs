/*
 * Shows a remote document in a page, picking the viewer from the link text. Office-type links open
 * in a web view through the online Office viewer. PDF links are downloaded into the bound view
 * model that feeds the PDF control. Any other link loads straight into the web view. The download
 * button passes the stored url to a platform downloader, whose completion event tells the user
 * whether the save worked.
 */
using Acr.UserDialogs;
using sollaRia.Renderer;
using Plugin.Connectivity;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileViewer : ContentPage
    {
        /// <summary>
        /// Keeps the constructor's source so Download_Clicked can hand it to the downloader later.
        /// </summary>
        private string url;

        public FileViewer(string source)
        {
            InitializeComponent();
            this.url = source;

            if (source.ToLower().EndsWith(".ppt") || source.ToLower().Contains(".ppt") ||
                source.ToLower().EndsWith(".pptx") || source.ToLower().Contains(".pptx") ||
                source.ToLower().EndsWith(".doc") || source.ToLower().Contains(".doc")||
                source.ToLower().EndsWith(".docx") || source.ToLower().Contains(".docx") ||
                source.ToLower().EndsWith(".xls") || source.ToLower().Contains(".xls") ||
                source.ToLower().EndsWith(".xlsx") || source.ToLower().Contains(".xlsx"))
            {
                // The link is escaped, so its own '&' or '#' stays part of the source.
                Uri officeViewer = new Uri("https://view.officeapps.live.com/op/view.aspx?src=" + Uri.EscapeDataString(source));
                // Each branch makes visible only the control it uses.
                webview.IsVisible = true;
                webview.Source = officeViewer;

            }
            else if (source.ToLower().EndsWith(".pdf") || source.ToLower().Contains(".pdf"))
            {
                // In the PDF branch save is the only toolbar item switched on; print and bookmark
                // are hidden.
                downloadbutton.IsVisible = false;
                pdfViewerControl.IsVisible = true;
                pdfViewerControl.Toolbar.SetToolbarItemVisibility("save", true);
                pdfViewerControl.Toolbar.SetToolbarItemVisibility("print", false);
                pdfViewerControl.Toolbar.SetToolbarItemVisibility("bookmark", false);
                pdfViewerControl.Toolbar.Enabled = true;
                // LoadPdf is async void, so the constructor returns before the bytes arrive, and
                // the document shows once the stream property is set.
                LoadPdf(source);
            }
            else
            {
                // A relative or malformed link makes new Uri throw here, so the page fails to
                // construct.
                Uri uri = new Uri(url);

                webview.IsVisible = true;
                webview.Source = uri;
            }

        }

        /// <summary>
        /// Downloads the PDF into the view model the viewer's InputFileStream is bound to.
        /// </summary>
        private async void LoadPdf(string source)
        {
            // Any failure lands in the catch and shows one alert. That includes a network error, a
            // non-success status from GetByteArrayAsync, or a BindingContext that is not a
            // PdfViewerViewModel.
            try
            {
                UserDialogs.Instance.ShowLoading("Loading...");
                using var client = new HttpClient();
                ((Views.PdfViewerViewModel)BindingContext).PdfDocumentStream = new MemoryStream(await client.GetByteArrayAsync(source));
            }
            catch (Exception)
            {
                await DisplayAlert("Alert", "Unable to load document.", "OK");
            }
            finally
            {
                // Runs on both paths, so the loading dialog never stays up.
                UserDialogs.Instance.HideLoading();
            }
        }

        private void PdfViewerControl_DocumentSaveInitiated(object sender, DocumentSaveInitiatedEventArgs args)
        {
            _ = args.SaveStream;
        }

        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                // DependencyService.Get returns null when no implementation is registered, and the
                // event access below then throws into the catch.
                IDownloader downloader = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading File... ");
                // Removing before adding leaves one subscription from this page, so repeated taps
                // don't raise the result alert several times.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;
                // The result comes back through OnFileDownloaded, which hides the loading dialog.
                downloader.DownloadFile(url, $"Download");
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                DisplayAlert("Error", "Error while saving the file", "Close");
            }

        }

        protected override bool OnBackButtonPressed()
        {
            // Return true if you don't want to the back button to be pressed
            return true;
        }

        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            // The dialog is hidden before either outcome is reported.
            UserDialogs.Instance.HideLoading();
            if (e.FileSaved)
            {
                // On UWP the alert is posted to the main thread and not awaited, so this handler
                // returns before it appears.
                if (Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.DisplayAlert("Downloaded", "File Saved Successfully", "Close");
                    });
                }
                else
                {
                    await this.DisplayAlert("Downloaded", "File Saved Successfully in Download", "Close");
                }
            }
            else
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await this.DisplayAlert("Error", "Error while saving the file", "Close");
                    });
                }
                else
                {
                    await this.DisplayAlert("Error", "Error while saving the file", "Close");
                }
            }
        }

        /// <summary>
        /// Sends the link through the system share sheet with a fixed title.
        /// </summary>
        public async Task ShareUri(string uri)
        {
            await Share.RequestAsync(new ShareTextRequest
            {
                Uri = uri,
                Title = "Share Web Link"
            });
        }
    }
}
