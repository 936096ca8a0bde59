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
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Quiz : OrientationPage
    {
        bool started = true;
        bool once = true;
        bool changeAnswer = false;
        int attempted = 0;
        int review = 0;
        double counter = 0;
        int indexer = 0;
        int totalQuestions = 0;
        double attempts = 0;
        StackLayout horizontalStack = new StackLayout() { Orientation = StackOrientation.Horizontal };
        List<Question> questionModels = new List<Question>();
        QuizList quizListModels = new QuizList();
        ObservableCollection<ImagesQuestionModel> imagesQuestionModels = new ObservableCollection<ImagesQuestionModel>();
        bool shiftstart = true;
        ObservableCollection<questionCountModel> questionCounts = new ObservableCollection<questionCountModel>();

        public Quiz(QuizList quizLists)
        {
            InitializeComponent();
            try
            {
                DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                quizListModels = quizLists;
                currentdate.Text = dateTime.ToString("dd MMMM, yyyy");
                currenttime.Text = dateTime.ToString("HH:mm tt");
                // Six placeholder options are added up front to the radio group.
                for (int i = 1; i <= 6; i++)
                {
                    radioGroup.Children.Add(new SfRadioButton() { Text = "Option " + i });
                }
            }
            catch (Exception ex) { }
            setDialogDisplay();
            try
            {
                // Type "a" shows the review views and the previous button and hides the
                // per-question time; any other type does the opposite.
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

        public void LoadUserData()
        {
            SchoolName.Text = App.studentInfo.school_name;
            // "avatar.jpg" means no school icon, so the bundled icon is shown; otherwise the
            // school image is loaded from the server and cached for one day.
            if (!App.studentInfo.school_icon.Equals("avatar.jpg"))
            {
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
            try
            {
                DialogTitle.Text = quizListModels.Title;
                subjectName.Text = quizListModels.Subject;
                totalMarks.Text = quizListModels.Marks;
                //TotalTimeDuration
                double startTimeInSec = Helpers.Helpers.TimeConvertToSec(quizListModels.start_time);
                double endTimeInsec = Helpers.Helpers.TimeConvertToSec(quizListModels.end_time);
                // Duration is end minus start in seconds, e.g. 09:00:00 to 10:30:00 gives 32400 to
                // 37800, so 5400 s.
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
                // App.GlobalDuration is added to the device clock in every time calculation here,
                // so all countdowns use the same adjusted clock.
                DateTime dateTime = DateTime.Now.AddSeconds(App.GlobalDuration);
                // Both times are reduced to seconds since midnight, so a quiz whose start and end
                // fall on different days gives wrong or negative differences.
                double currentTime = Helpers.Helpers.TimeConvertToSec(dateTime.ToString("HH:mm:ss"));
                // Positive means the quiz has not begun yet. For example, a start of 36000 s
                // (10:00:00) and a current time of 35700 s gives 300 s still to wait before Start
                // is shown.
                double StartTimerInsec = start - currentTime;
                if (StartTimerInsec <= 0)
                {
                    StartBTN.IsVisible = true;
                    startingInView.IsVisible = false;
                    // Once the start has passed, the value is flipped to the elapsed time since
                    // the start, so a current time of 36120 s shows 120 s passed.
                    StartTimerInsec = currentTime - start;
                    passedTime.Text = Helpers.Helpers.SecondsToTimeConvert(StartTimerInsec);
                }
                else
                {
                    StartBTN.IsVisible = false;
                    startingInView.IsVisible = true;
                    startingIn.Text = Helpers.Helpers.SecondsToTimeConvert(StartTimerInsec);
                }
                if (StartBTN.IsVisible)
                {
                    // Left time is shown only while it is positive; after the end time the label
                    // keeps its last value rather than showing a negative duration.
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
                // The started flag makes only the first call schedule the one-second timer; the
                // recursive calls from the timer refresh the labels without stacking further
                // timers.
                if (started)
                {
                    started = false;
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        calculateDialogQuizTimer(start, end, totalDuration);
                        // The dialog countdown keeps rescheduling itself only while OptionView is
                        // visible; once it is hidden the next tick returns false and the timer
                        // stops.
                        return OptionView.IsVisible;  // True = Repeat again, False = Stop the timer
                    });
                }
            }
            catch (Exception ex) { }
        }
        
        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back button so a student cannot leave the quiz
            // that way.
            return true;
        }

        //Adding Questions in List and intiialiaze the first Loader
        public void loadData()
        {
            try
            {
                totalQuestions = questionModels.Count;
                Questions.Text = totalQuestions.ToString();
                quizTotalMarks.Text = "Total Marks: " + quizListModels.Marks;
                for (int i = 1; i <= totalQuestions; i++)
                {
                    // An answer of "0" or empty counts as unanswered; anything else is counted as
                    // already attempted, so a resumed quiz starts with the right totals.
                    if (questionModels[i - 1].useranswer.Equals("0") || string.IsNullOrEmpty(questionModels[i - 1].useranswer))
                    {
                        questionModels[i - 1].Done = false;
                        questionCounts.Add(new questionCountModel { id = i, Question = i.ToString(), Color = "#d3d3d3", ChangeColor = "#d3d3d3" });
                    }
                    else
                    {
                        questionModels[i - 1].Done = true;
                        attempted++;
                        questionCounts.Add(new questionCountModel { id = i, Question = i.ToString(), Color = "#00ff00", ChangeColor = "#00ff00" });
                    }
                }
                int notAttempted = totalQuestions - attempted;
                notAttempt.Text = notAttempted.ToString();
                Attempted.Text = attempted.ToString();
                questionListView.ItemsSource = questionCounts;
                // The question number label always starts at 1, matching indexer's starting value
                // of 0.
                quizremaining.Text = "Question No." + 1 + " of " + totalQuestions;
            }
            catch (Exception ex) { }
        }

        //Adding Option
        SfRadioButton addradiobutton(string text, string answer_id)
        {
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

        public async void SubmitAnswer()
        {
            try
            {
                // The answer is sent when the device reports a connection or the host is reachable
                // on port 443 within 5000 ms.
                if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected || await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000))
                {
                    if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected || await Plugin.Connectivity.CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, 443, 5000))
                    {
                        try
                        {
                            // Cleared before the call so the same answer is not submitted again,
                            // even if the request then fails.
                            changeAnswer = false;
                            Response response = await Services.Services.SubmitAnswerService(questionModels[indexer].exam_id, App.studentInfo.student_id, questionModels[indexer].id, questionModels[indexer].useranswer, questionModels[indexer].status, questionModels[indexer].marks);
                            if (response != null)
                            {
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
                SfRadioButton fRadio = sender as SfRadioButton;
                // The radio button's text must be a number from 1 upward; it picks the option id
                // at that position in options_ids.
                int opIndex = int.Parse(fRadio.Text) - 1;
                // Counts and marks are added only the first time a question gets an answer;
                // changing the choice later does not count it twice.
                if (!questionModels[indexer].Done)
                {
                    attempted++;
                }
                Attempted.Text = attempted.ToString();
                int notAttempted = totalQuestions - attempted;
                notAttempt.Text = notAttempted.ToString();
                if (!questionModels[indexer].Done)
                {
                    attempts = attempts + double.Parse(questionModels[indexer].marks);
                }
                quizObtainedMarks.Text = "Attemped Marks: " + attempts.ToString();
                questionModels[indexer].Done = true;
                // A correct answer is recorded as status "1" and a wrong one as "0", and both are
                // sent with the answer to the server.
                questionModels[indexer].useranswer = questionModels[indexer].options_ids[opIndex];
                // changeAnswer marks the answer as not yet sent, so moving to another question
                // submits it.
                changeAnswer = true;
                questionCounts[indexer].ChangeColor = "#00ff00";
                if (questionModels[indexer].answer.Equals(questionModels[indexer].useranswer))
                {
                    questionModels[indexer].status = "1";
                }
                else
                {
                    questionModels[indexer].status = "0";
                }
                loadQuestionCount();
                // Other checked buttons in both option rows are cleared by hand so only one choice
                // stays checked.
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
                                        // The handler is detached while unchecking so the change
                                        // does not run this method again and alter the counts.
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
                await DisplayAlert("QUIZ", "Well done! Your Quiz has been submitted successfully", "OK!");
                MainMenuMasterPage navigationMasterPage = new MainMenuMasterPage();
                MainMenuPage mainMenuPage = new MainMenuPage()
                {
                    Master = navigationMasterPage,
                    Detail = new NavigationPage(new Dasboard())
                };
                // Replacing the main page with a new menu and dashboard drops the quiz page so it
                // cannot be reached again.
                Application.Current.MainPage = mainMenuPage;
            }
            catch (Exception ex) { }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Device.Idiom == TargetIdiom.Phone)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // Set before starting the timer so that coming back to the page starts a fresh
            // one-second loop.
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
                        double endTime = Helpers.Helpers.TimeConvertToSec(quizListModels.end_time) - currentTime;
                        if (endTime > 0)
                        {
                            quizremainingTime.Text = "Quiz Time Left " + Helpers.Helpers.SecondsToTimeConvert(endTime);
                        }
                        else if (once)
                        {
                            once = false;
                            // Clearing shiftstart makes this timer return false and stop after the
                            // quiz is finished.
                            shiftstart = false;
                            FinishQuizBtn_Clicked(null, null);
                        }
                        // Only quizzes of other types than "a" have a per-question countdown; type
                        // "a" instead allows review and moving back.
                        if (!quizListModels.quiz_type.Equals("a"))
                        {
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
                // Returning shiftstart keeps the timer running while the page is shown;
                // OnDisappearing clears it so the timer ends.
                return shiftstart;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Stops the one-second loop started in OnAppearing at its next tick.
            shiftstart = false;
        }

        //Next
        private void ImageButton_Clicked_1(object sender, EventArgs e)
        {
            try
            {
                // Only a real, changed answer is submitted before moving on; unanswered or
                // unchanged questions are not sent.
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                // On the last question the index stays put, so Next reloads the same question.
                if (indexer == questionModels.Count - 1)
                {

                }
                else
                {
                    indexer = indexer + 1;
                }
                // With no questions there is nothing to load.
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
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                // Moving back is allowed only for quiz type "a"; for other types, Previous only
                // submits a pending answer.
                if (quizListModels.quiz_type.Equals("a"))
                {
                    // On the first question a notice is shown and the index stays at zero.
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
    }
}
