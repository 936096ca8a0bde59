using sollaRia.Assets.BaseUrl;
using sollaRia.Common;
using sollaRia.Model;
using sollaRia.Views;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Syncfusion.XForms.Buttons;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Quiz : OrientationPage
    {
        /// <summary>
        /// Fills the header, paragraph, picture and review box for the question at indexer, then
        /// always calls LoadOptions even if a step above threw, since the catch only swallows the
        /// error.
        /// </summary>
        async void loadQuestionData()
        {
            try
            {
                // On the last question Next is hidden, so the student cannot step past the end of
                // questionModels.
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
                // Previous is shown again only when quiz_type is "a"; for any other type it keeps
                // whatever visibility it had.
                if (indexer == 0)
                {
                    pre.IsVisible = false;
                }
                else
                if (quizListModels.quiz_type.Equals("a"))
                {
                    pre.IsVisible = true;
                }

                // Throws FormatException on a time that is not a number; the empty catch then
                // skips the rest of this block.
                counter = Double.Parse(questionModels[indexer].time);

                // The handler is detached while IsChecked is set from the stored review flag
                // below, so loading a question does not fire CheckBox_CheckedChanged as if the
                // student had ticked it.
                checkbox.CheckedChanged -= CheckBox_CheckedChanged;
                QuestionField.Text = "<b>Question:</b> " + questionModels[indexer].question;

                // Type "c" marks a comprehension question, the only kind that shows the paragraph
                // from question1.
                if (questionModels[indexer].type.Equals("c"))
                {
                    Comprehensive.IsVisible = true;
                    ParagraphField.Text = "Paragraph: " + questionModels[indexer].question1;
                }
                else
                {
                    Comprehensive.IsVisible = false;
                }
                // The picture stays hidden here even when a photo exists; LoadOptions reveals it
                // after its delay.
                if (!questionModels[indexer].photo.Equals(""))
                {
                    imageQuestion.IsVisible = false;
                    // Cached images stay valid for three hours, so a repeat visit to the question
                    // does not fetch the picture again.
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
        /// <summary>
        /// Rebuilds the answer area for the question at indexer: radio buttons for option_type "t",
        /// two columns of numbered image choices for "i". Any other type leaves both hidden.
        /// </summary>
        async void LoadOptions()
        {
            try
            {
                // Detached before the buttons are cleared and rebuilt, so removing or adding them
                // does not report a change of answer.
                radioGroup.CheckedChanged -= radioGroup_CheckedChanged;
                radioGroup.Children.Clear();
                radioGroup.IsVisible = false;
                optionView.IsVisible = false;
                imageQuestion.IsVisible = false;
                optionline1.Children.Clear();
                optionline2.Children.Clear();
                // Cleared together with both columns so the list always matches the image choices
                // now shown.
                imagesQuestionModels.Clear();
                if (questionModels[indexer].option_type.Equals("t"))
                {
                    for (int v = 0; v < questionModels[indexer].choices.Count; v++)
                    {
                        // choices and options_ids are read by the same index, so options_ids must
                        // hold at least as many items as choices or this throws.
                        radioGroup.Children.Add(addradiobutton(questionModels[indexer].choices[v], questionModels[indexer].options_ids[v]));
                    }
                    radioGroup.CheckedChanged += radioGroup_CheckedChanged;
                    radioGroup.IsVisible = true;
                    // The picture is shown only after the options have had half a second to
                    // appear.
                    await Task.Delay(500);
                    if (!questionModels[indexer].photo.Equals(""))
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

                        // The choice whose id equals the saved useranswer is built already
                        // checked, so a revisited question shows the earlier answer.
                        if (questionModels[indexer].useranswer.Equals(questionModels[indexer].options_ids[v]))
                        {
                            a = new StackLayout { TabIndex = v, Orientation = StackOrientation.Horizontal };
                            SfRadioButton rb = new SfRadioButton { IsChecked = true };
                            rb.StateChanged += Rb_StateChanged;
                            // The button text is the one-based choice number; TabIndex keeps the
                            // zero-based index of the choice.
                            rb.Text = (v + 1).ToString();
                            rb.TabIndex = v;
                            a.Children.Add(rb);
                            ImageButton img = new ImageButton { HeightRequest = 80, WidthRequest = 80, BackgroundColor = Color.Transparent };
                            img.Source = new UriImageSource
                            {
                                Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                CachingEnabled = true,
                                CacheValidity = new System.TimeSpan(3, 0, 0)
                            };
                            img.IsEnabled = true;
                            img.Clicked += OpImg_Clicked;
                            a.Children.Add(img);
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
                            a = new StackLayout { TabIndex = v, Orientation = StackOrientation.Horizontal };
                            SfRadioButton rb = new SfRadioButton { IsChecked = false };
                            rb.StateChanged += Rb_StateChanged;
                            rb.Text = (v + 1).ToString();
                            rb.TabIndex = v;
                            a.Children.Add(rb);
                            ImageButton img = new ImageButton { HeightRequest = 80, WidthRequest = 80, BackgroundColor = Color.Transparent };
                            img.Source = new UriImageSource
                            {
                                Uri = new System.Uri(App.systemURL + ServiceConstants.optionphotoURL + questionModels[indexer].choices[v]),
                                CachingEnabled = true,
                                CacheValidity = new System.TimeSpan(3, 0, 0)
                            };
                            img.IsEnabled = true;
                            img.Clicked += OpImg_Clicked;
                            a.Children.Add(img);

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
                        // Even indexes go to the first column and odd ones to the second, so
                        // choices 1, 3, 5 sit left and 2, 4, 6 right.
                        if (v % 2 == 0)
                        {
                            optionline1.Children.Add(a);
                        }
                        else
                        {
                            optionline2.Children.Add(a);
                        }
                    }
                    await Task.Delay(500);
                    if (!questionModels[indexer].photo.Equals(""))
                    {
                        imageQuestion.IsVisible = true;
                    }
                    else
                    {
                        imageQuestion.IsVisible = false;
                    }
                    // The image options are revealed only after all of them have been added to
                    // both columns.
                    optionView.IsVisible = true;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
