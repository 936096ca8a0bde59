/*
 * Runs the login screen: it loads the list of school codes, checks the typed code against that
 * list, signs the student in through the login service and then replaces the app's main page with
 * the menu and dashboard. The school list is first read from a cached JSON string and then
 * refreshed from the server. Every login, password reset or code check reads the same schoolCodes
 * field that those loads fill. A matching code writes the school's URL and system to persistent
 * storage and to App, and checkcode must succeed before the login or reset service is called.
 * Remembered credentials and session flags go through the static SessionManager setters and are
 * read back when the page appears.
 */
using System;
using System.Linq;
using sollaRia.Common;
using sollaRia.Helpers;
using sollaRia.Models;
using sollaRia.Services;

using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Essentials;
using Acr.UserDialogs;


using static sollaRia.Manager.SessionManager;

using System.Threading.Tasks;
using System.Collections.Generic;
using Plugin.Connectivity;
namespace sollaRia.Pages
{
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// Result of the latest checkcode call. It is reset to false at the start of each call, so
        /// it never carries a match over from an earlier code.
        /// </summary>
        bool match;
        /// <summary>
        /// Guards the forgot-password tap: it is false while the dialog is being pushed, so a
        /// second tap during that await opens no second dialog.
        /// </summary>
        bool forget = true;
        /// <summary>
        /// School codes from the cache or the server. It starts empty, so until LoadSchools fills
        /// it, checkcode finds no match for any code.
        /// </summary>
        List<SchoolCode> schoolCodes = new List<SchoolCode>();
        /// <summary>
        /// Kept so that a successful reset can remove this same popup instance from the popup
        /// stack.
        /// </summary>
        Dialog.ForgetPassword forgetPasswordDialog;
        /// <summary>
        /// Runs on each appearance: the tablet notice, a fresh school-list load and, when the
        /// remember flag is exactly "yes", prefilling of the student ID and the saved school code.
        /// </summary>
        protected override void OnAppearing()
        {

            base.OnAppearing();
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                DisplayAlert(ServiceConstants.ApplicationName, "For best view please use Tablet", "OK");
            }
            // LoadSchools is async void and is not awaited. Its cached-list part runs before the
            // lines below, which may then overwrite SchoolCodeField; the server refresh finishes
            // later and may set that field again.
            LoadSchools();
            if ((getIsRemember() != null && !string.IsNullOrEmpty(getIsRemember())) && getIsRemember().Equals("yes"))
            {
                if ((getEmail() != null && !string.IsNullOrEmpty(getEmail())))
                {
                    StudentIDField.Text = getEmail();
                }
                // checkcode saves this key after a match, so this restores the last school code
                // that was accepted.
                if ((PersistentStorage.Load("SchoolCode") != null && !string.IsNullOrEmpty(PersistentStorage.Load("SchoolCode"))))
                {
                    SchoolCodeField.Text = PersistentStorage.Load("SchoolCode");
                }
            }
        }
        /// <summary>
        /// InitializeComponent must run first because the named controls used here and in every
        /// handler come from the XAML it loads.
        /// </summary>
        public LoginPage()
        {
            InitializeComponent();

            // An empty unit ID becomes "0", which LoadSchools treats as no chosen unit, so it
            // shows the school-code entry. The early return also skips setting the logo and app
            // name below.
            if (string.IsNullOrEmpty(App.SelectedUnitID))
            {
                App.SelectedUnitID = "0";
                return;
            }

            // In single-school mode the logo comes from an embedded resource named after the unit;
            // for example, unit 12 loads Assets.12.png.
            if (App.singleSchool)
            {

                Logo.Source = Helpers.Helpers.GetImageFromResource("Assets." + App.SelectedUnitID + ".png");
                AppName.Text = AppInfo.Name;
            

            }
        }

        
        /// <summary>
        /// Replaces the whole main page rather than pushing onto a navigation stack, so the login
        /// page is not kept beneath the support page.
        /// </summary>
        private void Handle_Tapped_1(object sender, EventArgs e)
        {
            App.Current.MainPage = new SupportPage("c");
        }


        /// <summary>
        /// Opens the platform mail composer with an HTML body that carries the version from the
        /// AppVersion label and the device details from Xamarin.Essentials. Both an unsupported
        /// email feature and any other failure end in the same alert.
        /// </summary>
        public async Task SendEmail()
        {
            try
            {
                List<string> emaiList = new List<string>();
                emaiList.Add("info@school-support.example");
                emaiList.Add("feedback@school-support.example");
                var message = new EmailMessage
                {
                    Subject = "Need Help for renlelio Student App",
                    Body = "Type your message/issue here ...!" +
                    "<br>" +
                    "<br><b>App Information</b>" +
                    "<br>App Version: " + AppVersion.Text +
                    "<br>Build Version: " + AppInfo.BuildString +
                    "<br>" +
                    "<br><b>Device Information</b>" +
                    "<br>Manufacturer: " + Xamarin.Essentials.DeviceInfo.Manufacturer +
                    "<br>Model: " + Xamarin.Essentials.DeviceInfo.Model +
                    "<br>Platform: " + Xamarin.Essentials.DeviceInfo.Platform +
                    "<br>OS Version: " + Xamarin.Essentials.DeviceInfo.VersionString +
                    "<br>Idiom: " + Xamarin.Essentials.DeviceInfo.Idiom +

                    "<br>" +
                    "<br><i>Please note that the device information is being collected just to understand the issue.</i>",
                    To = emaiList,
                    BodyFormat = EmailBodyFormat.Html,
                };
                
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
                await DisplayAlert("Alert", "Email is not configured on this device.", "OK");
            }
            catch (Exception ex)
            {
                // Some other exception occurred
                await DisplayAlert("Alert", "Email is not configured on this device.", "OK");
            }
        }
        /// <summary>
        /// Returning true consumes the hardware back button, so it cannot take the user off the
        /// login screen.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        /// <summary>
        /// Login runs only after the connectivity check passes and checkcode, the student ID check
        /// and the password check all succeed, in that order. Because &amp;&amp; short-circuits, a
        /// bad school code shows its alert and the two other fields are not checked.
        /// </summary>
        async void LoginBtn_Clicked(object sender, EventArgs e)
        {
    
            // Two-stage check: if the device reports no connection, NetworkHost is probed on port
            // 443 with a 5000 ms timeout. If that probe succeeds, the flag is read again and,
            // while still false, RemoteHost is probed. When IsConnected is true at the start, both
            // probes are skipped. LoadSchools and ForgetPassword repeat the same sequence.
            var connected = CrossConnectivity.Current.IsConnected;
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
                    if (checkcode() && Helpers.Helpers.VerifyEmptyField(StudentIDField) && Helpers.Helpers.VerifyEmptyField(PasswordField))
                    {
                        try
                        {
                            // The loading mask is hidden on each exit path below, including the
                            // non-success status, the null result and the exception branch.
                            UserDialogs.Instance.ShowLoading("Please Wait ... ", MaskType.Black);

                            var res = await Services.Services.LoginService(App.SelectedUnitID,StudentIDField.Text, PasswordField.Text);


                            if (res != null)
                            {
                                if (res.Status.Equals("success"))
                                {
                                    UserDialogs.Instance.HideLoading();

                                    // Blank profile fields get placeholders before the student is
                                    // stored: "N/A" for text and avatar.jpg for the two images. As
                                    // a result, App.studentInfo holds no empty value for these
                                    // fields.
                                    if (string.IsNullOrEmpty(res.student.gender))
                                    {
                                        res.student.gender = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.name))
                                    {
                                        res.student.name = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.classs))
                                    {
                                        res.student.classs = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.email))
                                    {
                                        res.student.email = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.password))
                                    {
                                        res.student.password = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.photo))
                                    {
                                        res.student.photo = "avatar.jpg";
                                    }
                                    if (string.IsNullOrEmpty(res.student.school_id))
                                    {
                                        res.student.school_id = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.school_name))
                                    {
                                        res.student.school_name = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.section))
                                    {
                                        res.student.section = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.unit_id))
                                    {
                                        res.student.unit_id = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.student_id))
                                    {
                                        res.student.student_id = "N/A";
                                    }
                                    if (string.IsNullOrEmpty(res.student.school_icon))
                                    {
                                        res.student.school_icon = "avatar.jpg";
                                    }
                                    
                                    App.studentInfo = res.student;
                                    App.configInfo = res.config_info;
                                    // Because the defaults ran first, an empty unit_id from the
                                    // server makes App.SelectedUnitID "N/A" here rather than
                                    // empty.
                                    App.SelectedUnitID = res.student.unit_id;
                                    // The typed ID and password overwrite what the server sent,
                                    // including any "N/A" placeholder set just above.
                                    App.studentInfo.email = StudentIDField.Text;
                                    App.studentInfo.password = PasswordField.Text;

                                  
                                    
                                    Helpers.Helpers.CalculateDateTimeDifference(res.ServerTime);
                                    setPassword(PasswordField.Text);
                                    setEmail(StudentIDField.Text);

                                    // Two separate toggles: RememberMeOption sets the logged-in
                                    // flag, and RememberMeOption1 sets the remember flag that
                                    // OnAppearing checks before prefilling the fields.
                                    setIsLogedIn(RememberMeOption.IsToggled ? "yes" : "no");
                                    setIsRemember(RememberMeOption1.IsToggled ? "yes" : "no");
                                    setSessionDate(System.DateTime.Now.ToShortDateString());



                                    // TokenRegistered is reset to "No" on each successful login.
                                    PersistentStorage.Save("TokenRegistered", "No");

                                    // The main page becomes a master-detail page with the
                                    // dashboard wrapped in its own navigation page, which takes
                                    // the login page off screen.
                                    var master = new MainMenuMasterPage();
                                    var detail = new NavigationPage(new Dasboard());
                                    var mainPage = new MainMenuPage() { Master = master, Detail = detail };
                                    
                                    App.Current.MainPage = mainPage;
                                }
                                else
                                {
                                    UserDialogs.Instance.HideLoading();

                                    // The server's Status and Message become the alert title and
                                    // text, shown on the main thread.
                                    Device.BeginInvokeOnMainThread(async () =>
                                    {
                                        await DisplayAlert(res.Status, res.Message, "OK!");

                                    });
                                }


                            }
                            else
                            {
                                UserDialogs.Instance.HideLoading();
                                await DisplayAlert("Unknown Error", "Unable to login due to Null Exception. Please try again later.", "OK!");
                            }


                        }
                        catch (Exception ex)
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Unknown Error", "Unable to login due to unknown error: " + ex.Message + " Please try again later.", "OK!");
                        }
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
        /// Fills schoolCodes in two passes. The first reads the JSON cached under "sc" and needs no
        /// network. The second calls LoadSchoolCode on the server and replaces the list when its
        /// Status is "success". Both passes apply the same single-school rule to the code field.
        /// </summary>
        async void LoadSchools()
        {
            if ((PersistentStorage.Load("sc") != null && !string.IsNullOrEmpty(PersistentStorage.Load("sc"))))
            {
                var schoolCode = JsonConvert.DeserializeObject<SchoolCodeModel>(PersistentStorage.Load("sc"));
                if (schoolCode != null && schoolCode.Status.Equals("success"))
                {
                    schoolCodes = schoolCode.schoolCodes;
                    // Only a real unit (not empty and not "0") in single-school mode fills the
                    // code from the list. For example, unit 7 with an entry whose unit_id is 7
                    // fills that entry's code and hides SchoolCodeHolder; an unmatched unit or
                    // multi-school mode shows it.
                    if (!string.IsNullOrEmpty(App.SelectedUnitID) && !App.SelectedUnitID.Equals("0") && App.singleSchool)
                    {
                        var item = schoolCodes.Where(x => x.unit_id.Equals(App.SelectedUnitID)).FirstOrDefault();

                        // A unit missing from the list leaves the code field to the user.
                        if (item != null)
                            SchoolCodeField.Text = item.code;
                        SchoolCodeHolder.IsVisible = item == null;

                    }
                    else
                    {
                        SchoolCodeHolder.IsVisible = true;
                    }
                }
            }
            var connected = CrossConnectivity.Current.IsConnected;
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
                    try
                    {


                        var res = await Services.Services.LoadSchoolCode();


                        // A null result or a non-success Status leaves the cached list in place
                        // and shows no alert.
                        if (res != null && res.Status.Equals("success"))
                        {
                            schoolCodes = res.schoolCodes;
                            if (!string.IsNullOrEmpty(App.SelectedUnitID) && !App.SelectedUnitID.Equals("0") && App.singleSchool)
                            {
                                var item = schoolCodes.Where(x => x.unit_id.Equals(App.SelectedUnitID)).FirstOrDefault();

                                if (item != null)
                                    SchoolCodeField.Text = item.code;
                                SchoolCodeHolder.IsVisible = item == null;

                            }
                            else
                            {
                                SchoolCodeHolder.IsVisible = true;
                            }


                        }

                    }
                    catch (Exception ex)
                    {

                        await DisplayAlert("Alert!", "Unable to load School Codes due to Exception " + ex.Message + ". Please Contact Administration.", "OK!");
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
        /// Asks the server to reset the password for the given student ID. It runs only after
        /// checkcode has matched, so the school URL and system are already set. Status is compared
        /// in lower case here, unlike the exact "success" check in login.
        /// </summary>
        async void ForgetPassword(string id)
        {
            var connected = CrossConnectivity.Current.IsConnected;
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
                    // The loading mask is shown only after the connectivity check passes.
                    UserDialogs.Instance.ShowLoading("Please Wait ... ", MaskType.Black);

                    try
                    {
                        var res = await Services.Services.ForgotPasswordService(id);

                        UserDialogs.Instance.HideLoading();
                        if (res != null)
                        {
                            if (res.Status.ToLower().Equals("success"))
                            {
                                try
                                {
                                    // On success, the popup is removed only if it is still on the
                                    // popup stack. A failure while removing it is ignored, so the
                                    // result message is still shown.
                                    if (PopupNavigation.Instance.PopupStack.Contains(forgetPasswordDialog))
                                        await PopupNavigation.Instance.RemovePageAsync(forgetPasswordDialog, true);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                            // The server's status and message are shown whether or not the reset
                            // succeeded.
                            await DisplayAlert(res.Status, res.Message, "OK!");


                        }
                        else
                        {
                            await DisplayAlert("Alert!", "Unable to reset password due to Null Exception. Please Contact Administration.", "OK!");
                        }
                    }
                    catch (Exception ex)
                    {

                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Alert!", "Unable to reset password due to Exception " + ex.Message + ". Please Contact Administration.", "OK!");
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();

                    await DisplayAlert("Alert!", ServiceConstants.ServerErrorMessage, "OK!");
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();

                await DisplayAlert("Alert!", ServiceConstants.DataErrorMessage, "OK!");

            }
        }

        /// <summary>
        /// Looks for the typed code in schoolCodes without regard to case, so "abc12" matches
        /// "ABC12", and the first match wins. On a match it saves the school's URL, system and code
        /// to storage and to App, then moves focus to the student ID; otherwise it shows an alert.
        /// An empty field returns false without searching.
        /// </summary>
        bool checkcode()
        {
            match = false;
            if (Helpers.Helpers.VerifyEmptyField(SchoolCodeField))
            {
                var code = SchoolCodeField.Text;

                foreach (var item in schoolCodes)
                {
                    if (code.ToLower().Equals(item.code.ToLower()))
                    {
                        PersistentStorage.Save("Selected_URL", item.url);
                        PersistentStorage.Save("Selected_System", item.system);
                        PersistentStorage.Save("SchoolCode", item.code);
                        App.systemURL = item.url;
                        App.systemType = item.system;
                        match = true;
                        break;
                    }
                }
                if (!match)
                {

                    // DisplayAlert is not awaited, so the method returns false while the alert is
                    // still open.
                    DisplayAlert("Alert!", "Invalid School Code. Please Enter correct code in Unit ID", "OK!");
                }
                else
                {


                    StudentIDField.Focus();
                }
            }
            return match;
        }
        /// <summary>
        /// Moves focus to the password field only when the student ID is not empty.
        /// </summary>
        void StudentIDField_Completed(object sender, EventArgs e)
        {
            if (Helpers.Helpers.VerifyEmptyField(StudentIDField))
            {
                PasswordField.Focus();
            }

        }

        /// <summary>
        /// Completing the password starts a login as if the button were tapped. The call is
        /// fire-and-forget because LoginBtn_Clicked is async void.
        /// </summary>
        void PasswordField_Completed(object sender, EventArgs e)
        {
            if (Helpers.Helpers.VerifyEmptyField(PasswordField))
            {
                LoginBtn_Clicked(sender, e);
            }
        }

        void Handle_Tapped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Creates a new dialog on each tap and hands it the current school list. The handler is
        /// removed before it is added, so it is attached once. Exceptions from the push are
        /// swallowed.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                if (forget)
                {
                    forget = false;
                    forgetPasswordDialog = new Dialog.ForgetPassword(schoolCodes);
                    forgetPasswordDialog.myClickEvent -= forgetPasswordDialog_myClickEvent;
                    forgetPasswordDialog.myClickEvent += forgetPasswordDialog_myClickEvent;
                    await PopupNavigation.Instance.PushAsync(forgetPasswordDialog, true);
                    forget = true;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// The dialog passes a string array as sender, with the student ID at index 0 and the
        /// school code at index 1. Both are copied into the login fields so that checkcode
        /// validates the code and stores the school URL before the reset request is sent.
        /// </summary>
        private void forgetPasswordDialog_myClickEvent(object sender, EventArgs e)
        {
            string[] result = sender as string[];

            StudentIDField.Text = result[0];
            SchoolCodeField.Text = result[1];
            if (checkcode())
            {
                ForgetPassword(result[0]);
            }
        }

        /// <summary>
        /// Checks the code as soon as entry finishes, so a match sets the school URL and moves
        /// focus to the student ID before any login.
        /// </summary>
        void SchoolCodeField_Completed(object sender, EventArgs e)
        {
            checkcode();
        }
    }
}
