/*
 * Acts as the app's master-detail shell: a menu list sits in the master pane, and choosing an
 * entry swaps the detail pane. OnAppearing sets platform-specific behaviour and attaches the
 * selection handler. OnItemSelected maps the item's Id to a page, checks a per-feature config
 * flag, wraps the page in a themed NavigationPage and installs it as Detail, then closes the menu.
 * Logout confirms with the user, clears app memory but carries the remembered email, remember flag
 * and school code across the clear, and then returns to the login page. SendEmail opens a support
 * email prefilled with student, app and device details.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using sollaRia.Common;
using sollaRia.Manager;
using sollaRia.Pages;
using sollaRia.Renderer;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace sollaRia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuPage : MasterDetailPage
    {
        public MainMenuPage()
        {
            InitializeComponent();            
        }

        protected override void OnAppearing()
        {
            // On Android the themed status bar is applied before the base appearing logic runs.
            if (Device.RuntimePlatform == "Android")
            {
                DependencyService.Get<IUserInterface>().SetStatusBar(Palette.MainTheme, false);
            }

            base.OnAppearing();

            // On iOS the swipe gesture is turned off, so the menu opens only when IsPresented is
            // set.
            if (Device.RuntimePlatform.Equals("iOS"))
            {
                IsGestureEnabled = false;
            }

            // Removing the handler before adding it keeps repeated OnAppearing calls from
            // attaching it twice, which would build and install a page twice per tap; removing a
            // handler that is not attached does nothing.
            MainMenuMasterPage.ListView.ItemSelected -= OnItemSelected;
            MainMenuMasterPage.ListView.ItemSelected += OnItemSelected;            

            // On UWP the menu is shown as an overlay instead of a fixed side pane.
            if (Device.RuntimePlatform == "UWP")
            {
                this.MasterBehavior = MasterBehavior.Popover;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// On Android both branches make the same call, so the status bar is reset whether the menu
        /// opens or closes. On every platform the menu list and its count are reloaded on each
        /// toggle.
        /// </summary>
        void Handle_IsPresentedChanged(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "Android" && !IsPresented)
            {
                DependencyService.Get<IUserInterface>().SetStatusBar(Palette.MainTheme, false);
                
            }

            if (Device.RuntimePlatform == "Android" && IsPresented)
            {
                DependencyService.Get<IUserInterface>().SetStatusBar(Palette.MainTheme, false);
            }

            MainMenuMasterPage.LoadList();
            MainMenuMasterPage.LoadCount();
        }

        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainMenuPageItems;
            if (item != null)
            {
                Page page = null;
                // A gated feature opens only when its config flag is exactly "1". For example, if
                // exam is "0", Id 1 creates no page: the list is reloaded, page stays null and the
                // current Detail is kept.
                switch (item.Id)
                {
                    case 0:
                        page = new Dasboard();
                        page.Title = "Home";
                        break;
                    case 1:
                        if (App.configInfo.exam.Equals("1"))
                        {
                            page = new QuizPage();
                            page.Title = "Quiz";
                        }
                        else
                        {
                            MainMenuMasterPage.LoadList();
                        }
                        break;
                    case 2:
                        if (App.configInfo.agenda.Equals("1"))
                        {
                            page = new AgendaPage();
                            page.Title = "Agenda";
                        }
                        else
                        {
                            MainMenuMasterPage.LoadList();
                        }
                        break;
                    case 3:
                        if (App.configInfo.homework.Equals("1"))
                        {
                            page = new HomeWorkPage();
                            page.Title = "Homework";
                        }
                        else
                        {
                            MainMenuMasterPage.LoadList();
                        }
                        break;
                    case 4:
                        if (App.configInfo.circular.Equals("1"))
                        {
                            page = new CircularPage();
                            page.Title = item.Title;
                        }
                        else
                        {
                            MainMenuMasterPage.LoadList();
                        }
                        break;
                    case 5:
                        page = new AttendancePage();
                        page.Title = item.Title;
                        break;
                    case 6:
                        page = new TimeTable();
                        page.Title = item.Title;
                        break;
                    case 7:
                        if (App.configInfo.library.Equals("1"))
                        {
                            page = new BookCategoryPage();
                            page.Title = item.Title;
                        }
                        else
                        {
                            MainMenuMasterPage.LoadList();
                        }
                        break;
                    case 8:
                        page = new AlbumPage();
                        page.Title = "Gallery";
                        break;
                    case 9:
                        page = new PolicyPage();
                        page.Title = item.Title;
                        break;
                    case 10:
                        page = new ProfilePage();
                        page.Title = item.Title;
                        break;
                    case 11:
                        page = new SupportPage(App.studentInfo.student_id);
                        page.Title = "FAQs";
                        break;
                    // Logout is async void and is not awaited, so the code below closes the menu
                    // while the sign-out confirmation is still open.
                    case 12:
                        Logout();
                        break;
                    default:
                        // An unknown Id returns early, so the menu stays open and the selection is
                        // not cleared.
                        return;
                }

                // Each selection builds a new NavigationPage, which replaces the previous detail
                // and its back stack.
                if (page != null)
                {
                    var NP = new NavigationPage(page);
                    NP.BarTextColor = Color.White;
                    NP.BarBackgroundColor = sollaRia.Common.Palette.MainTheme;
                    Detail = NP;
                }

                DependencyService.Get<IUserInterface>().SetStatusBar(Palette.MainTheme, false);
                IsPresented = false;
                // Clearing the selection lets the user tap the same entry again and still raise
                // ItemSelected.
                MainMenuMasterPage.ListView.SelectedItem = null;
            }
        }

        /// <summary>
        /// Builds an HTML body with &lt;br&gt;, &lt;b&gt; and &lt;i&gt; tags that combines student
        /// fields from App.studentInfo with version and device values from Xamarin.Essentials.
        /// </summary>
        public async Task SendEmail()
        {
            var toRecipients = new List<string> { "info@school-support.example", "feedback@school-support.example" };

            try
            {
                var message = new EmailMessage
                {
                    Subject = "Need Help for renlelio Student App",
                    Body = $"Type your message/issue here ...!<br>" +
                            $"<br><b>Student Information</b>" +
                            $"<br>Name: {App.studentInfo.name}" +
                            $"<br>ID: {App.studentInfo.school_id}" +
                            $"<br>Grade: {App.studentInfo.classs + " " + App.studentInfo.section}" +
                            $"<br>School: {App.studentInfo.school_name}" +
                            $"<br>" +
                            $"<br><b>App Information</b>" +
                            $"<br>App Version: {App.AppVersion}" +
                            $"<br>Build Version: {AppInfo.BuildString}" +
                            $"<br>" +
                            $"<br><b>Device Information</b>" +
                            $"<br>Manufacturer: {DeviceInfo.Manufacturer}" +
                            $"<br>Model: {DeviceInfo.Model}" +
                            $"<br>Platform: {DeviceInfo.Platform}" +
                            $"<br>OS Version: {DeviceInfo.VersionString}" +
                            $"<br>Idiom: {DeviceInfo.Idiom}" +
                            $"<br>" +
                            $"<br><i>Please note that the device information is being collected just to understand the issue.</i>",
                    To = toRecipients,
                    BodyFormat = EmailBodyFormat.Html,
                };
                // ComposeAsync opens the platform mail composer. It throws
                // FeatureNotSupportedException when the device cannot send email.
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
                _ = fbsEx;
                // Both catch blocks show the same alert, so the user sees no difference between an
                // unsupported device and any other failure.
                await DisplayAlert("Alert", "Email is not configured on this device.", "OK");

            }
            catch (Exception ex)
            {
                // Some other exception occurred
                _ = ex;
                await DisplayAlert("Alert", "Email is not configured on this device.", "OK");
            }
        }

        private async void Logout()
        {
            // DisplayAlert with two buttons returns true only for "Sign Out".
            var action = await this.DisplayAlert(ServiceConstants.ApplicationName, "Are you sure want to sign out?", "Sign Out", "No");
            if (action)
            {
                // The email, remember flag and school code are read before App.ClearMemory and
                // written back after it, so they survive the clear whatever it resets. Reordering
                // these steps would lose them.
                string email = SessionManager.getEmail();
                string isRemember = SessionManager.getIsRemember();
                string varSchoolCode = PersistentStorage.Load("SchoolCode");
                App.ClearMemory();
                SessionManager.setEmail(email);
                SessionManager.setIsRemember(isRemember);
                PersistentStorage.Save("SchoolCode", varSchoolCode);

                // Replacing MainPage with the login page discards this menu and all its detail
                // navigation.
                Application.Current.MainPage = new LoginPage();
            }
        }
    }
}
