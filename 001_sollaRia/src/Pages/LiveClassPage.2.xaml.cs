using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using sollaRia.Renderer;
using System.IO;
using Xamarin.Essentials;
using Syncfusion.SfDataGrid.XForms;
using sollaRia.Common;
using Plugin.Connectivity;
using HtmlLabel.Plugin.Forms;
using Syncfusion.SfPdfViewer.XForms;
using Rg.Plugins.Popup.Contracts;
using System.ComponentModel;
using CardViewNetStandard;
using sollaRia.PopUpPages;
using sollaRia.Helpers;
using Rg.Plugins.Popup.Services;
using sollaRia.Customs;
using sollaRia.ViewModels;
namespace sollaRia.Pages
{
    public partial class LiveClassPage: ContentPage
    {
        private void Download_Clicked(object sender, EventArgs e)
        {
            try
            {
                IDownloader downloader = DependencyService.Get<IDownloader>();
                UserDialogs.Instance.ShowLoading("Downloading Lesson File... ", MaskType.Black);

                // Removing the handler before adding it keeps exactly one subscription on the
                // shared downloader, so repeated taps do not show the result alert more than once.
                downloader.OnFileDownloaded -= Downloader_OnFileDownloaded;
                downloader.OnFileDownloaded += Downloader_OnFileDownloaded;

                downloader.DownloadFile(filePath, "Download");
            }
            catch (Exception downloadException)
            {
            }
        }
        private void Cross_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The file view is only removed when the stack holds more than four children; the
                // child at index 2 is taken to be that view, and the grid is shown again either
                // way.
                if (stackForfile.Children.Count > 4)
                {
                    stackForfile.Children.RemoveAt(2);
                }
                dataGrid.IsVisible = true;
            }
            catch (Exception crossException)
            {
            }
        }

        /// <summary>
        /// Raised by the downloader when a save attempt finishes; it closes the loading mask opened
        /// in Download_Clicked before showing the outcome.
        /// </summary>
        private async void Downloader_OnFileDownloaded(object sender, DownloadEventArgs e)
        {
            UserDialogs.Instance.HideLoading();
            if (e.FileSaved)
            {
                await DisplayAlert("Downloaded", "File Saved Successfully", "Close");
            }
            else
            {
                await DisplayAlert("Error", "Error while saving the file", "Close");
            }
        }

        private void DataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions rowSizingOptions = new GridRowSizingOptions();
                rowSizingOptions.ExcludeColumns.Add("Description");
                rowSizingOptions.ExcludeColumns.Add("Time");
                rowSizingOptions.ExcludeColumns.Add("Files");


                // Row 0 is the header row; it gets a fixed height of 35, and other rows keep the
                // height the grid assigns, since the event is marked handled without setting one.
                if (e.RowIndex == 0)
                {
                    e.Height = 35.0;
                }
                e.Handled = true;
            }
            catch (Exception queryrowHeightException)
            {
            }
        }
        private void AddColumns()
        {
            dataGrid.ColumnSizer = ColumnSizer.Star;
            GridTextColumn descCol = new GridTextColumn() { MappingName = "work", HeaderText = "Description" };
            dataGrid.Columns.Add(descCol);

            GridTextColumn timeCol = new GridTextColumn() { MappingName = "time", HeaderText = "Time" };
            dataGrid.Columns.Add(timeCol);

            GridTextColumn fileCol = new GridTextColumn() { MappingName = "fileimage", HeaderText = "Files" };
            dataGrid.Columns.Add(fileCol);

            // Indexes follow the order of the Add calls above: 1 is Time and 2 is Files, which
            // size to their content while Description takes the remaining width.
            dataGrid.Columns[1].ColumnSizer = ColumnSizer.Auto;
            dataGrid.Columns[2].ColumnSizer = ColumnSizer.Auto;
        }
        private void dataGrid_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            try
            {
                // Row 0 is the header, so only data cells in the file column get the highlight
                // colours.
                if ((e.RowIndex > 0) && (e.Column.MappingName == "fileimage"))
                {
                    e.Style.ForegroundColor = Color.White;
                    e.Style.BackgroundColor = Palette.AltTheme;
                }
            }
            catch (Exception propertychangedExp)
            {
            }
            e.Handled = true;
        }
        private void dataGrid_QueryRowHeight(object sender, QueryRowHeightEventArgs e)
        {
            try
            {
                GridRowSizingOptions rowSizingOptions = new GridRowSizingOptions();


                if (e.RowIndex == 0)
                {
                    e.Height = 35.0;
                }
                e.Handled = true;
            }
            catch (Exception queryrowHeightException)
            {
            }
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Any failure to get or call the keyboard helper is swallowed, so a tap never
                // throws.
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            }
            catch (Exception logOutTapException)
            {
            }
        }
    }
}
