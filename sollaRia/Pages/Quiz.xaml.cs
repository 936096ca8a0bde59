/*
 * Runs a timed quiz screen. A pre-start dialog counts down to the quiz window. StartQuiz then
 * fetches the questions, applies the quiz's shuffle settings and shows one question at a time,
 * chosen by indexer. Progress lives in questionModels, and questionCounts holds one colored number
 * per question for the overview list. Picking an option updates the counters and colors and sets
 * changeAnswer, so the next Next, Previous, list jump or Finish sends the answer through
 * SubmitAnswer. A one-second timer started in OnAppearing updates the time left, advances
 * questions for quizzes whose type is not "a", and submits the whole quiz when the end time
 * passes.
 */
using DLToolkit.Forms.Controls;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Models;
using sollaRia.Model;
using sollaRia.Services;
using sollaRia.Views;
using Plugin.Connectivity;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Cards;
using System.Net.Http;
using System.Net.Http.Headers;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Quiz : OrientationPage
    {
        /// <summary>
        /// Stays true until calculateDialogQuizTimer has started its one-second timer. That timer
        /// calls the method again, and clearing this flag keeps each of those calls from starting
        /// yet another timer.
        /// </summary>
        bool started = true;
        /// <summary>
        /// Lets the OnAppearing timer call FinishQuizBtn_Clicked only the first time the quiz end
        /// time is reached; later ticks skip the automatic finish.
        /// </summary>
        bool once = true;
        /// <summary>
        /// Set when the user picks an option and cleared by SubmitAnswer. The navigation and finish
        /// handlers send the current answer only while this is true, so moving past an unchanged
        /// answer sends nothing.
        /// </summary>
        bool changeAnswer = false;
        /// <summary>
        /// Number of answered questions. loadData seeds it from answers already stored on the
        /// server, the option handlers add one for a question not yet Done, and
        /// clearSelection_Clicked takes one off; notAttempt shows totalQuestions minus this value.
        /// </summary>
        int attempted = 0;
        /// <summary>
        /// Number of questions marked for review, shown in markedasreview; only
        /// CheckBox_CheckedChanged changes it.
        /// </summary>
        int review = 0;
        /// <summary>
        /// Seconds left on the current question. loadQuestion reads it from the question's time
        /// field, and the OnAppearing timer counts it down once a second, but only for quizzes
        /// whose type is not "a".
        /// </summary>
        double counter = 0;
        /// <summary>
        /// Zero-based position of the shown question in both questionModels and questionCounts;
        /// every handler reads and updates the question at this index.
        /// </summary>
        int indexer = 0;
        int totalQuestions = 0;
        /// <summary>
        /// Sum of the marks of all answered questions, whether the answers are right or wrong; it
        /// is shown as "Attemped Marks".
        /// </summary>
        double attemptedMarks = 0;
        StackLayout horizontalStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
        /// <summary>
        /// Questions in display order, after any shuffling in StartQuiz; each question's Done,
        /// useranswer, status and review fields hold the user's progress.
        /// </summary>
        List<Question> questionModels = new List<Question>();
        /// <summary>
        /// The quiz being taken, as passed to the constructor; its quiz_type, start and end times
        /// and shuffle flags steer most of the page's behavior.
        /// </summary>
        QuizList quizListModels = new QuizList();
        ObservableCollection<ImagesQuestionModel> imagesQuestionModels = new ObservableCollection<ImagesQuestionModel>();
        /// <summary>
        /// Keeps the OnAppearing timer running while true. OnDisappearing and FinishQuizBtn_Clicked
        /// set it false, and the timer stops on its next tick because the callback returns this
        /// value.
        /// </summary>
        bool shiftstart = true;
        /// <summary>
        /// One entry per question, in the same order as questionModels. Its ChangeColor sets the
        /// button color in questionListView: grey for unanswered, green for answered, yellow for
        /// marked for review.
        /// </summary>
        ObservableCollection<questionCountModel> questionCounts = new ObservableCollection<questionCountModel>();
        /// <summary>
        /// Holds the row (radio button plus image) built for each image option in LoadOptions; it
        /// is replaced for every option.
        /// </summary>
        StackLayout optionRow;

        /// <summary>
        /// Builds only the XAML view. Without a QuizList, quizListModels stays an empty QuizList
        /// and no template is set for the question list.
        /// </summary>
        public Quiz()
        {

            InitializeComponent();
        }

        /// <summary>
        /// Prepares the pre-start dialog for the given quiz. Each block has its own empty catch, so
        /// a failure in one block still lets the later setup steps run.
        /// </summary>
        public Quiz(QuizList quizLists)
        {
            InitializeComponent();
            // Each number in the question list is drawn by QuestionNumberButtonTemplate and bound
            // to one questionCountModel from questionCounts.
            questionListView.ItemTemplate = new DataTemplate(() => new QuestionNumberButtonTemplate { root = this }.LoadDataTemplate());
            try
            {
                // Every clock read on this page adds App.GlobalDuration seconds to the device
                // time. This keeps the dialog, the countdowns and the end-time check on the same
                // adjusted clock.
                DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                quizListModels = quizLists;
                currentdate.Text = dateTime.ToString("dd MMMM, yyyy");
                currenttime.Text = dateTime.ToString("HH:mm tt");
                // Six placeholder radio buttons; LoadOptions clears them and adds the real choices
                // once a question is shown.
                for (int i = 1; i <= 6; i++)
                {
                    radioGroup.Children.Add(new SfRadioButton() { Text = "Option " + i });
                }
            }
            catch (Exception ex) { }
            setDialogDisplay();
            try
            {
                // Type "a" shows the review controls and the Previous button and hides the
                // per-question timer; any other type does the reverse. If quiz_type is null this
                // throws, and the catch leaves the visibility set in the XAML.
                if (quizListModels.quiz_type.Equals("a"))
                {
                    questionRemainingTime.IsVisible = false;
                    markReviewView.IsVisible = true;
                    markedasReviewView.IsVisible = true;
                    reviewBoxText.IsVisible = true;
                    reviewBox.IsVisible = true;
                    pre.IsVisible = true;
                }
                else
                {
                    questionRemainingTime.IsVisible = true;
                    markReviewView.IsVisible = false;
                    markedasReviewView.IsVisible = false;
                    reviewBoxText.IsVisible = false;
                    reviewBox.IsVisible = false;
                    pre.IsVisible = false;
                }
            }
            catch (Exception ex) { }
            LoadUserData();
        }

        /// <summary>
        /// Shows the school name and logo taken from App.studentInfo. The icon name "avatar.jpg"
        /// selects the embedded app icon instead of downloading a logo.
        /// </summary>
        public void LoadUserData()
        {
            SchoolName.Text = App.studentInfo.school_name;
            if (!App.studentInfo.school_icon.Equals("avatar.jpg"))
            {
                // The logo URL is systemURL, then businessphotoURL, then the icon file name; the
                // image is cached for one day.
                SchoolImage.Source = new UriImageSource
                {
                    Uri = new Uri(App.systemURL + ServiceConstants.businessphotoURL + App.studentInfo.school_icon),
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(1, 0, 0, 0)
                };
            }
            else
            {
                SchoolImage.Source = Helpers.Helpers.GetImageFromResource("Assets.icon.png");
            }
        }

        //Setting Question Data in Dialog
        void setDialogDisplay()
        {
            // Fills the pre-start dialog. The total time is end_time minus start_time in seconds,
            // so 36000 and 39600 give 3600; the same three values then feed the live countdown.
            try
            {
                DialogTitle.Text = quizListModels.Title;
                subjectName.Text = quizListModels.Subject;
                totalMarks.Text = quizListModels.Marks;
                //TotalTimeDuration
                double startTimeInSec = Helpers.Helpers.TimeConvertToSec(quizListModels.start_time);
                double endTimeInsec = Helpers.Helpers.TimeConvertToSec(quizListModels.end_time);
                double durtaionInSec = endTimeInsec - startTimeInSec;
                totalTime.Text = Helpers.Helpers.SecondsToTimeConvertText(durtaionInSec);
                calculateDialogQuizTimer(startTimeInSec, endTimeInsec, durtaionInSec);
            }
            catch (Exception ex)
            { }
        }

        //Calulating Time
        void calculateDialogQuizTimer(double start, double end, double totalDuration)
        {
            try
            {
                // Recomputed once a second while the dialog is open. With a start of 36000 and a
                // current time of 35910, the start is 90 seconds away, so the Start button stays
                // hidden and startingIn counts down. At 36060 the difference is -60, so the button
                // appears and passedTime shows 60 seconds elapsed.
                DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                double currentTime = Helpers.Helpers.TimeConvertToSec(dateTime.ToString("HH:mm:ss"));
                double StartTimerInsec = start - currentTime;
                if (StartTimerInsec <= 0)
                {
                    StartBTN.IsVisible = true;
                    startingInView.IsVisible = false;
                    StartTimerInsec = currentTime - start;
                    passedTime.Text = Helpers.Helpers.SecondsToTimeConvert(StartTimerInsec);
                }
                else
                {
                    StartBTN.IsVisible = false;
                    startingInView.IsVisible = true;
                    startingIn.Text = Helpers.Helpers.SecondsToTimeConvert(StartTimerInsec);
                }
                // Once the quiz has started, leftTime shows end minus now and keeps its last value
                // when that reaches zero or less. Before the start, it shows the full duration.
                if (StartBTN.IsVisible)
                {
                    double leftTimerInSec = end - currentTime;
                    if (leftTimerInSec > 0)
                    {
                        leftTime.Text = Helpers.Helpers.SecondsToTimeConvertText(leftTimerInSec);
                    }
                }
                else
                {
                    leftTime.Text = Helpers.Helpers.SecondsToTimeConvertText(totalDuration);
                }
                // Only the first call starts the timer; every later call comes from the timer
                // itself.
                if (started)
                {
                    started = false;
                    // StartBTN_Clicked hides OptionView, so this countdown stops on the first tick
                    // after the quiz starts.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        calculateDialogQuizTimer(start, end, totalDuration);
                        return OptionView.IsVisible;  // True = Repeat again, False = Stop the timer
                    });
                }
            }
            catch (Exception ex) { }
        }
        
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button, so the back button does not leave
            // the quiz.
            return true;
        }

        //Adding Questions in List and intiialiaze the first Loader
        public void loadData()
        {
            try
            {
                // Must run after questionModels has been filled and shuffled, because question
                // numbers 1 to n and their colors follow the list order.
                totalQuestions = questionModels.Count;
                Questions.Text = totalQuestions.ToString();
                quizTotalMarks.Text = "Total Marks: " + quizListModels.Marks;
                for (int i = 1; i <= totalQuestions; i++)
                {
                    // StartQuiz has already turned an empty useranswer into "0", so "0" marks an
                    // unanswered question. Answered questions count toward attempted and
                    // attemptedMarks and start green.
                    if (questionModels[i - 1].useranswer.Equals("0") || string.IsNullOrEmpty(questionModels[i - 1].useranswer))
                    {
                        questionModels[i - 1].Done = false;
                        questionCounts.Add(new questionCountModel { id = i, Question = i.ToString(), Color = "#d3d3d3", ChangeColor = "#d3d3d3" });
                    }
                    else
                    {
                        questionModels[i - 1].Done = true;
                        attempted++;
                        // Marks are parsed with the invariant culture, so "2.50" reads as 2.5
                        // whatever the device locale.
                        attemptedMarks += double.Parse(questionModels[i - 1].marks, CultureInfo.InvariantCulture);
                        questionCounts.Add(new questionCountModel { id = i, Question = i.ToString(), Color = "#00ff00", ChangeColor = "#00ff00" });
                    }
                }
                int notAttempted = totalQuestions - attempted;
                notAttempt.Text = notAttempted.ToString();
                Attempted.Text = attempted.ToString();
                // Later handlers change ChangeColor on these same entries, found by indexer.
                questionListView.ItemsSource = questionCounts;
                quizremaining.Text = "Question No." + 1 + " of " + totalQuestions;
            }
            catch (Exception ex) { }
        }

        //Adding Option
        SfRadioButton addradiobutton(string text, string answer_id)
        {
            // Builds one text option. It starts checked when its answer_id equals the answer
            // already stored for the current question, so coming back to a question shows the
            // earlier choice.
            SfRadioButton fRadio = new SfRadioButton();
            try
            {
                if (questionModels[indexer].useranswer.Equals(answer_id))
                {
                    fRadio.IsChecked = true;
                }
                else
                {
                    fRadio.IsChecked = false;
                }
                fRadio.Text = text;
            }
            catch (Exception ex) { }
            return fRadio;
        }

        /// <summary>
        /// Sends the current question's answer, its right-or-wrong status and its marks to the
        /// server. Callers cannot await this async void method, so the page has already moved on
        /// when a failure alert appears.
        /// </summary>
        public async void SubmitAnswer()
        {
            try
            {
                // The question is taken before the first await: Next moves indexer on at once.
                var question = questionModels[indexer];
                // The connection counts as available when the device reports one or, failing that,
                // when NetworkHost answers on port 443 within 5000 ms. The inner check repeats
                // this against RemoteHost and RemotePort.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected || await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000))
                {
                    if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected || await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000))
                    {
                        try
                        {
                            // Cleared before the request, so navigation does not resend this
                            // answer after a failed send unless the user picks an option again.
                            changeAnswer = false;
                            Response response = await Services.Services.SubmitAnswerService(question.exam_id, App.studentInfo.student_id, question.id, question.useranswer, question.status, question.marks);
                            if (response != null)
                            {
                                // A success status needs no action; any other status is shown to
                                // the user with its message.
                                if (response.Status.ToLower().Equals("success"))
                                {

                                }
                                else
                                {
                                    await DisplayAlert(response.Status, response.Message, "OK!");
                                }
                            }
                            else { await DisplayAlert("Submit Answer Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!"); }
                        }
                        catch (Exception resp)
                        {
                            await DisplayAlert("Submit Answer Exception", resp.Message + "\nPlease Contacr Administration.", "OK!");
                            return;
                        }
                    }
                    else
                    {
                        await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                        return;
                    }
                }
                else
                {
                    await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
                    return;
                }
            }
            catch (Exception ex) { }
        }

        private void OpImg_Clicked(object sender, EventArgs e)
        {
            // Opens the zoom overlay on the tapped option image, reading the address from the URI
            // of its UriImageSource.
            object uri = ((ImageButton)sender).Source.GetValue(UriImageSource.UriProperty);
            ZoomedImage.Source = null;
            ZoomImage.IsVisible = true;
            ZoomedImage.Source = uri.ToString();
        }

        //SfRadioButton radio State Chaged
        private void Rb_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                // Handles a tap on an image option. The radio button's Text is the 1-based
                // position set in LoadOptions, so Text "3" gives opIndex 2 and the stored answer
                // options_ids[2].
                SfRadioButton fRadio = sender as SfRadioButton;
                int opIndex = int.Parse(fRadio.Text) - 1;
                // Counts and marks are added only for a question not yet Done. Changing an
                // existing answer therefore leaves attempted and attemptedMarks unchanged.
                if (!questionModels[indexer].Done)
                {
                    attempted++;
                }
                Attempted.Text = attempted.ToString();
                int notAttempted = totalQuestions - attempted;
                notAttempt.Text = notAttempted.ToString();
                if (!questionModels[indexer].Done)
                {
                    attemptedMarks = attemptedMarks + double.Parse(questionModels[indexer].marks, CultureInfo.InvariantCulture);
                }
                quizObtainedMarks.Text = "Attemped Marks: " + attemptedMarks.ToString();
                questionModels[indexer].Done = true;
                questionModels[indexer].useranswer = questionModels[indexer].options_ids[opIndex];
                changeAnswer = true;
                questionCounts[indexer].ChangeColor = "#00ff00";
                // Status is "1" when the chosen option id equals the correct answer and "0"
                // otherwise; SubmitAnswer sends it with the answer.
                if (questionModels[indexer].answer.Equals(questionModels[indexer].useranswer))
                {
                    questionModels[indexer].status = "1";
                }
                else
                {
                    questionModels[indexer].status = "0";
                }
                loadQuestionCount();
                // Image options sit in separate rows rather than in one radio group, so the other
                // options are unchecked by hand. Each row and its button share TabIndex i, with
                // even indices in optionline1 and odd ones in optionline2.
                for (int i = 0; i < questionModels[indexer].choices.Count; i++)
                {
                    int id = i + 1;
                    if (!id.ToString().Equals(fRadio.Text))
                    {
                        if (optionline1.Children.Where(x => x.TabIndex == i).FirstOrDefault() is StackLayout button1)
                        {
                            if (button1.Children.Where(x => x.TabIndex == i).FirstOrDefault() is SfRadioButton button)
                            {
                                if (!button.Text.Equals(fRadio.Text))
                                    if (button.IsChecked == true)
                                    {
                                        // The handler is detached while unchecking, so this change
                                        // does not run Rb_StateChanged again for the other button.
                                        button.StateChanged -= Rb_StateChanged;
                                        button.IsChecked = false;
                                        button.StateChanged += Rb_StateChanged;
                                    }
                            }
                        }
                        if (optionline2.Children.Where(x => x.TabIndex == i).FirstOrDefault() is StackLayout button2)
                        {
                            if (button2.Children.Where(x => x.TabIndex == i).FirstOrDefault() is SfRadioButton button)
                            {
                                if (!button.Text.Equals(fRadio.Text))
                                    if (button.IsChecked == true)
                                    {
                                        button.StateChanged -= Rb_StateChanged;
                                        button.IsChecked = false;
                                        button.StateChanged += Rb_StateChanged;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }

        async void finishQuizTime()
        {
            try
            {
                // After a successful submit, thanks the user and replaces
                // Application.Current.MainPage with a new main menu on the dashboard.
                await DisplayAlert("QUIZ", "Well done! Your Quiz has been submitted successfully", "OK!");
                MainMenuMasterPage navigationMasterPage = new MainMenuMasterPage();
                MainMenuPage mainMenuPage = new MainMenuPage()
                {
                    Master = navigationMasterPage,
                    Detail = new NavigationPage(new Dasboard())
                };
                Application.Current.MainPage = mainMenuPage;
            }
            catch (Exception ex) { }
        }

        protected override void OnAppearing()
        {
            // Starts the quiz clock. Each tick updates the status text, the quiz time left and,
            // for quizzes not of type "a", the per-question countdown.
            base.OnAppearing();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                // Not awaited, so the timer below starts while this alert is still open.
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // Set back to true so the clock runs again each time the page appears; OnDisappearing
            // stops it.
            shiftstart = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (shiftstart)
                {
                    try
                    {
                        if (quizListModels.quiz_type.Equals("a"))
                        {
                            instruction.Text = "You have " + markedasreview.Text +
                                " question(s) for review and " + notAttempt.Text + " question(s) left";
                        }
                        else
                        {
                            instruction.Text = "You have " + notAttempt.Text + " question(s) left";
                        }

                        DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                        double currentTime = Helpers.Helpers.TimeConvertToSec(dateTime.ToString("HH:mm:ss"));
                        // Seconds until end_time on the adjusted clock; an end of 39600 at a
                        // current time of 39540 shows 60 seconds left.
                        double endTime = Helpers.Helpers.TimeConvertToSec(quizListModels.end_time) - currentTime;
                        if (endTime > 0)
                        {
                            quizremainingTime.Text = "Quiz Time Left " + Helpers.Helpers.SecondsToTimeConvert(endTime);
                        }
                        else if (once)
                        {
                            // When time runs out, once blocks any repeat. shiftstart is cleared
                            // before the call, so FinishQuizBtn_Clicked shows "Quiz Time is Over"
                            // and skips the unanswered-questions confirmation.
                            once = false;
                            shiftstart = false;
                            FinishQuizBtn_Clicked(null, null);
                        }
                        if (!quizListModels.quiz_type.Equals("a"))
                        {
                            // Each tick takes one second off counter. At zero, Next is called
                            // unless this is the last question, and loadQuestion then loads the
                            // new question's time; a time that parsed to 0 moves on at the next
                            // tick.
                            if (counter > 0)
                            {
                                counter--;
                            }
                            else if (counter == 0 && indexer != questionModels.Count - 1)
                            {
                                ImageButton_Clicked_1(null, null);
                            }
                            questionRemainingTime.Text = "Question Time Left " + Helpers.Helpers.SecondsToTimeConvert(counter);
                        }
                    }
                    catch (Exception ex) { }
                }
                // Returning false ends this timer for good; it is not restarted on later ticks.
                return shiftstart;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the quiz clock when the page leaves the screen.
            shiftstart = false;
        }

        //Next
        private void ImageButton_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                // Next sends the answer only when one is set and has changed since the last send.
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                // On the last question indexer stays put, and loadQuestion shows the same question
                // again.
                if (indexer == questionModels.Count - 1)
                {

                }
                else
                {
                    indexer = indexer + 1;
                }
                if(totalQuestions != 0)
                {
                    loadQuestion();
                }
            }
            catch (Exception ex) { }
        }

        private void IsLoader(Boolean val)
        {
            LoaderBackground.IsVisible = val;
            Loader.IsVisible = val;
        }

        //Previous
        private async void ImageButton_Clicked_2(object sender, EventArgs e)
        {
            try
            {
                // A changed answer is sent for any quiz type. Moving back happens only for type
                // "a"; on the first question it shows an alert and reloads the same question.
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                if (quizListModels.quiz_type.Equals("a"))
                {
                    if (indexer == 0)
                    {
                        await DisplayAlert("No Question", "It's First Question", "Ok!");
                    }
                    else
                    {
                        indexer = indexer - 1;
                    }
                    loadQuestion();
                }
            }
            catch (Exception ex) { }
        }
        private async void FinishQuizBtn_Clicked(object sender, EventArgs e)
        {
            // Submits the whole quiz. It runs either from the button or from the OnAppearing timer
            // when time runs out, in which case sender is null.
            try
            {
                // Sends the pending answer first; that request is not awaited, so it runs
                // alongside the quiz submit.
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                // shiftstart is already false after the timer ran out or after an earlier finish
                // attempt, and in those cases this alert is shown.
                if (!shiftstart)
                {
                    await DisplayAlert("Alert!", "Quiz Time is Over.", "OK!");
                }
                // Only type "a" quizzes with unanswered questions ask for confirmation. Answering
                // No returns with the quiz clock still running.
                if (int.Parse(notAttempt.Text.ToString()) > 0 && quizListModels.quiz_type.Equals("a") && shiftstart)
                {
                    if (!(await DisplayAlert("Alert!", "You have " + notAttempt.Text.ToString() + " Question(s) left. Are you sure to finish Exam", "Yes", "No")))
                    {
                        return;
                    }
                    else
                    {
                        shiftstart = false;
                    }
                }
                // Stops the quiz clock before the network calls. After a failed submit it stays
                // false, so a later press shows the time-over alert and skips the confirmation.
                shiftstart = false;
                // Same two-step connectivity check as SubmitAnswer: first NetworkHost on port 443,
                // then RemoteHost and RemotePort, each with a 5000 ms limit.
                bool hostReachable = CrossConnectivity.Current.IsConnected;
                if (!hostReachable)
                {
                    hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.NetworkHost, 443, 5000);
                }
                if (hostReachable)
                {
                    hostReachable = CrossConnectivity.Current.IsConnected;
                    if (!hostReachable)
                    {
                        hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000);
                    }
                    if (hostReachable)
                    {
                        try
                        {
                            IsLoader(true);
                            // The loader is hidden on every outcome; only a success status leads
                            // on to finishQuizTime.
                            Models.Response response = await Services.Services.QuizSubmitService(quizListModels.exam_id, App.studentInfo.student_id);
                            if (response != null)
                            {
                                if (response.Status.ToLower().Equals("success"))
                                {
                                    IsLoader(false);
                                    finishQuizTime();
                                }
                                else
                                {
                                    IsLoader(false);
                                    await DisplayAlert(response.Status, response.Message, "OK!");
                                }
                            }
                            else
                            {
                                IsLoader(false);
                                await DisplayAlert("Quiz Submit Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                            }
                        }
                        catch (Exception ex)
                        {
                            IsLoader(false);
                            await DisplayAlert("Quiz Submit Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");

                        }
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
            catch (Exception ex)
            {
                // Any other exception in this handler is also shown as an alert.
                await DisplayAlert("Quiz Submit Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
            }
        }

        private void radioGroup_CheckedChanged(object sender, Syncfusion.XForms.Buttons.CheckedChangedEventArgs e)
        {
            // Handles a choice among the text options. The chosen option is found by matching the
            // button's text to choices, so if two choices have the same text, the later one's id
            // is stored.
            try
            {
                // Same counting rule as Rb_StateChanged: only a question not yet Done adds to
                // attempted and attemptedMarks.
                if (!questionModels[indexer].Done)
                {
                    attempted++;
                }
                Attempted.Text = attempted.ToString();
                int notAttmVal = totalQuestions - attempted;
                notAttempt.Text = notAttmVal.ToString();
                if (!questionModels[indexer].Done)
                {
                    attemptedMarks += Double.Parse(questionModels[indexer].marks, CultureInfo.InvariantCulture);
                }
                quizObtainedMarks.Text = ("Attemped Marks: " + attemptedMarks.ToString());
                questionModels[indexer].Done = true;
                for (int i = 0; i < questionModels[indexer].choices.Count; i++)
                {
                    if (e.CurrentItem.Text.Equals(questionModels[indexer].choices[i]))
                    {
                        questionModels[indexer].useranswer = questionModels[indexer].options_ids[i];
                        changeAnswer = true;
                    }
                }

                // Green marks the question as answered even when it is also marked for review.
                questionCounts[indexer].ChangeColor = "#00ff00";
                if (questionModels[indexer].answer.Equals(questionModels[indexer].useranswer))
                {
                    questionModels[indexer].status = ("1");
                }
                else
                {
                    questionModels[indexer].status = ("0");
                }
                loadQuestionCount();
            }
            catch (Exception)
            {

            }
        }

        private void loadQuestionCount()
        {
            // Called after every ChangeColor update; it points questionListView.ItemsSource at
            // questionCounts again.
            try
            {
                ObservableCollection<questionCountModel> questionCountsCopy = new ObservableCollection<questionCountModel>();
                foreach (questionCountModel q in questionCounts)
                {
                    questionCountsCopy.Add(q);
                }
                questionListView.ItemsSource = questionCounts;
            }
            catch (Exception)
            {

            }
        }

        private void questionListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            // Jumping by tapping a number works only for type "a", and a changed answer is sent
            // before leaving. The tapped item's Question text is the 1-based number, so "4" gives
            // indexer 3.
            try
            {
                if (quizListModels.quiz_type.Equals("a"))
                {
                    if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                    {
                        SubmitAnswer();
                    }
                    indexer = int.Parse((questionListView.SelectedItem as questionCountModel).Question) - 1;
                    loadQuestion();
                }
            }
            catch (Exception)
            {

            }
        }

        private void clearSelection_Clicked(object sender, EventArgs e)
        {
            // Undoes the current question's answer if it has one: the counters and marks go down,
            // and useranswer and status both become "0". The cleared answer is then sent at once
            // without the changeAnswer check, and LoadOptions redraws the options against the "0"
            // answer.
            try
            {
                if (questionModels[indexer].Done)
                {
                    attempted--;
                    Attempted.Text = attempted.ToString();
                    int notAttmVal = totalQuestions - attempted;
                    notAttempt.Text = notAttmVal.ToString();
                    questionModels[indexer].Done = false;
                    attemptedMarks -= Double.Parse(questionModels[indexer].marks, CultureInfo.InvariantCulture);
                    quizObtainedMarks.Text = ("Attemped Marks: " + attemptedMarks.ToString());
                    questionModels[indexer].useranswer = "0";
                    questionModels[indexer].status = "0";
                    // A question still marked for review goes back to yellow; otherwise it goes
                    // back to grey.
                    if (questionModels[indexer].review)
                    {
                        questionCounts[indexer].ChangeColor = "#FFFF00";
                    }
                    else
                    {
                        questionCounts[indexer].ChangeColor = "#d3d3d3";
                    }
                    SubmitAnswer();
                    LoadOptions();
                    loadQuestionCount();
                }
            }
            catch (Exception)
            {

            }
        }

        private void CheckBox_CheckedChanged(object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            // Toggles the review mark from the question's own review flag rather than from the
            // event value, then sets the box to match. loadQuestion detaches this handler while it
            // syncs the box, so showing a question does not toggle its mark.
            try
            {
                if (!questionModels[indexer].review)
                {
                    review++;
                    markedasreview.Text = review.ToString();
                    questionModels[indexer].review = true;
                    checkbox.IsChecked = true;
                    questionCounts[indexer].ChangeColor = "#FFFF00";
                }
                else
                {
                    review--;
                    markedasreview.Text = review.ToString();
                    questionModels[indexer].review = false;
                    checkbox.IsChecked = false;
                    // Removing the mark restores green for an answered question and grey
                    // otherwise.
                    if (questionModels[indexer].Done)
                    {
                        questionCounts[indexer].ChangeColor = "#00ff00";
                    }
                    else
                    {
                        questionCounts[indexer].ChangeColor = "#d3d3d3";
                    }

                }
                loadQuestionCount();
            }
            catch (Exception)
            {

            }
        }


        private void StartBTN_Clicked(object sender, EventArgs e)
        {
            // Hiding OptionView closes the pre-start dialog and ends its countdown timer.
            OptionView.IsVisible = false;
            StartQuiz();
        }

        private async void StartQuiz()
        {
            // Fetches the questions for this exam and student and fills in missing fields with
            // defaults. It then applies the quiz's shuffle settings, numbers the questions and
            // shows the first one; any failure ends in an alert.
            bool hostReachable = CrossConnectivity.Current.IsConnected;
            if (!hostReachable)
            {
                hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.NetworkHost, 443, 5000);
            }
            if (hostReachable)
            {
                hostReachable = CrossConnectivity.Current.IsConnected;
                if (!hostReachable)
                {
                    hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, Common.ServiceConstants.RemotePort, 5000);
                }
                if (hostReachable)
                {
                    try
                    {
                        IsLoader(true);
                        QuestionModel response = await Services.Services.QuestionsService(quizListModels.exam_id, App.studentInfo.student_id);
                        if (response != null)
                        {
                            if (response.Status.ToLower().Equals("success"))
                            {
                                Random rnd = new Random();
                                foreach (Question ques in response.questions)
                                {
                                    // Empty fields get defaults so later code can call Equals and
                                    // Parse on them. For example, marks "0.00" parses to 0, and
                                    // useranswer "0" means unanswered.
                                    if (string.IsNullOrEmpty(ques.question))
                                    {
                                        ques.question = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(ques.question1))
                                    {
                                        ques.question1 = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(ques.time))
                                    {
                                        ques.time = "00:00:00";
                                    }
                                    if (string.IsNullOrEmpty(ques.type))
                                    {
                                        ques.type = "";
                                    }
                                    if (string.IsNullOrEmpty(ques.marks))
                                    {
                                        ques.marks = "0.00";
                                    }
                                    if (string.IsNullOrEmpty(ques.answer))
                                    {
                                        ques.answer = "";
                                    }
                                    if (string.IsNullOrEmpty(ques.useranswer))
                                    {
                                        ques.useranswer = "0";
                                    }
                                    if (string.IsNullOrEmpty(ques.option_type))
                                    {
                                        ques.option_type = "";
                                    }
                                    // Fisher–Yates shuffle that applies the same swaps to choices
                                    // and options_ids, so each choice text stays paired with its
                                    // id. With 4 choices, i runs 3, 2, 1, and each step swaps
                                    // position i with a random k from 0 to i.
                                    if (quizListModels.answer_shuffled.Equals("1"))
                                    {
                                        int n = ques.choices.Count;
                                        string value, opTionValue;
                                        for (int i = n - 1; i > 0; i--)
                                        {
                                            int k = rnd.Next(i + 1); // 0 <= k <= i.
                                            value = ques.choices[k];
                                            ques.choices[k] = ques.choices[i];
                                            ques.choices[i] = value;

                                            opTionValue = ques.options_ids[k];
                                            ques.options_ids[k] = ques.options_ids[i];
                                            ques.options_ids[i] = opTionValue;
                                        }
                                    }
                                    questionModels.Add(ques);
                                }
                                // Question order is shuffled before loadData numbers the
                                // questions, so the numbers follow the shuffled order.
                                if (quizListModels.question_shuffled.Equals("1"))
                                {
                                    ShuffleMeQuestions();
                                }
                                // loadData must run before loadQuestion, which reads
                                // totalQuestions and questionCounts.
                                loadData();
                                loadQuestion();
                                IsLoader(false);
                            }
                            else
                            {
                                IsLoader(false);
                                await DisplayAlert(response.Status, response.Message, "OK!");
                            }
                        }
                        else
                        {
                            IsLoader(false);
                            await DisplayAlert("Start Quiz Exception", "Null Exception in Response\nPlease Contacr Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {
                        IsLoader(false);
                        await DisplayAlert("Start Quiz Exception", ex.Message + "\nPlease Contacr Administration.", "OK!");
                    }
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

        public void ShuffleMeQuestions()
        {
            // The same in-place Fisher–Yates shuffle, applied to questionModels; with one question
            // or none the loop does not run.
            Random rnd = new Random();
            int n = questionModels.Count;
            for (int i = n - 1; i > 0; i--)
            {
                int k = rnd.Next(i + 1);

                Question valueQ = questionModels[k];
                questionModels[k] = questionModels[i];
                questionModels[i] = valueQ;
            }
        }

        private async void CloseBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // After a Yes, leaves for the main menu on the dashboard without submitting the
                // quiz; answers sent earlier stay on the server.
                if (await DisplayAlert("Alert!", "Do you want to exit Exam", "Yes", "No"))
                {
                    var mainMenuMasterPage = new MainMenuMasterPage();
                    var NaveMenuPage = new NavigationPage(new Dasboard());
                    var mainMenuPage = new MainMenuPage
                    {
                        Master = mainMenuMasterPage,
                        Detail = NaveMenuPage
                    };

                    Xamarin.Forms.Application.Current.MainPage = mainMenuPage;
                }

            }
            catch (Exception)
            {

            }
        }

        private void ImageButton_Clicked(object sender, EventArgs e)
        {
            // Closes the zoom overlay opened by the image handlers.
            ZoomImage.IsVisible = false;
        }

        private void imageQuestion_Clicked(object sender, EventArgs e)
        {
            // Opens the zoom overlay on the question image, reading the address from the URI of
            // its source.
            object s = (sender as ImageButton).Source.GetValue(UriImageSource.UriProperty);
            ZoomedImage.Source = null;
            ZoomImage.IsVisible = true;
            ZoomedImage.Source = s.ToString();
        }
        async void loadQuestion()
        {
            // Shows the question at indexer: navigation buttons, per-question time, text,
            // paragraph, image and review box. It then builds the options through LoadOptions,
            // which runs even when this block throws.
            try
            {
                // Next is hidden on the last question. Previous is hidden on the first question
                // and shown elsewhere only for type "a".
                if (indexer == questionModels.Count - 1)
                {
                    next.IsVisible = false;
                }
                else
                {
                    next.IsVisible = true;
                    next.Text = "Next";
                    next.BackgroundColor = Color.ForestGreen;
                }
                if (indexer == 0)
                {
                    pre.IsVisible = false;
                }
                else
                if (quizListModels.quiz_type.Equals("a"))
                {
                    pre.IsVisible = true;
                }

                // A time that is not a number, such as the "00:00:00" put in for an empty one,
                // counts as 0.
                double.TryParse(questionModels[indexer].time, NumberStyles.Float, CultureInfo.InvariantCulture, out counter);

                // Detached so that setting checkbox.IsChecked below only mirrors the review flag
                // and does not toggle it.
                checkbox.CheckedChanged -= CheckBox_CheckedChanged;
                QuestionField.Text = "<b>Question:</b> " + questionModels[indexer].question;

                // Type "c" questions also show their paragraph, stored in question1.
                if (questionModels[indexer].type.Equals("c"))
                {
                    Comprehensive.IsVisible = true;
                    ParagraphField.Text = "Paragraph: " + questionModels[indexer].question1;
                }
                else
                {
                    Comprehensive.IsVisible = false;
                }
                if (!string.IsNullOrEmpty(questionModels[indexer].photo))
                {
                    // The question image stays hidden here even when a photo exists; LoadOptions
                    // shows it after its 500 ms wait. The image is cached for three hours.
                    imageQuestion.IsVisible = false;
                    imageQuestion.Source = new UriImageSource
                    {
                        Uri = new System.Uri(App.systemURL + ServiceConstants.questionphotoURL + questionModels[indexer].photo),
                        CachingEnabled = true,
                        CacheValidity = new System.TimeSpan(3, 0, 0)
                    };
                }
                else
                {
                    imageQuestion.IsVisible = false;
                }
                quizremaining.Text = "Question No." + (indexer + 1) + " of " + totalQuestions;
                questionMarks.Text = "Marks: " + questionModels[indexer].marks;
                if (questionModels[indexer].review)
                {
                    checkbox.IsChecked = true;
                }
                else
                {
                    checkbox.IsChecked = false;
                }
                checkbox.CheckedChanged += CheckBox_CheckedChanged;
            }
            catch (Exception)
            {
            }
            LoadOptions();
        }
        async void LoadOptions()
        {
            try
            {
                // Rebuilds the options for the question at indexer. The handler is detached first,
                // so pre-checking the stored answer does not count as a new choice; it is attached
                // again only in the "t" branch.
                radioGroup.CheckedChanged -= radioGroup_CheckedChanged;
                radioGroup.Children.Clear();
                radioGroup.IsVisible = false;
                optionView.IsVisible = false;
                imageQuestion.IsVisible = false;
                optionline1.Children.Clear();
                optionline2.Children.Clear();
                imagesQuestionModels.Clear();
                // Option type "t" fills the radio group with text choices, and "i" builds rows of
                // numbered radio buttons with images. Any other type leaves every option container
                // hidden.
                if (questionModels[indexer].option_type.Equals("t"))
                {
                    for (int v = 0; v < questionModels[indexer].choices.Count; v++)
                    {
                        radioGroup.Children.Add(addradiobutton(questionModels[indexer].choices[v], questionModels[indexer].options_ids[v]));
                    }
                    radioGroup.CheckedChanged += radioGroup_CheckedChanged;
                    radioGroup.IsVisible = true;
                    await Task.Delay(500);
                    if (!string.IsNullOrEmpty(questionModels[indexer].photo))
                    {
                        imageQuestion.IsVisible = true;
                    }
                    else
                    {
                        imageQuestion.IsVisible = false;
                    }
                }
                else if (questionModels[indexer].option_type.Equals("i"))
                {
                    for (int v = 0; v < questionModels[indexer].choices.Count; v++)
                    {

                        // The option whose id equals the stored answer starts checked. IsChecked
                        // is set when the button is created, before Rb_StateChanged is attached,
                        // so this does not count as a choice.
                        if (questionModels[indexer].useranswer.Equals(questionModels[indexer].options_ids[v]))
                        {
                            optionRow = new StackLayout { TabIndex = v, Orientation = StackOrientation.Horizontal };
                            SfRadioButton rb = new SfRadioButton { IsChecked = true };
                            rb.StateChanged += Rb_StateChanged;
                            // Rb_StateChanged parses this 1-based number back into the option's
                            // index.
                            rb.Text = (v + 1).ToString();
                            rb.TabIndex = v;
                            optionRow.Children.Add(rb);
                            ImageButton img = new ImageButton { HeightRequest = 80, WidthRequest = 80, BackgroundColor = Color.Transparent };
                            img.Source = new UriImageSource
                            {
                                Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                CachingEnabled = true,
                                CacheValidity = new System.TimeSpan(3, 0, 0)
                            };
                            img.IsEnabled = true;
                            img.Clicked += OpImg_Clicked;
                            optionRow.Children.Add(img);
                            imagesQuestionModels.Add(new ImagesQuestionModel()
                            {
                                number = (v + 1).ToString(),
                                imageSource = new UriImageSource
                                {
                                    Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                    CachingEnabled = true,
                                    CacheValidity = new System.TimeSpan(3, 0, 0)
                                },
                                selected = true
                            });
                        }
                        else
                        {
                            optionRow = new StackLayout { TabIndex = v, Orientation = StackOrientation.Horizontal };
                            SfRadioButton rb = new SfRadioButton { IsChecked = false };
                            rb.StateChanged += Rb_StateChanged;
                            rb.Text = (v + 1).ToString();
                            rb.TabIndex = v;
                            optionRow.Children.Add(rb);
                            ImageButton img = new ImageButton { HeightRequest = 80, WidthRequest = 80, BackgroundColor = Color.Transparent };
                            img.Source = new UriImageSource
                            {
                                Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                CachingEnabled = true,
                                CacheValidity = new System.TimeSpan(3, 0, 0)
                            };
                            img.IsEnabled = true;
                            img.Clicked += OpImg_Clicked;
                            optionRow.Children.Add(img);

                            imagesQuestionModels.Add(new ImagesQuestionModel()
                            {
                                number = (v + 1).ToString(),
                                imageSource = new UriImageSource
                                {
                                    Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                    CachingEnabled = true,
                                    CacheValidity = new System.TimeSpan(3, 0, 0)
                                },
                                selected = false
                            });
                        }
                        // Options alternate between the two rows: with 5 options, numbers 1, 3 and
                        // 5 go to optionline1, and 2 and 4 go to optionline2.
                        if (v % 2 == 0)
                        {
                            optionline1.Children.Add(optionRow);
                        }
                        else
                        {
                            optionline2.Children.Add(optionRow);
                        }
                    }
                    // The question image, hidden at the start, is shown after a 500 ms wait when
                    // the question has a photo.
                    await Task.Delay(500);
                    if (!string.IsNullOrEmpty(questionModels[indexer].photo))
                    {
                        imageQuestion.IsVisible = true;
                    }
                    else
                    {
                        imageQuestion.IsVisible = false;
                    }
                    optionView.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }

        private sealed partial class QuestionStatusHeaderTemplate
        {
            /// <summary>
            /// These elements' resource dictionaries are searched before the application's
            /// resources.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Builds the "Question Status:" header on a grid colored with the AlternateTheme
                // resource.
                Grid grid = new Grid();
                grid.BackgroundColor = FindColor("AlternateTheme");

                Label label = new Label();
                label.Padding = new Thickness(5d);
                label.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                label.HorizontalOptions = LayoutOptions.Start;
                label.Text = "Question Status:";
                label.TextColor = Color.White;
                label.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(label);

                return grid;
            }

            private Color FindColor(string key)
            {
                // Returns the first Color stored under key in the resources of parentValues, then
                // in the application's resources. A missing key throws KeyNotFoundException, and a
                // non-Color value throws InvalidCastException.
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return (Color)value;
                        }
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                {
                    return (Color)appValue;
                }
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }

        private sealed class QuestionNumberButtonTemplate
        {
            internal object[] parentValues;
            internal Quiz root;

            internal object LoadDataTemplate()
            {
                // Builds one question-number button, taking its text from Question and its
                // background from ChangeColor. It is disabled, so it raises no Clicked; picking a
                // number is handled by the list view's SelectionChanged handler.
                Button button = new Button();
                button.Padding = new Thickness(0d);
                button.SetBinding(VisualElement.BackgroundColorProperty, new Binding("ChangeColor"));
                button.CornerRadius = 17;
                button.FontAttributes = FontAttributes.Bold;
                button.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button));
                button.HeightRequest = 25d;
                button.HorizontalOptions = LayoutOptions.Center;
                button.IsEnabled = false;
                button.SetBinding(Button.TextProperty, new Binding("Question"));
                button.TextColor = Color.Black;
                button.VerticalOptions = LayoutOptions.Center;
                button.WidthRequest = 25d;
                return button;
            }
        }
    }

    static class Extensions
    {
        public static int FindIndex<T>(this T[] items, Func<T, bool> predicate)
        {
            // Linear search returning the index of the first item that matches, or -1 when none
            // does, including for an empty array. A null array throws NullReferenceException at
            // items.Length.
            for (int i = 0; i < items.Length; i++)
            {
                if (predicate(items[i]))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
