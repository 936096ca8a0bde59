using sollaRia.Model;
using sollaRia.Services;
using sollaRia.Views;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.BadgeView;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    public partial class Quiz : OrientationPage
    {
        private async void FinishQuizBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                {
                    SubmitAnswer();
                }
                if (!shiftstart)
                {
                    await DisplayAlert("Alert!", "Quiz Time is Over.", "OK!");
                }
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
                shiftstart = false;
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
                        hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, 443, 5000);
                    }
                    if (hostReachable)
                    {
                        try
                        {
                            IsLoader(true);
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
            catch (Exception)
            {

            }
        }

        private void radioGroup_CheckedChanged(object sender, Syncfusion.XForms.Buttons.CheckedChangedEventArgs e)
        {
            try
            {
                if (!questionModels[indexer].Done)
                {
                    attempted++;
                }
                Attempted.Text = attempted.ToString();
                int notAttmVal = totalQuestions - attempted;
                notAttempt.Text = notAttmVal.ToString();
                if (!questionModels[indexer].Done)
                {
                    attempts += Double.Parse(questionModels[indexer].marks);
                }
                quizObtainedMarks.Text = ("Attemped Marks: " + attempts.ToString());
                questionModels[indexer].Done = true;
                for (int i = 0; i < questionModels[indexer].choices.Count; i++)
                {
                    if ((e.CurrentItem as Syncfusion.XForms.Buttons.ToggleButton).Text.Equals(questionModels[indexer].choices[i]))
                    {
                        questionModels[indexer].useranswer = questionModels[indexer].options_ids[i];
                        changeAnswer = true;
                    }
                }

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
            try
            {
                ObservableCollection<questionCountModel> tmpQ = new ObservableCollection<questionCountModel>();
                foreach (questionCountModel q in questionCounts)
                {
                    tmpQ.Add(q);
                }
                questionListView.ItemsSource = questionCounts;
            }
            catch (Exception)
            {

            }
        }

        private void questionListView_SelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            try
            {
                if (quizListModels.quiz_type.Equals("a"))
                {
                    if (!questionModels[indexer].useranswer.Equals("0") && !string.IsNullOrEmpty(questionModels[indexer].useranswer) && changeAnswer)
                    {
                        SubmitAnswer();
                    }
                    int index = int.Parse((questionListView.SelectedItem as questionCountModel).Question) - 1;
                    indexer = index;
                    loadQuestion();
                }
            }
            catch (Exception)
            {

            }
        }

        private void clearSelection_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (questionModels[indexer].Done)
                {
                    attempted--;
                    Attempted.Text = attempted.ToString();
                    int notAttmVal = totalQuestions - attempted;
                    notAttempt.Text = notAttmVal.ToString();
                    questionModels[indexer].Done = false;
                    attempts -= Double.Parse(questionModels[indexer].marks);
                    quizObtainedMarks.Text = ("Attemped Marks: " + attempts.ToString());
                    questionModels[indexer].useranswer = "0";
                    questionModels[indexer].status = "0";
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

        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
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
            OptionView.IsVisible = false;
            StartQuiz();
        }

        private async void StartQuiz()
        {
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
                    hostReachable = await CrossConnectivity.Current.IsRemoteReachable(Common.ServiceConstants.RemoteHost, 443, 5000);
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
                                foreach (Question ques in response.questions)
                                {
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
                                    if (quizListModels.answer_shuffled.Equals("1"))
                                    {
                                        Random rnd = new Random();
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
                                if (quizListModels.question_shuffled.Equals("1"))
                                {
                                    ShuffleMeQuestions();
                                }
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
            ZoomImage.IsVisible = false;
        }

        private void imageQuestion_Clicked(object sender, EventArgs e)
        {
            object s = (sender as ImageButton).Source.GetValue(UriImageSource.UriProperty);
            ZoomedImage.Source = null;
            ZoomImage.IsVisible = true;
            ZoomedImage.Source = s.ToString();
        }
    }
}
