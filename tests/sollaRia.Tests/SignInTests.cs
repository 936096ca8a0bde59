/*
 * Tests drive a Phone through sign-in, forgotten and changed passwords, support feedback, the
 * profile and sign-out, and assert on the screen text after each step. As the indices here read,
 * s[0] is the screen at start and s[i] the screen after the i-th step, so every alert's "answer"
 * step takes an index of its own. A later Run on the same Phone starts the app again with whatever
 * the earlier run stored, which is how remembered fields, kept sign-ins and the kept school list
 * are checked.
 */
using Xunit;

namespace sollaRia.Tests
{
    // Sign-in, password, support and profile jobs, on the device against the replacement portal.
    public class SignInTests
    {
        const string Login = "== Page: Login (LoginPage) ==", Home = "== Page: Home (Dasboard) ==";

        [Fact]
        public void School_list_is_kept_and_codes_match_without_case()
        {
            using var phone = new Phone();
            // "nope" matches no school, so the alert shows on the screen after "done", at index 2.
            var s = phone.Run("type SchoolCodeField nope", "done SchoolCodeField");
            Assert.Contains("Invalid School Code. Please Enter correct code in Unit ID", s[2]);
            phone.StopPortal(); // the next start can only use the list kept from this one
            // "River" differs in case from the codes typed elsewhere, and with the portal stopped
            // only the list kept by the first run can accept it: no alert means it matched.
            s = phone.Run("type SchoolCodeField River", "done SchoolCodeField");
            Assert.DoesNotContain("== Alert", s[2]);
        }

        [Fact]
        public void Log_in_remember_me_and_keep_me_logged_in()
        {
            using var phone = new Phone();
            // The first "tap Login" comes with every field empty, the wrong password needs an
            // "answer OK!" before it is retyped, and Remember Me is switched on just before the
            // sign-in that succeeds at index 9.
            var s = phone.Run("tap Login", "type SchoolCodeField river", "type StudentIDField S1001", "type PasswordField wrong", "tap Login",
                "answer OK!", "type PasswordField river123", "tap RememberMeOption", "tap Login");
            Assert.Contains(Login, s[1]);
            Assert.DoesNotContain("== Alert", s[1]); // an empty field is only shaken
            Assert.Contains("== Alert: error ==\nIncorrect password. Please try again.", s[5]);
            Assert.Contains(Home, s[9]);
            Assert.Contains("Maya Fernando - RA-2019-001", s[9]);

            s = phone.Run("type PasswordField river123", "tap Login"); // "Remember Me" on, "Keep me logged in" off
            Assert.Contains(Login, s[0]);
            // The code was typed as "river" but comes back as "RIVER".
            Assert.Contains("[Entry SchoolCodeField] RIVER", s[0]);
            Assert.Contains("[Entry StudentIDField] S1001", s[0]);
            Assert.Contains(Home, s[2]);

            // This start opens straight on the home page for the same student, with no sign-in
            // step.
            s = phone.Run("menu");
            Assert.Contains(Home, s[0]);
            Assert.Contains("Maya Fernando - RA-2019-001", s[0]);
            // Index 10 is the menu entry Profile_and_change_password picks to reach the profile.
            Assert.Contains("#10 Profile", s[1]);
        }

        [Fact]
        public void Forget_password_asks_the_portal()
        {
            using var phone = new Phone();
            // Submitting empty, then with an unknown ID, then with the code cleared by a "type"
            // step with no text, then with the code again: only the last one reaches success.
            var s = phone.Run("tap Forget Password", "tap submit", "answer OK!", "type SchoolCodeField river", "type StudentIDField S9999", "tap submit",
                "answer OK!", "type SchoolCodeField", "type StudentIDField S1002", "tap submit", "type SchoolCodeField river", "tap submit");
            Assert.Contains("== Popup: ForgetPassword ==", s[1]);
            Assert.Contains("Please Enter Student Id", s[2]);
            Assert.Contains("== Alert: error ==\nStudent ID not found.", s[6]);
            Assert.Contains("== Popup: ForgetPassword ==", s[6]);
            // the code checked before was cleared: nothing goes to the login page or the portal
            Assert.Contains("== Popup: ForgetPassword ==", s[10]);
            Assert.DoesNotContain("== Alert", s[10]);
            // Splitting at "== Popup" keeps only the login page text above the popup, so S1002
            // must not have reached the login page while the request fails.
            Assert.DoesNotContain("S1002", s[10].Split("== Popup")[0]);
            Assert.Contains("== Alert: success ==\nPassword reset instructions have been sent to r*****@mail.example.", s[12]);
            Assert.DoesNotContain("== Popup", s[12]);
            // Once the reset succeeds, the popup's student ID is carried to the login page.
            Assert.Contains("[Entry StudentIDField] S1002", s[12]);
        }

        [Fact]
        public void Support_from_login_sends_feedback_and_faqs_from_the_menu()
        {
            using var phone = new Phone();
            // The support form is submitted after each field is filled, one at a time, so every
            // alert in turn shows which check still fails: email, valid email, type, title, then
            // details.
            var s = phone.Run("tap ContactBtn", "back", "tap ContactBtn", "pick RecordSwitch 1",
                "tap SubmitBtn", "answer OK!", "type EmailField maya", "tap SubmitBtn", "answer OK!",
                "type EmailField maya@mail.example", "tap SubmitBtn", "answer OK!", "pick TypePicker Complaint", "tap SubmitBtn", "answer OK!",
                "type TitleField Login", "tap SubmitBtn", "answer OK!", "type MessageField I cannot log in.", "tap SubmitBtn", "answer OK!",
                "tap BackBtn", "type SchoolCodeField RIVER", "type StudentIDField S1001", "type PasswordField river123", "tap Login",
                "menu", "pick menuList 11", "back");
            Assert.Contains("== Page: FAQs (SupportPage) ==", s[1]);
            Assert.Contains("[Button BackBtn] Back", s[1]);
            Assert.Contains("Q: How do I find my school code?", s[1]);
            Assert.Contains(Login, s[2]);                          // the back key returns to the login page
            Assert.DoesNotContain("(the app has closed)", s[2]);
            Assert.Contains("Please Enter Email Address", s[5]);
            Assert.Contains("Please Enter Valid Email Address", s[8]);
            Assert.Contains("Please Select Type", s[11]);
            Assert.Contains("Please Enter Title", s[14]);
            Assert.Contains("Please Enter Details", s[17]);
            Assert.Contains("Thank you! Your feedback has been received (reference #1).", s[20]);
            Assert.DoesNotContain("[Loading]", s[20]);              // the spinner is gone before the message
            // After the thank-you is dismissed, the switch is back on FAQs.
            Assert.Contains("[SfSegmentedControl RecordSwitch] [FAQs] | Support", s[21]);
            Assert.Contains(Login, s[22]);
            // Opened from menu entry 11 after signing in, the same page has no Back button.
            Assert.Contains("== Page: FAQs (SupportPage) ==", s[28]);
            Assert.Contains("Q: How do I find my school code?", s[28]);
            Assert.DoesNotContain("BackBtn", s[28]);
            Assert.Contains("== Page: FAQs (SupportPage) ==", s[29]); // from the menu it neither signs out nor closes the app
            Assert.DoesNotContain("(the app has closed)", s[29]);
        }

        [Fact]
        public void Profile_and_change_password()
        {
            using var phone = new Phone();
            // Each empty or wrong field gives an alert that takes an "answer OK!" step, so checks
            // land every third screen from index 9 to 21.
            var s = phone.Run("type SchoolCodeField RIVER", "type StudentIDField S1001", "type PasswordField river123", "tap RememberMeOption", "tap Login",
                "menu", "pick menuList 10", "tap Change Password",
                "tap submit", "answer OK!", "type OldPasswordField wrong", "tap submit", "answer OK!",
                "type OldPasswordField river123", "tap submit", "answer OK!", "type NewPasswordField newpass1", "tap submit", "answer OK!",
                "type ConfirmPasswordField other", "tap submit", "answer OK!", "type ConfirmPasswordField newpass1", "tap submit");
            Assert.Contains("#0 Student ID: | RA-2019-001", s[7]);
            Assert.Contains("#1 School: | Riverside Academy", s[7]);
            Assert.Contains("#4 Date of Birth: | 18 Apr, 2013", s[7]);
            Assert.Contains("Please Enter Old Password", s[9]);
            // Only the old password is filled here, so it is checked against the portal before the
            // new password is even asked for.
            Assert.Contains("Invalid Old Password", s[12]);
            Assert.Contains("Please Enter New Password", s[15]);
            Assert.Contains("Please Enter Confirm Password", s[18]);
            Assert.Contains("Password not matching", s[21]);
            Assert.Contains("== Alert: success ==\nPassword changed successfully.", s[24]);
            Assert.DoesNotContain("== Popup", s[24]);

            // Remember Me keeps the code and ID, so only the password is typed; the old one now
            // fails and the new one signs in, showing that the change reached the portal.
            s = phone.Run("type PasswordField river123", "tap Login", "answer OK!", "type PasswordField newpass1", "tap Login");
            Assert.Contains("Incorrect password. Please try again.", s[2]);
            Assert.Contains(Home, s[5]);
        }

        [Fact]
        public void Sign_out_keeps_remembered_fields()
        {
            using var phone = new Phone();
            var s = phone.Run("type SchoolCodeField river", "type StudentIDField S1001", "type PasswordField river123", "tap Login",
                "menu", "pick menuList 12", "answer No", "menu", "pick menuList 12", "answer Sign Out");
            // Index 6 is the confirmation from menu entry 12; answering No at index 7 stays on the
            // home page.
            Assert.Contains("Are you sure want to sign out?", s[6]);
            Assert.Contains(Home, s[7]);
            Assert.Contains(Login, s[10]);
            // Remember Me was never tapped in this test, yet sign-out leaves the code (shown in
            // upper case) and the ID filled in, and clears only the password.
            Assert.Contains("[Entry SchoolCodeField] RIVER", s[10]);
            Assert.Contains("[Entry StudentIDField] S1001", s[10]);
            Assert.Contains("[Entry PasswordField] (Password)", s[10]);

            // A Run with no steps returns just the start screen, s[0].
            s = phone.Run();
            Assert.Contains(Login, s[0]);
            Assert.Contains("[Entry StudentIDField] S1001", s[0]);
        }
    }
}
