/*
 * Sets up the application object at launch by initializing the list and button libraries,
 * recording the app version, subscribing to connectivity events and choosing the first page. When
 * the stored login flag is "yes", it restores the server address, the system type and the student
 * and config data from persisted session text, then opens the menu page with a dashboard detail.
 * Any other flag value, or any exception during that restore, opens the login page. Static fields
 * hold this session state for the rest of the program, and each connectivity event re-checks the
 * network and shows a green or red five-second toast.
 */
using System;
using Xamarin.Forms;
using sollaRia.Pages;
using Rg.Plugins.Popup.Extensions;
using Syncfusion.XForms.Buttons;
using DLToolkit.Forms.Controls;
using Acr.UserDialogs;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using System.Net.NetworkInformation;
using sollaRia.Manager;

namespace sollaRia
{
    public partial class App : Application
	{
        /// <summary>
        /// These counters are static, so every page shares them for the life of the process, and
        /// each one starts at "0".
        /// </summary>
        public static string homeworkCount = "0";
        public static string quizCount = "0";
        public static string agendaCount = "0";
        public static string circularCount = "0";
		public static sollaRia.Models.StudentModel studentInfo { get; set; }
        public static sollaRia.Models.ConfigInfo configInfo { get; set; }
        public static string SelectedUnitID { get; set; }
        public static string fileurl = "";
        /// <summary>
        /// These defaults stay in use until a logged-in launch finds non-empty saved
        /// "Selected_System" and "Selected_URL" values, which replace them.
        /// </summary>
        public static string systemType = "renlelio";
        public static string systemURL = "https://cloud.schoolportal.example/renlelio/";
        public static string AppVersion { get; set; }
        public static double GlobalDuration = 0;
        /// <summary>
        /// This becomes true only when the constructor receives a non-empty unit id.
        /// </summary>
        public static bool singleSchool = false;
        /// <summary>
        /// toastConfig is replaced on each connectivity check, and toast keeps the last stored
        /// toast handle so the next check can dispose it.
        /// </summary>
        ToastConfig toastConfig;
        IDisposable toast;

        /// <summary>
        /// A given unit_id preselects the unit and turns on single-school mode, but a logged-in
        /// session restore later overwrites SelectedUnitID with the stored student's unit.
        /// </summary>
        public App(string unit_id = null)
		{
            // Starting with an empty message means toastConfig is not null when the offline branch
            // first passes it to a toast.
            toastConfig = new ToastConfig("");

            InitializeComponent();

            if (!string.IsNullOrEmpty(unit_id))
            {
                SelectedUnitID = unit_id;
                App.singleSchool = true;
            }
            FlowListView.Init();
            Syncfusion.Licensing.SyncfusionLicenseProvider
                .RegisterLicense(sollaRia.Common.ServiceConstants.SyncfusionLicenseKey);

            AppVersion = Plugin.DeviceInfo.CrossDeviceInfo.Current.AppVersion;

            // Both events route to the same check, so a change of connection type and a change of
            // connected state are handled alike.
            CrossConnectivity.Current.ConnectivityTypeChanged += Current_ConnectivityTypeChanged;
            CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;

            try
            {
                // If the flag call throws or returns null, Equals fails and the catch below shows
                // the login page instead.
                if (Manager.SessionManager.getIsLogedIn().Equals("yes"))
                {
                    // A saved value overrides the default only when it is non-empty, so an empty
                    // stored value leaves the default in place.
                    if (!string.IsNullOrEmpty(PersistentStorage.Load("Selected_URL")))
                    {
                        systemURL = PersistentStorage.Load("Selected_URL");
                    }

                    if (!string.IsNullOrEmpty(PersistentStorage.Load("Selected_System")))
                    {
                        systemType = PersistentStorage.Load("Selected_System");
                    }

                    string stredtxt = Manager.SessionManager.getSessionDetail();

                    // With no stored session text the menu still opens, and studentInfo and
                    // configInfo keep their earlier values, which are null on a first launch.
                    if (!string.IsNullOrEmpty(stredtxt))
                    {
                        sollaRia.Models.LoginModel user_info = Newtonsoft.Json.JsonConvert.DeserializeObject<sollaRia.Models.LoginModel>(stredtxt);

                        studentInfo = user_info.student;
                        configInfo = user_info.config_info;
                        SelectedUnitID = user_info.student.unit_id;

                        // Email and password come from their own session entries rather than from
                        // the deserialized JSON.
                        studentInfo.email = Manager.SessionManager.getEmail();
                        studentInfo.password = Manager.SessionManager.getPassword();
                    }

                    MainMenuMasterPage master = new MainMenuMasterPage();
                    // The dashboard is wrapped in a NavigationPage so that pages can be pushed
                    // onto the detail side.
                    var detail = new NavigationPage(new Dasboard());

                    this.MainPage = new MainMenuPage
                    {
                        Master = master,
                        Detail = detail
                    };
                }
                else
                {
                    this.MainPage = new sollaRia.Pages.LoginPage();
                }
            }
            catch (Exception)
            {
                this.MainPage = new sollaRia.Pages.LoginPage();
            }				
		}

        /// <summary>
        /// Wipes all persisted storage but keeps the device token: a stored token "abc" is read,
        /// storage is cleared and "abc" is saved again, while with no token an empty string is
        /// saved under "token".
        /// </summary>
        public static void ClearMemory()
        {
            string tokenVal = string.Empty;
            //Get Device Token to maintain on Logout
            if (PersistentStorage.Load("token") != null && !string.IsNullOrEmpty(PersistentStorage.Load("token")))
            {
                tokenVal = PersistentStorage.Load("token");
            }

            PersistentStorage.Clear();

            //Save device token back
            PersistentStorage.Save("token", tokenVal);
        }


        void Current_ConnectivityTypeChanged(object sender, ConnectivityTypeChangedEventArgs e)
        {
            ManageNetworkAvailability();
        }

        void Current_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            ManageNetworkAvailability();
        }

        /// <summary>
        /// Because the method is async void, the event handlers start it without awaiting it, and
        /// its exceptions are not returned to them.
        /// </summary>
        private async void ManageNetworkAvailability()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                // Being connected to a network is not enough; the remote host must answer on port
                // ServiceConstants.RemotePort within 5000 ms before the app reports itself online.
                if (await CrossConnectivity.Current.IsRemoteReachable(sollaRia.Common.ServiceConstants.RemoteHost, sollaRia.Common.ServiceConstants.RemotePort, 5000))
                {
                    // Disposing the toast shown last hides it if it is still on screen, so old and
                    // new messages do not stack.
                    toast?.Dispose();
                    toastConfig = new ToastConfig("\tInternet Connected.");
                    toastConfig.SetBackgroundColor(System.Drawing.Color.Green);
                    toastConfig.SetPosition(ToastPosition.Bottom);
                    toastConfig.SetDuration(5000);
                    toast = UserDialogs.Instance.Toast(toastConfig);
                }
                else
                {
                    // Clears the main page's busy state so that a loading indicator does not stay
                    // on while the app is offline.
                    MainPage.IsBusy = false;
                    toast?.Dispose();
                    toastConfig = new ToastConfig("\tNo Internet, App is working in offline mode.");
                    toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                    toastConfig.SetPosition(ToastPosition.Bottom);
                    toastConfig.SetDuration(5000);
                    toast = UserDialogs.Instance.Toast(toastConfig);
                }

            }
            else
            {
                // With no connection at all, no reachability probe is made and the offline toast
                // is shown directly.
                MainPage.IsBusy = false;
                UserDialogs.Instance.Toast(toastConfig).Dispose();
                toastConfig = new ToastConfig("\tNo Internet, App is working in offline mode.");
                toastConfig.SetBackgroundColor(System.Drawing.Color.Red);
                toastConfig.SetPosition(ToastPosition.Bottom);
                toastConfig.SetDuration(5000);
                UserDialogs.Instance.Toast(toastConfig);
            }
        }

        /// <summary>
        /// These lifecycle overrides are empty, so nothing is saved or restored on start, sleep or
        /// resume.
        /// </summary>
        protected override void OnStart ()
        {
		}

		protected override void OnSleep ()
		{
        }

		protected override void OnResume ()
		{
		}
	}
}
