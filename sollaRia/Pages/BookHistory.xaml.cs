/*
 * Shows a student's library borrowing history in a grid, under a header with the student's name,
 * grade, school and photo taken from App.studentInfo. The constructor fills the header once. Each
 * time the page appears, loadQuizList first renders any history JSON held in persistent storage.
 * If the network checks pass, it then fetches fresh history from the service and renders that over
 * the cached copy. Both passes tidy each record's text and dates, sort by request date, rebind the
 * grid and call AddColumns, while dataGrid_QueryCellStyle colours the status cells.
 */
#pragma warning disable IDE0051

using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookHistory : ContentPage
    {
        /// <summary>
        /// Rows bound to dataGrid. Each load pass starts with a new list and then swaps in the
        /// sorted copy, so rows from an earlier pass are not carried over.
        /// </summary>
        List<Model.LibraryHistory> quizLists = new List<Model.LibraryHistory>();
        public BookHistory()
        {
            InitializeComponent();
            // The header depends only on App.studentInfo, so it is filled once here rather than on
            // every appearance. App.studentInfo, with its name and photo, must be set before this
            // page is built.
            LoadUserData();
            

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so coming back to the page reloads the cached and then the
            // remote history. It is not awaited because loadQuizList is async void, and the phone
            // hint below is not awaited either.
            loadQuizList();
            if(Device.Idiom == TargetIdiom.Phone)
                    DisplayAlert(Common.ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
        }

        public void LoadUserData()
        {
            // Split() with no arguments breaks on whitespace. With three or more pieces only the
            // first two are shown: a three-word name "A B C" with school id 7 becomes "A B - 7". A
            // one- or two-word name is shown whole.
            string[] nameSplit = App.studentInfo.name.Split();
            if (nameSplit.Count() > 2)
                UserName.Text = nameSplit[0] + " " + nameSplit[1] + " - " + App.studentInfo.school_id;
            else
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;

            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text =   App.studentInfo.school_name;
            // Any photo value other than "avatar.jpg" is loaded as a remote image. "avatar.jpg"
            // itself falls through to an initials avatar built from the name.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Custom;
                // For the "renlelio" system type, photo paths include the selected unit id as a
                // folder segment.
                if (App.systemType.Equals("renlelio"))
                {
                    // URL is systemURL, then the photo path, the unit id, "/" and the file name.
                    // The cached image stays valid for one day (1 day, 0 h, 0 m, 0 s) before it is
                    // fetched again.
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + Common.ServiceConstants.studentphotoURL + App.SelectedUnitID + "/" + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };
                }
                else
                {
                    // Same image source as above but without the unit-id folder, with the same
                    // one-day cache.
                    UserImage.ImageSource = new UriImageSource
                    {
                        Uri = new Uri(App.systemURL + Common.ServiceConstants.studentphotoURL + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };
                }
            }
            else
            {
                UserImage.ContentType = Syncfusion.XForms.AvatarView.ContentType.Initials;
                UserImage.InitialsType = Syncfusion.XForms.AvatarView.InitialsType.SingleCharacter;
                // With SingleCharacter initials the avatar shows one letter derived from the full
                // name.
                UserImage.AvatarName = App.studentInfo.name;
            }
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Phones get a 25-unit radius on every corner; other idioms keep whatever radius
                // the markup sets.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }

        

        protected override bool OnBackButtonPressed()
        {

            // Returning true tells Xamarin.Forms the hardware back press is handled, so the press
            // does not pop this page.
            return true;
        }

        /// <summary>
        /// Loads in two stages. Stage one reads the "LibraryHistory" entry from PersistentStorage:
        /// when it is empty, a loading dialog is shown and nothing is rendered yet; otherwise the
        /// stored JSON is deserialised and rendered at once. Stage two always follows, checks
        /// connectivity, calls GetLibraryHistoryService and renders the result over the cached
        /// rows. Every failure path in stage two hides the loading dialog before alerting, since
        /// stage one may have opened it.
        /// </summary>
        private async void loadQuizList()
        {
            if (string.IsNullOrEmpty(PersistentStorage.Load("LibraryHistory")))
            {
                UserDialogs.Instance.ShowLoading("Loading History ... ");
            }
            else
            {
                try
                {
                    // Fresh list so the cached rows do not stack on anything from a previous
                    // appearance.
                    quizLists = new List<Model.LibraryHistory>();
                    Model.LibraryHistoryModel catagories = JsonConvert.DeserializeObject<Model.LibraryHistoryModel>(PersistentStorage.Load("LibraryHistory"));
                    if (catagories != null)
                    {
                        // ToLower makes "Success" and "SUCCESS" match too. A cached copy with any
                        // other status leaves the grid as it was and raises no alert.
                        if (catagories.Status.ToLower().Equals("success"))
                        {
                            if (catagories.book_history.Count() > 0)
                            {
                                dataGrid.IsVisible = true;
                                nolist.IsVisible = false;
                                foreach (var quiz in catagories.book_history)
                                {

                                    // Blank text fields get a visible placeholder so grid cells
                                    // are not empty.
                                    if (string.IsNullOrEmpty(quiz.book_name))
                                    {
                                        quiz.book_name = "N/A";
                                    }
                                    // "0000-00-00" is treated like an empty date. Other values go
                                    // through Convert.ToDateTime, which parses with the current
                                    // culture and throws FormatException on text it cannot read.
                                    // That jumps to the catch and ends this pass before anything
                                    // is bound.
                                    if (string.IsNullOrEmpty(quiz.expiry_date) || quiz.expiry_date.Equals("0000-00-00"))
                                    {
                                        quiz.expiry_date = "N/A";
                                    }
                                    else
                                    {
                                        // Rewritten as full month name, two-digit day and
                                        // four-digit year. From here on the field holds display
                                        // text, not the raw value.
                                        quiz.expiry_date = Convert.ToDateTime(quiz.expiry_date).ToString("MMMM dd, yyyy");
                                    }
                                    if (string.IsNullOrEmpty(quiz.issue_date) || quiz.issue_date.Equals("0000-00-00"))
                                    {
                                        quiz.issue_date = "N/A";
                                    }
                                    else
                                    {
                                        quiz.issue_date = Convert.ToDateTime(quiz.issue_date).ToString("MMMM dd, yyyy");
                                    }
                                    if (string.IsNullOrEmpty(quiz.request_date) || quiz.request_date.Equals("0000-00-00"))
                                    {
                                        quiz.request_date = "N/A";
                                    }
                                    else
                                    {
                                        quiz.request_date = Convert.ToDateTime(quiz.request_date).ToString("MMMM dd, yyyy");
                                    }
                                    if (string.IsNullOrEmpty(quiz.return_date) || quiz.return_date.Equals("0000-00-00"))
                                    {
                                        quiz.return_date = "N/A";
                                    }
                                    else
                                    {
                                        quiz.return_date = Convert.ToDateTime(quiz.return_date).ToString("MMMM dd, yyyy");
                                    }
                                    if (string.IsNullOrEmpty(quiz.status))
                                    {
                                        quiz.status = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(quiz.comments))
                                    {
                                        // Comments use their own placeholder, "No Comments",
                                        // instead of "N/A".
                                        quiz.comments = "No Comments";
                                    }
                                    quizLists.Add(quiz);
                                }
                                // request_date now holds either the formatted text or "N/A".
                                // TryParse reads the formatted text back under the current
                                // culture. "N/A" fails and becomes DateTime.MinValue, so records
                                // without a request date sink to the bottom while the rest run
                                // newest first.
                                quizLists = quizLists.OrderByDescending(x => DateTime.TryParse(x.request_date, out DateTime requested) ? requested : DateTime.MinValue).ToList();
                                dataGrid.ItemsSource = quizLists;
                                // Columns are rebuilt after each rebind; AddColumns clears first,
                                // so calling it on both passes does not duplicate them.
                                AddColumns();
                               
                            }
                            else
                            {
                                dataGrid.IsVisible = false;
                                nolist.IsVisible = true;
                            }
                            // Closes the loading dialog after a successful cached render, whether
                            // or not it was opened in this pass.
                            UserDialogs.Instance.HideLoading();
                        }
                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Load History Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                    }
                }
                catch (Exception ex)
                {

                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Loading Catagories Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");

                }
            }
            // When the device reports a connection, neither reachability probe runs. Otherwise
            // NetworkHost must answer on port 443 within 5000 ms, or the user sees
            // DataErrorMessage.
            if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.NetworkHost, 443, 5000))
            {
                // Second probe: RemoteHost on RemotePort, again with a 5000 ms timeout. Failing it
                // shows ServerErrorMessage instead.
                if (CrossConnectivity.Current.IsConnected || await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000))
                {
                    try
                    {
                        // The server result replaces whatever the cached pass built.
                        quizLists = new List<Model.LibraryHistory>();
                        var catagories = await Services.Services.GetLibraryHistoryService();
                        if (catagories != null)
                        {
                            if (catagories.Status.ToLower().Equals("success"))
                            {
                                // Detaches the cached rows so that, if the server list is empty,
                                // the grid holds nothing behind the no-list view.
                                dataGrid.ItemsSource = null;
                                if (catagories.book_history.Count() > 0)
                                {
                                    dataGrid.IsVisible = true;
                                    nolist.IsVisible = false;
                                    foreach (var quiz in catagories.book_history)
                                    {

                                        // Same tidying as the cached pass. A change to one block
                                        // has to be mirrored in the other, or the cached and fresh
                                        // renders will differ.
                                        if (string.IsNullOrEmpty(quiz.book_name))
                                        {
                                            quiz.book_name = "N/A";
                                        }
                                        if (string.IsNullOrEmpty(quiz.expiry_date) || quiz.expiry_date.Equals("0000-00-00"))
                                        {
                                            quiz.expiry_date = "N/A";
                                        }
                                        else
                                        {
                                            quiz.expiry_date = Convert.ToDateTime(quiz.expiry_date).ToString("MMMM dd, yyyy");
                                        }
                                        if (string.IsNullOrEmpty(quiz.issue_date) || quiz.issue_date.Equals("0000-00-00"))
                                        {
                                            quiz.issue_date = "N/A";
                                        }
                                        else
                                        {
                                            quiz.issue_date = Convert.ToDateTime(quiz.issue_date).ToString("MMMM dd, yyyy");
                                        }
                                        if (string.IsNullOrEmpty(quiz.request_date) || quiz.request_date.Equals("0000-00-00"))
                                        {
                                            quiz.request_date = "N/A";
                                        }
                                        else
                                        {
                                            quiz.request_date = Convert.ToDateTime(quiz.request_date).ToString("MMMM dd, yyyy");
                                        }
                                        if (string.IsNullOrEmpty(quiz.return_date) || quiz.return_date.Equals("0000-00-00"))
                                        {
                                            quiz.return_date = "N/A";
                                        }
                                        else
                                        {
                                            quiz.return_date = Convert.ToDateTime(quiz.return_date).ToString("MMMM dd, yyyy");
                                        }
                                        if (string.IsNullOrEmpty(quiz.status))
                                        {
                                            quiz.status = "N/A";
                                        }
                                        if (string.IsNullOrEmpty(quiz.comments))
                                        {
                                            quiz.comments = "No Comments";
                                        }
                                        quizLists.Add(quiz);
                                    }
                                    // Same sort as the cached pass: newest request first, "N/A"
                                    // last.
                                    quizLists = quizLists.OrderByDescending(x => DateTime.TryParse(x.request_date, out DateTime requested) ? requested : DateTime.MinValue).ToList();
                                    dataGrid.ItemsSource = quizLists;
                                    AddColumns();
                                }
                                else
                                {
                                    dataGrid.IsVisible = false;
                                    nolist.IsVisible = true;
                                }

                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // A non-success reply shows the server's own Status as the title
                                // and Message as the body.
                                await DisplayAlert(catagories.Status, catagories.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Load History Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        // Parse errors from Convert.ToDateTime and service exceptions both land
                        // here; the grid keeps whatever it had before this stage.
                        await DisplayAlert("Load History Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");

                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert!", Common.ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert!", Common.ServiceConstants.DataErrorMessage, "OK!");
            }
        }


        /// <summary>
        /// Clearing first keeps the columns from doubling when both load passes call this. Star
        /// sizing spreads the grid width across the six columns. Each MappingName has to match a
        /// Model.LibraryHistory property for the cell to bind. expiry_date is tidied during loading
        /// but has no column here.
        /// </summary>
        private void AddColumns()
        {
            dataGrid.Columns.Clear();
            dataGrid.ColumnSizer = Syncfusion.SfDataGrid.XForms.ColumnSizer.Star;

            var column1 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "book_name",
                HeaderText = "Book Name"
            };
            dataGrid.Columns.Add(column1);

           
            var column3 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "request_date",
                HeaderText = "Request Date"
            };
            dataGrid.Columns.Add(column3);
            var column4 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "issue_date",
                HeaderText = "Issue Date"
            };
            dataGrid.Columns.Add(column4);

            var column5 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "return_date",
                HeaderText = "Return Due Date"
            };
            dataGrid.Columns.Add(column5);

            var column6 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "status",
                HeaderText = "Status"
            };
            dataGrid.Columns.Add(column6);

            var column7 = new Syncfusion.SfDataGrid.XForms.GridTextColumn()
            {
                MappingName = "comments",
                HeaderText = "Comment"
            };
            dataGrid.Columns.Add(column7);
        }

        /// <summary>
        /// Called by the grid for each cell it styles. RowIndex 0 is the header row and is skipped.
        /// In the status column, "Return", "Issue" and "Request" get white text on dark green, dark
        /// red and dark blue. Matching is exact and case-sensitive, so other values, including
        /// "N/A", keep the default look. If RowData is not a LibraryHistory or its status is null,
        /// the exception is caught and ignored, and Handled stays unset for that cell.
        /// </summary>
        private void dataGrid_QueryCellStyle(object sender, Syncfusion.SfDataGrid.XForms.QueryCellStyleEventArgs e)
        {
            try
            {
                var data = e.RowData as Model.LibraryHistory;
                if (e.RowIndex != 0)
                {
                    if (e.Column.MappingName == "status")
                    {
                        if (data.status.Equals("Return"))
                        {
                            e.Style.ForegroundColor = Color.White;
                            e.Style.BackgroundColor = Color.DarkGreen;
                        }
                        if (data.status.Equals("Issue"))
                        {
                            e.Style.ForegroundColor = Color.White;
                            e.Style.BackgroundColor = Color.DarkRed;
                        }
                        if (data.status.Equals("Request"))
                        {
                            e.Style.ForegroundColor = Color.White;
                            e.Style.BackgroundColor = Color.DarkBlue;
                        }
                    }
                }
                // Marks the event as handled so the grid applies the style set on e.Style.
                e.Handled = true;
            }
            catch (Exception e1)
            {

            }
        }
    }
}
