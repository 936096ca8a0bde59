/*
 * Code-behind for a page that toggles between a list of FAQs and a support feedback form. LoadFAQs
 * first binds any FAQ copy saved in PersistentStorage, then checks connectivity and replaces the
 * list with fresh data from the service. The form's completion handlers move focus from field to
 * field, and SubmitBtn_Clicked repeats the same checks before calling SendFeedback. The type
 * field, set by the picker and cleared after a successful send, counts as the form's required
 * selection, and the page id is passed along as student_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Xamarin.Forms;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Models;
using sollaRia.Services;

using Newtonsoft.Json;
using Plugin.Connectivity;
using ServiceConstants = sollaRia.Common.ServiceConstants;

namespace sollaRia.Pages
{
    public partial class SupportPage : ContentPage
    {
        /// <summary>
        /// Single list instance filled by both the saved copy and the service result; it is cleared
        /// before each refill so rows are not duplicated.
        /// </summary>
        List<Faq> faqs = new List<Faq>();
        /// <summary>
        /// Feedback type chosen in TypePicker; an empty string means nothing is selected, which
        /// SubmitBtn_Clicked rejects.
        /// </summary>
        string type = "";
        /// <summary>
        /// Caller-supplied id, compared with "c" to decide back-navigation and sent as student_id
        /// with feedback.
        /// </summary>
        string id = "c";
        public SupportPage(String ids)
        {
            InitializeComponent();
            Title = "FAQs";
            this.RecordSwitch.ItemsSource = new List<string> { "FAQs", "Support" };
            id = ids;
            // Only the value "c" shows the back button; any other id hides it.
            if (id.Equals("c"))
            {
                BackBtn.IsVisible = true;
            }
            else
            {
                BackBtn.IsVisible = false;
            }
            TypePicker.ItemsSource = new List<string> { "General Feedback", "Complaint", "Suggestion" };
            // Not awaited, so the constructor returns while the FAQs load in the background.
            LoadFAQs();
        }

        void Back_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new LoginPage();
        }
        protected override bool OnBackButtonPressed()
        {
            // Opened from the login page ("c"), back returns to it; from the menu it is consumed,
            // as on the other menu pages.
            if (id.Equals("c"))
                Back_Clicked(null, null);
            return true;
        }

        private async void LoadFAQs()
        {
            // The saved copy is bound first so the list can show something before, or without, a
            // network call.
            if (PersistentStorage.Load("Faqs") != null && !string.IsNullOrEmpty(PersistentStorage.Load("Faqs")))
            {
                FaqModel model = JsonConvert.DeserializeObject<FaqModel>(PersistentStorage.Load("Faqs"));
                if (model != null && model.Status.Equals("success"))
                {
                    faqs.Clear();
                    foreach (Faq item in model.app_faq)
                    {
                        item.question = "Q: " + item.question;
                        item.answer = "A: " + item.answer;
                        faqs.Add(item);
                    }
                    listView.ItemsSource = faqs;
                }
            }
            // Connectivity is accepted if the device reports a connection or NetworkHost answers
            // on port 443 within 5000 ms.
            bool connected = CrossConnectivity.Current.IsConnected;
            if (!connected)
            {
                connected = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (connected)
            {
                // Second gate: a device connection or RemoteHost on RemotePort within 5000 ms;
                // when the first gate passed through IsConnected, this one passes too.
                connected = CrossConnectivity.Current.IsConnected;
                if (!connected)
                {
                    connected = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (connected)
                {
                    // The blocking spinner appears only when no saved copy exists, so a cached
                    // list stays usable during the refresh.
                    if (PersistentStorage.Load("Faqs") == null || string.IsNullOrEmpty(PersistentStorage.Load("Faqs")))
                    {
                        UserDialogs.Instance.ShowLoading("Please Wait ... ", MaskType.Black);
                    }
                    try
                    {
                        FaqModel model = await Services.Services.LoadFaqs();
                        if (model != null && model.Status.Equals("success"))
                        {
                            faqs.Clear();
                            foreach (Faq item in model.app_faq)
                            {
                                item.question = "Q: " + item.question;
                                item.answer = "A: " + item.answer;
                                faqs.Add(item);
                            }
                            // The same list was bound from the saved copy; unbinding first makes
                            // the view show the refreshed rows.
                            listView.ItemsSource = null;
                            listView.ItemsSource = faqs;
                        }
                        // HideLoading runs even when no spinner was shown, and also when the
                        // status is not "success", in which case the previously bound list is
                        // kept.
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception e)
                    {
                        UserDialogs.Instance.HideLoading();
                        // Any exception from the service or from parsing is reported in an alert
                        // that includes its message.
                        await DisplayAlert("Alert!", "Unable to load FAQs due to Exception " + e.Message + ". Please Contact Administration.", "OK!");
                    }
                }
                else
                {
                    // Reached when the first gate passed but the second failed.
                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                // Reached when neither the device connection nor NetworkHost was reachable.
                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");
            }
        }
        /// <summary>
        /// Uses the same two-stage connectivity check as LoadFAQs before posting the form values.
        /// </summary>
        async Task SendFeedback(string title, string email, string type, string details, string student_id)
        {
            bool connected = CrossConnectivity.Current.IsConnected;
            if (!connected)
            {
                connected = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.NetworkHost, 443, 5000);
            }
            if (connected)
            {
                connected = CrossConnectivity.Current.IsConnected;
                if (!connected)
                {
                    connected = await CrossConnectivity.Current.IsRemoteReachable(ServiceConstants.RemoteHost, ServiceConstants.RemotePort, 5000);
                }
                if (connected)
                {
                    // Unlike LoadFAQs, the spinner is always shown here because the user waits on
                    // the result of the send.
                    UserDialogs.Instance.ShowLoading("Please Wait ... ", MaskType.Black);
                    try
                    {
                        Response model = await Services.Services.FeedBackService(title, email, type, details, student_id);
                        // The spinner goes before any message, so it cannot cover the alert.
                        UserDialogs.Instance.HideLoading();
                        if (model != null)
                        {
                            if (model.Status.Equals("success"))
                            {
                                await DisplayAlert(ServiceConstants.ApplicationName, model.Message, "OK!");
                                // On success the whole form is reset, including the type field
                                // (this.type, since the parameter shadows it), so a repeat send
                                // needs a new selection.
                                TypePicker.SelectedIndex = -1;
                                this.type = "";
                                EmailField.Text = "";
                                TitleField.Text = "";
                                MessageField.Text = "";
                                // Selects index 0, the FAQs segment, after a successful send.
                                RecordSwitch.SelectedIndex = 0;
                            }
                            else
                            {
                                // The server status, upper-cased, becomes the alert title; for
                                // example, "failed" is shown as "FAILED".
                                await DisplayAlert(model.Status.ToUpper(), model.Message, "OK!");
                            }
                        }
                        // A null response shows no message.
                    }
                    catch (Exception e)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Alert!", "Unable to send feedback due to Exception " + e.Message + ". Please Contact Administration.", "OK!");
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

        /// <summary>
        /// Index 0 shows the FAQ list and hides the form; index 1 does the reverse; any other index
        /// changes nothing.
        /// </summary>
        void RecordSwitch_SelectionChanged(object sender, Syncfusion.XForms.Buttons.SelectionChangedEventArgs e)
        {
            switch (e.Index)
            {
                case 0:
                    title1.Text = "FAQs";
                    desc.Text = "List of questions and answer fequently asked by the users.";
                    Title = "FAQs";
                    listView.IsVisible = true;
                    EmailForm.IsVisible = false;

                    break;
                case 1:
                    title1.Text = "Contact Support";
                    desc.Text = "Need help or have suggestions? We are more than happy to listen from you. Fill the form with proper details and submit. All fields are mandatory";
                    Title = "Support";
                    listView.IsVisible = false;
                    EmailForm.IsVisible = true;

                    break;
            }
        }

        /// <summary>
        /// The Completed handlers validate one field and, if it passes, move focus in the order
        /// email, type picker, title, message; on failure focus stays put.
        /// </summary>
        void EmailField_Completed(object sender, EventArgs e)
        {
            if (!Helpers.Helpers.VerifyEmptyField(EmailField))
            {
                // The alert is not awaited; the handler returns at once without moving focus.
                DisplayAlert("Alert!", "Please Enter Email Address", "OK!");
                return;
            }
            if (!Helpers.Helpers.isValidEmail(EmailField.Text))
            {
                DisplayAlert("Alert!", "Please Enter Valid Email Address", "OK!");
                return;
            }
            TypePicker.Focus();
        }
        void TitleField_Completed(object sender, EventArgs e)
        {
            if (!Helpers.Helpers.VerifyEmptyField(TitleField))
            {
                DisplayAlert("Alert!", "Please Enter Title", "OK!");
                return;
            }
            MessageField.Focus();
        }
        /// <summary>
        /// The last field in the chain, so a valid entry only ends without moving focus anywhere.
        /// </summary>
        void MessageField_Completed(object sender, EventArgs e)
        {
            if (!Helpers.Helpers.VerifyEmptyField(MessageField))
            {
                DisplayAlert("Alert!", "Please Enter Details", "OK!");
                return;
            }
        }

        /// <summary>
        /// Checks run in a fixed order (email present, email valid, type chosen, title, details),
        /// and only the first failure is shown before returning.
        /// </summary>
        private async void SubmitBtn_Clicked(object sender, EventArgs e)
        {
            if (!Helpers.Helpers.VerifyEmptyField(EmailField))
            {
                await DisplayAlert("Alert!", "Please Enter Email Address", "OK!");
                return;
            }
            if (!Helpers.Helpers.isValidEmail(EmailField.Text))
            {
                await DisplayAlert("Alert!", "Please Enter Valid Email Address", "OK!");
                return;
            }
            // The type field, not the picker's current index, is the test; it is empty on first
            // open and after a successful send.
            if (type.Equals(""))
            {
                await DisplayAlert("Alert!", "Please Select Type", "OK!");
                return;
            }
            if (!Helpers.Helpers.VerifyEmptyField(TitleField))
            {
                await DisplayAlert("Alert!", "Please Enter Title", "OK!");
                return;
            }
            if (!Helpers.Helpers.VerifyEmptyField(MessageField))
            {
                await DisplayAlert("Alert!", "Please Enter Details", "OK!");
                return;
            }

            // The page id goes in as student_id, so feedback from the "c" entry point carries that
            // value.
            await SendFeedback(TitleField.Text, EmailField.Text, type, MessageField.Text, id);
        }

        void TypePicker_SelectedIndexChanged(System.Object sender, System.EventArgs e)
        {
            var picker = sender as Picker;
            try
            {
                // A SelectedIndex of -1, as set after a successful send, leaves the type field
                // unchanged instead of overwriting it.
                if (picker.SelectedIndex != -1)
                {
                    type = picker.SelectedItem as string;
                    // Selecting a type moves focus to the title field, continuing the order used
                    // by the Completed handlers.
                    TitleField.Focus();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
