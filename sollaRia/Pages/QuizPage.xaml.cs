/*
 * Shows the signed-in student's header and a grid of quizzes for the selected unit, and opens a
 * quiz when its Option cell is tapped. The constructor fills the header from App.studentInfo, then
 * starts an unawaited load. That load checks connectivity, fetches the quiz list, fills blank
 * fields with defaults, labels each quiz Completed, Time Over, Not Available or Open Quiz, sorts
 * the rows and binds them to the grid. The tap handler finds the tapped row in the shared
 * quizLists field by position, re-checks the same rules, registers the attempt with the service
 * and then replaces the app's main page with the quiz. The cell style handler colours the Option
 * column from the label set during loading, and every time check uses the device clock shifted by
 * App.GlobalDuration seconds.
 */
using Acr.UserDialogs;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Model;
using sollaRia.Services;
using Plugin.Connectivity;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.AvatarView;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuizPage : ContentPage
    {
        /// <summary>
        /// Runs each time the page comes into view, so a phone user sees the tablet hint again on
        /// every return. The alert is not awaited, so the method returns while it is still showing.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
        }
        /// <summary>
        /// Rows bound to the grid, in display order. The tap handler reads quizLists[RowIndex - 1],
        /// so this must stay the same list and order that the grid uses as its ItemsSource.
        /// </summary>
        List<QuizList> quizLists = new List<QuizList>();
        /// <summary>
        /// The header is filled synchronously, but loadQuizList is async void and not awaited. The
        /// constructor therefore returns before the quiz list arrives, and any load error appears
        /// later as an alert.
        /// </summary>
        public QuizPage()
        {
            InitializeComponent();
            LoadUserData();
            loadQuizList();
        }
        /// <summary>
        /// App.studentInfo must already be set when the page is built. A null name or photo would
        /// throw here, inside the constructor.
        /// </summary>
        public void LoadUserData()
        {
            // Split() with no arguments splits on whitespace. A three-word name shows only its
            // first two words followed by " - " and the school id, while names of one or two words
            // are shown whole.
            string[] arrUname = App.studentInfo.name.Split();
            if(arrUname.Count() > 2)
            {
                UserName.Text = arrUname[0] + " " + arrUname[1] + " - " + App.studentInfo.school_id;
            }
            else
            {
                UserName.Text = App.studentInfo.name + " - " + App.studentInfo.school_id;
            }
            UserGrade.Text = "Grade: " + App.studentInfo.classs + " " + App.studentInfo.section;
            SchoolName.Text = App.studentInfo.school_name;
            // Any photo other than the "avatar.jpg" default is fetched from the server. The
            // default falls back to an initial drawn from the name.
            if (!App.studentInfo.photo.Equals("avatar.jpg"))
            {
                // In the "renlelio" branch the URL is systemURL + studentphotoURL + unit id + "/"
                // + photo. The other branch drops the unit folder.
                UserImage.ContentType = ContentType.Image;
                // For the "renlelio" system, the photo path includes the selected unit id as a
                // folder.
                if (App.systemType.Equals("renlelio"))
                {
                    // TimeSpan(1, 0, 0, 0) is one day, so a changed photo may not appear until the
                    // cached copy expires.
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
                        Uri = new Uri(App.systemURL + ServiceConstants.studentphotoURL + App.studentInfo.photo),
                        CachingEnabled = true,
                        CacheValidity = new TimeSpan(1, 0, 0, 0)
                    };
                }
            }
            else
            {
                // SingleCharacter shows one initial taken from the full name.
                UserImage.ContentType = ContentType.Initials;
                UserImage.InitialsType = InitialsType.SingleCharacter;
                UserImage.AvatarName = App.studentInfo.name;
            }
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Rounds the avatar's corners by 25 on phones only. Other idioms keep the corner
                // radius set elsewhere.
                UserImage.CornerRadius = new Thickness(25, 25, 25, 25);
            }
        }
        /// <summary>
        /// Returning true consumes the hardware back button, so this page cannot be left that way.
        /// The tap handler leaves by replacing the main page instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Loads the quiz list for App.SelectedUnitID and the current student, labels each quiz,
        /// and binds the sorted rows to the grid. When no quizzes come back it shows the empty-list
        /// view instead.
        /// </summary>
        private async void loadQuizList()
        {
            // Connectivity is checked in two stages. Each stage trusts IsConnected and probes a
            // host only when that is false, the first on port 443 and the second on the configured
            // remote host and port, each with a 5000 ms timeout.
            bool IsInternetAvailable = CrossConnectivity.Current.IsConnected;
            if (IsInternetAvailable == false)
            {
                IsInternetAvailable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (IsInternetAvailable)
            {
                // IsConnected is read again instead of reusing the first result. A device that
                // reported offline but reached NetworkHost still gets the second probe.
                IsInternetAvailable = CrossConnectivity.Current.IsConnected;
                if (IsInternetAvailable == false)
                {
                    IsInternetAvailable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (IsInternetAvailable)
                {
                    try
                    {
                        // The loading dialog appears only after both checks pass. Every path below
                        // hides it, including the catch.
                        UserDialogs.Instance.ShowLoading("Loading Quiz List ... ", MaskType.Black);
                        QuizListModel quizlistmodel = await Services.Services.QuizListService(App.SelectedUnitID, App.studentInfo.student_id);
                        if (quizlistmodel != null)
                        {
                            // ToLower makes the match case-insensitive, so "Success" and "SUCCESS"
                            // both pass. Any other status is shown to the user together with the
                            // server's message.
                            if (quizlistmodel.Status.ToLower().Equals("success"))
                            {
                                // This shifted clock is the reference for both the date check and
                                // the end-time check. It is also the base for the default publish
                                // date.
                                DateTime myDateTime = DateTime.Now.AddSeconds(App.GlobalDuration);

                                if (quizlistmodel.quiz.Count() > 0)
                                {
                                    dataGrid.IsVisible = true;
                                    nolist.IsVisible = false;
                                    foreach (var item in quizlistmodel.quiz)
                                    {
                                        // Blank text fields get "N/A" so the grid shows text
                                        // instead of empty cells.
                                        if (String.IsNullOrEmpty(item.quiz_type))
                                        {
                                            item.quiz_type = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.end_time))
                                        {
                                            item.end_time = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.exam_id))
                                        {
                                            item.exam_id = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.Marks))
                                        {
                                            item.Marks = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.start_time))
                                        {
                                            item.start_time = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.Subject))
                                        {
                                            item.Subject = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.subject_id))
                                        {
                                            item.subject_id = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.Title))
                                        {
                                            item.Title = "N/A";
                                        }
                                        if (String.IsNullOrEmpty(item.publish_date))
                                        {
                                            // A missing publish date becomes tomorrow, relative to
                                            // the shifted clock, in yyyy-MM-dd. That makes pub
                                            // negative below, so the quiz is labelled Not
                                            // Available unless it is already completed.
                                            item.publish_date = myDateTime.AddDays(1).ToString("yyyy-MM-dd");
                                        }
                                        if (String.IsNullOrEmpty(item.status))
                                        {
                                            // A missing status becomes "0", which is never treated
                                            // as completed. The two shuffle flags default to "0"
                                            // the same way.
                                            item.status = "0";
                                        }
                                        if (String.IsNullOrEmpty(item.answer_shuffled))
                                        {
                                            item.answer_shuffled = "0";
                                        }
                                        if (String.IsNullOrEmpty(item.question_shuffled))
                                        {
                                            item.question_shuffled = "0";
                                        }
                                        // Remaining time compares time of day only. For example,
                                        // end 14:30:00 is 52200 s and now 14:00:00 is 50400 s,
                                        // leaving 1800 s, so the quiz is open. It only decides the
                                        // label when the publish date is today.
                                        double dbExpiryTime = Helpers.Helpers.TimeConvertToSec(item.end_time);
                                        double dbCurrTime = Helpers.Helpers.TimeConvertToSec(myDateTime.ToString("HH:mm:ss"));
                                        double dbRemainTime = dbExpiryTime - dbCurrTime;
                                        // pub is positive when today is after the publish date,
                                        // negative when the publish date is still ahead, and zero
                                        // on the publish day itself.
                                        var pub = DateTime.Compare(myDateTime.Date, Convert.ToDateTime(item.publish_date));
                                        // The date is stored as "dd MMM, yyyy" for display. The
                                        // sort and the tap handler later parse this text back with
                                        // Convert.ToDateTime.
                                        item.publish_date = Convert.ToDateTime(item.publish_date).ToString("dd MMM, yyyy");
                                        // Labels are chosen in a fixed order. Status "1" means
                                        // Completed whatever the dates; after that, a past publish
                                        // date gives Time Over and a future one Not Available. On
                                        // the publish day the quiz is Time Over once its end time
                                        // is reached and Open Quiz before that, and start_time
                                        // plays no part in the choice.
                                        if (item.status.Equals("1"))
                                        {
                                            quizLists.Add(new QuizList
                                            {
                                                quiz_type = item.quiz_type,
                                                end_time = item.end_time,
                                                exam_id = item.exam_id,
                                                Marks = item.Marks,
                                                start_time = item.start_time,
                                                Subject = item.Subject,
                                                subject_id = item.subject_id,
                                                Title = item.Title,
                                                publish_date = item.publish_date,
                                                status = item.status,
                                                question_shuffled = item.question_shuffled,
                                                answer_shuffled = item.answer_shuffled,
                                                Option = "Completed"
                                            });
                                        }
                                        else if (pub > 0)
                                        {
                                            quizLists.Add(new QuizList
                                            {
                                                quiz_type = item.quiz_type,
                                                end_time = item.end_time,
                                                exam_id = item.exam_id,
                                                Marks = item.Marks,
                                                start_time = item.start_time,
                                                Subject = item.Subject,
                                                subject_id = item.subject_id,
                                                Title = item.Title,
                                                publish_date = item.publish_date,
                                                status = item.status,
                                                question_shuffled = item.question_shuffled,
                                                answer_shuffled = item.answer_shuffled,
                                                Option = "Time Over"
                                            });
                                        }
                                        else if (pub < 0)
                                        {
                                            quizLists.Add(new QuizList
                                            {
                                                quiz_type = item.quiz_type,
                                                end_time = item.end_time,
                                                exam_id = item.exam_id,
                                                Marks = item.Marks,
                                                start_time = item.start_time,
                                                Subject = item.Subject,
                                                subject_id = item.subject_id,
                                                Title = item.Title,
                                                publish_date = item.publish_date,
                                                status = item.status,
                                                question_shuffled = item.question_shuffled,
                                                answer_shuffled = item.answer_shuffled,
                                                Option = "Not Available"
                                            });
                                        }
                                        else if (dbRemainTime <= 0)
                                        {
                                            // Same day with no time left, where zero counts as
                                            // over. An end of 14:30:00 checked at 14:30:00 is
                                            // already Time Over.
                                            quizLists.Add(new QuizList
                                            {
                                                quiz_type = item.quiz_type,
                                                end_time = item.end_time,
                                                exam_id = item.exam_id,
                                                Marks = item.Marks,
                                                start_time = item.start_time,
                                                Subject = item.Subject,
                                                subject_id = item.subject_id,
                                                Title = item.Title,
                                                publish_date = item.publish_date,
                                                status = item.status,
                                                question_shuffled = item.question_shuffled,
                                                answer_shuffled = item.answer_shuffled,
                                                Option = "Time Over"
                                            });
                                        }
                                        else
                                        {
                                            // Only same-day quizzes with time remaining reach this
                                            // branch, and only these can go on to the attempt
                                            // service when tapped.
                                            quizLists.Add(new QuizList
                                            {
                                                quiz_type = item.quiz_type,
                                                end_time = item.end_time,
                                                exam_id = item.exam_id,
                                                Marks = item.Marks,
                                                start_time = item.start_time,
                                                Subject = item.Subject,
                                                subject_id = item.subject_id,
                                                Title = item.Title,
                                                publish_date = item.publish_date,
                                                status = item.status,
                                                question_shuffled = item.question_shuffled,
                                                answer_shuffled = item.answer_shuffled,
                                                Option = "Open Quiz"
                                            });
                                        }
                                    }
                                    // The two passes act as a stable sort, because LINQ ordering
                                    // keeps the earlier order for equal keys. Quizzes sharing a
                                    // publish date therefore stay ordered by start_time, compared
                                    // as text.
                                    quizLists = quizLists.OrderBy(x => x.start_time).ToList();
                                    // This is the primary ordering, newest date first. The
                                    // formatted "dd MMM, yyyy" text is read back as a date.
                                    quizLists = quizLists.OrderByDescending(x => Convert.ToDateTime(x.publish_date)).ToList();
                                    // The grid is bound to the very list the tap handler indexes
                                    // into.
                                    dataGrid.ItemsSource = quizLists;
                                    // loadQuizList is called only from the constructor here, so
                                    // the columns and the GridTapped subscription are added once
                                    // per page.
                                    AddColumns();
                                    // Taps are handled only after a successful, non-empty load. An
                                    // empty or failed load attaches no handler.
                                    dataGrid.GridTapped += DataGrid_GridTapped;
                                }
                                else
                                {
                                    // An empty quiz array hides the grid and shows the no-list
                                    // view instead.
                                    dataGrid.IsVisible = false;
                                    nolist.IsVisible = true;
                                }
                                UserDialogs.Instance.HideLoading();
                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                // The server's own status text becomes the alert title.
                                await DisplayAlert(quizlistmodel.Status, quizlistmodel.Message, "OK!");
                            }
                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            // A null model means the service returned nothing usable, which is
                            // reported separately from thrown errors.
                            await DisplayAlert("Load Quiz Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        // Any exception from the service call or the labelling loop is caught
                        // here, such as a publish date that cannot be parsed. The grid is left
                        // without rows in that case.
                        await DisplayAlert("Load Quiz Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                    }
                }
                else
                {
                    // The second-stage check failed, so the server-side message is shown.
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                // The first-stage check failed, so the data-connection message is shown.
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }
        /// <summary>
        /// Opens the tapped quiz after checking it is still allowed and after the service accepts
        /// the attempt. Otherwise it explains why the quiz cannot be opened.
        /// </summary>
        private async void DataGrid_GridTapped(System.Object sender, Syncfusion.SfDataGrid.XForms.GridTappedEventArgs e)
        {
            try
            {
                // Column 6 is Option, the seventh column added by AddColumns, and taps on any
                // other column are ignored. Row 0 is the header, so data row n maps to quizLists[n
                // - 1].
                if (e.RowColumnIndex.ColumnIndex == 6)
                {
                    if (e.RowColumnIndex.RowIndex != 0)
                    {
                        // The rules are re-checked with the clock at tap time instead of trusting
                        // the Option label, since time may have passed since loading. A quiz
                        // labelled Open Quiz at 14:00 with end 14:30 is refused when tapped at
                        // 14:31.
                        DateTime myDateTime = DateTime.Now.AddSeconds(App.GlobalDuration);

                        double dbExpiryTime = Helpers.Helpers.TimeConvertToSec(quizLists[e.RowColumnIndex.RowIndex - 1].end_time);
                        double dbCurrTime = Helpers.Helpers.TimeConvertToSec(myDateTime.ToString("HH:mm:ss"));
                        double dbRemainTime = dbExpiryTime - dbCurrTime;

                        // publish_date now holds the "dd MMM, yyyy" text written during loading,
                        // and it is parsed back here.
                        var pub = DateTime.Compare(myDateTime.Date, Convert.ToDateTime(quizLists[e.RowColumnIndex.RowIndex - 1].publish_date));
                        if (quizLists[e.RowColumnIndex.RowIndex - 1].status.Equals("1"))
                        {
                            await DisplayAlert("Alert!", "Quiz already completed.", "OK!");
                        }
                        else if (pub > 0)
                        {
                            await DisplayAlert("Alert!", "Quiz Time is Over.", "OK!");
                        }
                        else if (pub < 0)
                        {
                            await DisplayAlert("Alert!", "Quiz will available on " + Convert.ToDateTime(quizLists[e.RowColumnIndex.RowIndex - 1].publish_date).ToString("dd MMM, yyyy"), "OK!");
                        }
                        else if (dbRemainTime <= 0)
                        {
                            await DisplayAlert("Alert!", "Quiz Time is Over.", "OK!");
                        }
                        else
                        {
                            // This is the same two-stage connectivity check used when loading the
                            // list.
                            bool IsInternetAvailable = CrossConnectivity.Current.IsConnected;
                            if (IsInternetAvailable == false)
                            {
                                IsInternetAvailable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
                            }
                            if (IsInternetAvailable)
                            {
                                IsInternetAvailable = CrossConnectivity.Current.IsConnected;
                                if (IsInternetAvailable == false)
                                {
                                    IsInternetAvailable = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                                }
                                if (IsInternetAvailable)
                                {
                                    try
                                    {
                                        UserDialogs.Instance.ShowLoading("Loading Quiz List ... ", MaskType.Black);
                                        // The attempt is registered with the quiz's exam_id and
                                        // the student id. Only a "success" status, matched
                                        // case-insensitively, opens the quiz.
                                        Models.Response quizreattempt = await Services.Services.QuizReattemptService(quizLists[e.RowColumnIndex.RowIndex - 1].exam_id, App.studentInfo.student_id);
                                        if (quizreattempt != null)
                                        {
                                            if (quizreattempt.Status.ToLower().Equals("success"))
                                            {
                                                UserDialogs.Instance.HideLoading();
                                                // Replacing MainPage instead of pushing a page
                                                // discards this page. The Quiz page receives the
                                                // tapped row itself.
                                                Application.Current.MainPage = new Quiz(quizLists[e.RowColumnIndex.RowIndex - 1]);
                                            }
                                            else
                                            {
                                                UserDialogs.Instance.HideLoading();
                                                await DisplayAlert(quizreattempt.Status, quizreattempt.Message, "OK!");
                                            }
                                        }
                                        else
                                        {
                                            UserDialogs.Instance.HideLoading();
                                            await DisplayAlert("Quiz Attempt Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        UserDialogs.Instance.HideLoading();
                                        await DisplayAlert("Quiz Attempt Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                                    }
                                }
                                else
                                {
                                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                                }
                            }
                            else
                            {
                                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as parsing the stored date or end
                // time, and shows them as an attempt error.
                await DisplayAlert("Quiz Attempt Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
            }
        }
        /// <summary>
        /// Star sizing shares the grid width among the columns. Each MappingName must match a
        /// QuizList property name, and the order of the Add calls fixes the column indexes the tap
        /// handler relies on.
        /// </summary>
        private void AddColumns()
        {
            dataGrid.ColumnSizer = ColumnSizer.Star;
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "Subject", HeaderText = "Subject" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "Title", HeaderText = "Title" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "Marks", HeaderText = "Marks" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "start_time", HeaderText = "Start Time" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "end_time", HeaderText = "End Time" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "publish_date", HeaderText = "Date" });
            dataGrid.Columns.Add(new GridTextColumn() { MappingName = "Option", HeaderText = "Option" });
        }
        /// <summary>
        /// Colours each data cell of the Option column by the label chosen while loading: green for
        /// Open Quiz, red for Time Over, blue for Completed and orange for Not Available.
        /// </summary>
        private void dataGrid_QueryCellStyle(object sender, QueryCellStyleEventArgs e)
        {
            try
            {
                if (e.RowIndex != 0)
                {
                    if (e.Column.MappingName == "Option")
                    {
                        // Only cells whose background is still the default are recoloured. A style
                        // already set elsewhere is left as it is.
                        if (e.Style.BackgroundColor == Color.Default)
                        {
                            if (e.RowIndex != 0)
                            {
                                // The as cast yields null for row data that is not a QuizList. The
                                // resulting exception is swallowed below, and the cell keeps its
                                // default look.
                                QuizList quizList = e.RowData as QuizList;
                                if (quizList.Option.Equals("Open Quiz"))
                                {
                                    e.Style.ForegroundColor = Color.White;
                                    e.Style.BackgroundColor = Color.DarkGreen;
                                }
                                else if (quizList.Option.Equals("Time Over"))
                                {
                                    e.Style.ForegroundColor = Color.White;
                                    e.Style.BackgroundColor = Color.DarkRed;
                                }
                                else if (quizList.Option.Equals("Completed"))
                                {
                                    e.Style.ForegroundColor = Color.White;
                                    e.Style.BackgroundColor = Color.DarkBlue;
                                }
                                else if (quizList.Option.Equals("Not Available"))
                                {
                                    e.Style.ForegroundColor = Color.White;
                                    e.Style.BackgroundColor = Color.DarkOrange;
                                }
                            }
                        }
                    }
                }
                // Set for every cell that reaches this point, header included, so the grid applies
                // the style set here.
                e.Handled = true;
            }
            catch (Exception)
            {

            }
        }
    }
}
