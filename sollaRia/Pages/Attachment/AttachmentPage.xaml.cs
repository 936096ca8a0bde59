/*
 * Shows a document given by URL in one of three ways: PDFs are downloaded and loaded into an
 * embedded PDF viewer, Office files are opened in a web view through an online Office viewer, and
 * any other URL opens directly in the web view. The constructor stores the source and file name
 * and starts Get without awaiting it, so loading continues after the page is built. The share
 * handlers all write a file to the app data directory, named after the last URL segment, and hand
 * it to the platform share sheet. The PDF viewer's save button takes that path with the viewer's
 * own stream, and the Share button downloads the file again first.
 */
using Acr.UserDialogs;
using sollaRia.Helpers;
using Syncfusion.SfPdfViewer.XForms;
using System;
using System.IO;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages.Attachment
{
    public partial class AttachmentPage : ContentPage
    {
        private readonly string src;
        private readonly string name;

        /// <summary>
        /// Get is async void, so construction returns before the download ends; load failures are
        /// handled inside Get by an alert and a pop.
        /// </summary>
        public AttachmentPage(string source, string filename)
        {
            InitializeComponent();
            src = source;
            name = filename;
            Get(src);
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the page leaves only through the
        /// PopAsync started here; that pop is not awaited, and an exception thrown while starting
        /// it is caught and ignored.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                Navigation.PopAsync();
            }
            catch (Exception e)
            {
            }
            return true;
        }


        /// <summary>
        /// A null or empty source shows an alert and leaves the page; otherwise the lowercased URL
        /// decides between the PDF viewer and the web view.
        /// </summary>
        public async void Get(string source)
        {
            if (string.IsNullOrEmpty(source))
            {
                await DisplayAlert("Alert", "Unable to load document.", "OK");
                await Navigation.PopAsync(true);
                return;
            }

            // Matching ".pdf" anywhere also catches URLs with a query after the extension, e.g.
            // ".../a.pdf?x=1".
            if (source.ToLower().EndsWith(".pdf") || source.ToLower().Contains(".pdf"))
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // Only the major version is compared: "9.0" gives 9, which uses the viewer;
                    // majors below 5 show the VersonControl view instead.
                    string[] android_version = DeviceInfo.VersionString.Split('.');

                    int main_v = int.Parse(android_version[0]);

                    if (main_v >= 5)
                    {
                        try
                        {
                            UserDialogs.Instance.ShowLoading("Loading...");
                            HttpClient httpClient = new HttpClient();
                            var resultssss = await httpClient.GetAsync(source);
                            // A non-success status throws here and lands in the catch, which
                            // alerts and pops the page.
                            resultssss.EnsureSuccessStatusCode();
                            var strssss = await resultssss.Content.ReadAsStreamAsync();

                            PdfViewerView1.IsVisible = true;
                            // Save is kept visible because it raises
                            // pdfViewer1_DocumentSaveInitiated; signature, print and bookmark are
                            // hidden.
                            pdfViewer1.Toolbar.SetToolbarItemVisibility("signature", false);
                            pdfViewer1.Toolbar.SetToolbarItemVisibility("save", true);
                            pdfViewer1.Toolbar.SetToolbarItemVisibility("print", false);
                            pdfViewer1.Toolbar.SetToolbarItemVisibility("bookmark", false);
                            pdfViewer1.LoadDocument(strssss);
                        }
                        catch
                        {
                            await DisplayAlert("Alert", "Unable to load document.", "OK");
                            await Navigation.PopAsync(true);
                        }
                        finally
                        {
                            // Runs on success and failure alike, so the loading indicator never
                            // stays up.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        VersonControl.IsVisible = true;
                    }
                }
                else
                {
                    // Other platforms skip the version check and follow the same download-and-load
                    // steps.
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading...");
                        HttpClient httpClient = new HttpClient();
                        var resultssss = await httpClient.GetAsync(source);
                        resultssss.EnsureSuccessStatusCode();
                        var strssss = await resultssss.Content.ReadAsStreamAsync();

                        PdfViewerView1.IsVisible = true;
                        pdfViewer1.Toolbar.SetToolbarItemVisibility("signature", false);
                        pdfViewer1.Toolbar.SetToolbarItemVisibility("save", true);
                        pdfViewer1.Toolbar.SetToolbarItemVisibility("print", false);
                        pdfViewer1.Toolbar.SetToolbarItemVisibility("bookmark", false);
                        pdfViewer1.LoadDocument(strssss);
                    }
                    catch
                    {
                        await DisplayAlert("Alert", "Unable to load document.", "OK");
                        await Navigation.PopAsync(true);
                    }
                    finally
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            else
            {
                string url;
                // Extensions are matched anywhere in the lowercased URL, so "report.DOCX?v=2"
                // qualifies.
                if (source.ToLower().EndsWith(".ppt") || source.ToLower().Contains(".ppt") ||
                    source.ToLower().EndsWith(".pptx") || source.ToLower().Contains(".pptx") ||
                    source.ToLower().EndsWith(".doc") || source.ToLower().Contains(".doc") ||
                    source.ToLower().EndsWith(".docx") || source.ToLower().Contains(".docx") ||
                    source.ToLower().EndsWith(".xls") || source.ToLower().Contains(".xls") ||
                    source.ToLower().EndsWith(".xlsx") || source.ToLower().Contains(".xlsx"))
                {
                    // EscapeDataString percent-encodes the whole source so its own '?', '&' and
                    // '/' stay inside the viewer's src parameter.
                    url = "https://view.officeapps.live.com/op/view.aspx?src=" + Uri.EscapeDataString(source);
                }
                else
                {
                    url = source;
                }

                webView.Source = url;
                webViewerView.IsVisible = true;
            }
        }


        void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Hides the loading indicator each time the web view finishes a navigation.
            UserDialogs.Instance.HideLoading();
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
        }

        void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Closes through the modal stack, unlike the back button, which uses PopAsync.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Raised by the viewer's save item; the saved stream is cast to MemoryStream, written to
        /// app data and shared under the page Title.
        /// </summary>
        async void pdfViewer1_DocumentSaveInitiated(object sender, DocumentSaveInitiatedEventArgs args)
        {
            var streamData = (args.SaveStream as System.IO.MemoryStream);

            String strtitle = string.Empty;
            strtitle = src.Remove(0, src.LastIndexOf('/') + 1);
            string filename = Path.Combine(FileSystem.AppDataDirectory, strtitle);
            File.WriteAllBytes(filename, streamData.ToArray());

            var x = new ShareFileRequest
            {
                Title = Title,
                File = new ShareFile(filename)
            };
            await Xamarin.Essentials.Share.RequestAsync(x);
        }

        void Download_Clicked(object sender, EventArgs e)
        {
            // With no stored name the user is prompted and Save passes the entered text on; a
            // cancelled prompt saves nothing.
            if (string.IsNullOrEmpty(name))
            {
                var config = new PromptConfig
                {
                    InputType = InputType.Default,
                    IsCancellable = true,
                    Message = "Please enter file name",
                    Placeholder = "Document",
                    OkText = "Save",
                    CancelText = "Cancel",
                    OnAction = args =>
                    {
                        if (args.Ok)
                        {
                            Helpers.Helpers.SaveFile(args.Value, src, Title);
                        }
                    },
                    Title = "Save File As"
                };
                UserDialogs.Instance.Prompt(config);
            }
            else
            {
                // Only the text before the first dot is passed, e.g. "notes.v2.pdf" becomes
                // "notes".
                Helpers.Helpers.SaveFile(name.Split('.')[0], src, Title);
            }
        }

        /// <summary>
        /// Downloads the whole file into memory; on any failure the loader is hidden, an alert is
        /// shown and nothing is shared.
        /// </summary>
        async void Share_Clicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("Downloading ...");
            using var client = new HttpClient();
            MemoryStream stream;
            try
            {
                using var buffer = await client.GetAsync(src);
                buffer.EnsureSuccessStatusCode();
                stream = new MemoryStream(await buffer.Content.ReadAsByteArrayAsync());
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Unable to load document.", "OK");
                return;
            }
            // Hidden here for the success path, since the catch already hid it before returning.
            UserDialogs.Instance.HideLoading();
            String strtitle = string.Empty;
            strtitle = src.Remove(0, src.LastIndexOf('/') + 1);

            string filename = Path.Combine(FileSystem.AppDataDirectory, strtitle);
            // WriteAllBytes replaces any earlier file of the same name in app data.
            File.WriteAllBytes(filename, stream.ToArray());

            var x = new ShareFileRequest
            {
                Title = Title,
                File = new ShareFile(filename)
            };
            await Xamarin.Essentials.Share.RequestAsync(x);
        }
    }
}
