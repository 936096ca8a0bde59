/*
 * Tests a fresh start on the login page and the toasts shown when the device goes offline and
 * online.
 */
using Xunit;

namespace sollaRia.Tests
{
    public class StartTests
    {
        [Fact]
        public void First_start_opens_the_login_screen()
        {
            using var phone = new Phone();
            // Tapping Login with every field empty leaves the login page showing at index 1.
            var s = phone.Run("tap Login");
            Assert.Contains("== Page: Login", s[0]);
            Assert.Contains("[Entry SchoolCodeField] (Unit ID*)", s[0]);
            Assert.Contains("[Entry StudentIDField] (Student ID*)", s[0]);
            Assert.Contains("[Entry PasswordField] (Password)", s[0]);
            Assert.Contains("[Button LoginBtn] Login", s[0]);
            Assert.Contains("Forget Password", s[0]);
            Assert.Contains("== Page: Login", s[1]);
        }

        [Fact]
        public void Connectivity_changes_show_the_app_toasts()
        {
            using var phone = new Phone();
            var s = phone.Run("offline", "online");
            Assert.Contains("[Toast Red] No Internet, App is working in offline mode.", s[1]);
            Assert.Contains("[Toast Green] Internet Connected.", s[2]);
            // With the portal stopped, the screen after coming back online still carries the red
            // offline toast.
            phone.StopPortal();
            s = phone.Run("offline", "online");
            Assert.Contains("[Toast Red] No Internet, App is working in offline mode.", s[2]);
        }
    }
}
