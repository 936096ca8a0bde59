/*
 * Signs one student in, drives the dashboard and the menu, and checks the screen text the device
 * prints. Then puts the four sign-in commands first, so the dashboard after Login is screen 4 and
 * the first command a test passes gives screen 5. Day turns an offset from today into the date
 * text used both in calendar commands and in the expected marked ranges. One test changes
 * preferences.json in the device folder between two runs, because a second Run is a new start of
 * the app on the same device.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace sollaRia.Tests
{
    // Dashboard and menu jobs, on the device against the replacement portal.
    public class DashboardTests
    {
        /// <summary>
        /// Header the device prints when the dashboard opens. It is matched as a substring, so it
        /// must equal the printed text exactly, spelling included.
        /// </summary>
        const string Home = "== Page: Home (Dasboard) ==";
        /// <summary>
        /// Sign-in takes commands 1 to 4, so passed command k (counting from 1) gives screen 4 + k.
        /// For example, Then("tap QuizAlert") makes five commands, and s[5] is the quiz page.
        /// </summary>
        static string[] Then(params string[] commands) => Phone.SignIn("RIVER", "S1001", "river123", commands);
        /// <summary>
        /// InvariantCulture keeps the yyyy-MM-dd form the same whatever the test machine's culture
        /// is. For example, Day(-1) is yesterday's date and Day(9) is nine days ahead.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        [Fact]
        public async Task Dashboard_shows_the_student_and_the_portals_counts_and_the_quiz_banner_opens_the_quizzes()
        {
            using var phone = new Phone();
            var s = phone.Run(Then("tap QuizAlert"));
            Assert.Contains(Home, s[4]);
            Assert.Contains("[ResizeableFontLabel UserName] Maya Fernando - RA-2019-001", s[4]);
            Assert.Contains("[ResizeableFontLabel SchoolName] Riverside Academy", s[4]);
            Assert.Contains("[ResizeableFontLabel UserGrade] Grade: Grade 7 A", s[4]);
            // The clock is matched by pattern because its minutes depend on when the run happens.
            // Only the shape is fixed: two-digit hours and minutes, then AM or PM.
            Assert.Matches(@"\[ResizeableFontLabel DateAndTime\] \d\d:\d\d [AP]M", s[4]);
            Assert.Contains("[ResizeableFontLabel TotalStudents] 2\n", s[4]);   // agenda
            Assert.Contains("[ResizeableFontLabel PickupStudents] 2\n", s[4]);  // homework
            Assert.Contains("[ResizeableFontLabel DroppedStudents] 3\n", s[4]); // circulars
            // The test does not hard-code the attendance figure. It asks the portal directly for
            // the same dashboard answer and reads the figure from that reply.
            var reply = await (await new HttpClient().PostAsync(phone.PortalUrl + "api/index.php?student/dashboard",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["unit_id"] = "1", ["student_id"] = "S1001" }))).Content.ReadAsStringAsync();
            // This takes the digits after the attendance key with a regex. If the key is missing,
            // the group is empty and int.Parse throws, which fails the test.
            int attendance = int.Parse(Regex.Match(reply, "\"attendance\":(\\d+)").Groups[1].Value);
            // Checks that the value is a percentage before it is used to build the label text,
            // which adds a percent sign.
            Assert.InRange(attendance, 0, 100);
            Assert.Contains("[ResizeableFontLabel NotPickedStudents] " + attendance + "%\n", s[4]);
            Assert.Contains("[ResizeableFontLabel QuizAlert] ⚠ It is Quiz Time. Tap Here to Open Quiz.", s[4]);
            Assert.Contains("== Page: Quiz (QuizPage) ==", s[5]);
        }

        [Fact]
        public void Live_classes_mark_the_current_period_and_an_open_class_opens_its_page()
        {
            using var phone = new Phone();
            var s = phone.Run(Then("pick dataGrid 0 2"));
            // The first row's period runs from 00:00 to 23:59, so it is current at any test time,
            // and it must show the enter status and its row colours. For the second row only the
            // subject and time are checked.
            Assert.Contains("[SfDataGrid dataGrid] Subject | Time | Status\n  #0 Grade 7A - Study Hall | 00:00 to 23:59 | Enter Class\n      (Subject: #FF54B948, Time: #FF54B948, Status: DarkGreen)", s[4]);
            Assert.Contains("#1 Grade 7A - Maths | 08:00 to 08:40 |", s[4]);
            Assert.Contains("== Page: Study Hall's Class Room (LiveClassPage) ==", s[5]);
        }

        [Fact]
        public void Notices_mark_their_days_and_a_picked_day_lists_its_notices()
        {
            using var phone = new Phone();
            // Screens 5 to 9 follow these five commands. The picks are three, eight and one days
            // ahead, then the tap opens the listed notice and outside closes its popup.
            var s = phone.Run(Then("pick calendar " + Day(3), "pick calendar " + Day(8), "pick calendar " + Day(1), "tap Sports Day", "outside"));
            // The screen right after sign-in has no picked date and lists every marked range in
            // order. The ranges are built from offsets, so the check holds on any run date.
            Assert.Contains("[SfCalendar calendar] (no date) marked: " + Day(-6) + ".." + Day(-4) + ", " + Day(-1) + ".." + Day(1) + ", " + Day(2) + ".." + Day(6) + ", " + Day(9) + "\n", s[4]);
            Assert.Contains("[ListView EventView]\n  #0 Sports Day | Event | Annual sports day.\n", s[4]); // today's
            Assert.Contains("[ListView EventView]\n  #0 Mid-term Exams | Exam | Mid-term exams for all grades.\n", s[5]);
            // Eight days ahead falls between the ranges ending at Day(6) and the one at Day(9), so
            // the empty label replaces the list.
            Assert.Contains("[Label nolist] No Event Available", s[6]);
            Assert.DoesNotContain("[ListView EventView]", s[6]);
            Assert.Contains("  #0 Sports Day | Event | Annual sports day.", s[7]);
            Assert.Contains("== Popup: Sports Day ==\n[Label popupContent] Annual sports day.", s[8]);
            Assert.DoesNotContain("== Popup", s[9]);
        }

        [Fact]
        public void Offline_kept_notices_mark_the_calendar_when_none_is_for_today()
        {
            using var phone = new Phone();
            // A sign-in-only run leaves the noticeboard answer in preferences.json, where the edit
            // below can change it.
            phone.Run(Then());
            // the kept notices are left from a time none of them covered today
            var file = Path.Combine(phone.Dir, "preferences.json");
            var prefs = JsonNode.Parse(File.ReadAllText(file));
            var board = JsonNode.Parse((string)prefs["Noticeboard"]);
            var today = Day(0);
            // Removes every notice whose date to end_date span contains today. Ordinal text
            // comparison works because yyyy-MM-dd text sorts in date order. ToList copies the
            // matches first, so removing them does not change the array being looped over.
            foreach (var n in board["notice"].AsArray().Where(n => string.CompareOrdinal((string)n["date"], today) <= 0 && string.CompareOrdinal((string)n["end_date"], today) >= 0).ToList())
                board["notice"].AsArray().Remove(n);
            // The noticeboard is a JSON string inside the preferences JSON, so it is written back
            // as a string before the outer file is saved.
            prefs["Noticeboard"] = board.ToJsonString();
            File.WriteAllText(file, prefs.ToJsonString());
            phone.StopPortal(); // the start's own load fails and keeps them
            // There is no sign-in in this run, so the dashboard is reached again through the menu
            // after going offline.
            var s = phone.Run("offline", "menu", "tap Home");
            Assert.Contains("[Label nolist] No Event Available", s[3]);
            // Compared with the online marks, only the range around today is gone, which shows the
            // calendar came from the edited kept copy.
            Assert.Contains("[SfCalendar calendar] (no date) marked: " + Day(-6) + ".." + Day(-4) + ", " + Day(2) + ".." + Day(6) + ", " + Day(9) + "\n", s[3]);
        }

        [Fact]
        public void Tiles_open_their_pages()
        {
            using var phone = new Phone();
            // Each tile is left with back, except Attendance, which is left through the menu and
            // Home. The first tap is screen 5, and the quiz tap is the last command, screen 14.
            var s = phone.Run(Then("tap MyAgendaView", "back", "tap MyHomeWorkView", "back", "tap MyCircularView", "back", "tap Attendance", "menu", "tap Home", "tap MyQuizView"));
            Assert.Contains("== Page: Agenda (AgendaPage) ==", s[5]);
            Assert.Contains(Home, s[6]);
            Assert.Contains("== Page: Homework (HomeWorkPage) ==", s[7]);
            Assert.Contains("== Page: Circular (CircularPage) ==", s[9]);
            Assert.Contains("== Page: Attendance (AttendancePage) ==", s[11]);
            Assert.Contains("== Page: Quiz (QuizPage) ==", s[14]);
        }

        [Fact]
        public void Menu_shows_the_counts_and_opens_each_entry_in_the_detail()
        {
            // Each pair is a menu entry's text and the page header it must open. Home comes last,
            // so the dashboard is showing when Logout is chosen.
            var pages = new[] { ("Quiz", "Quiz (QuizPage)"), ("Agenda", "Agenda (AgendaPage)"), ("Homework", "Homework (HomeWorkPage)"), ("Circular", "Circular (CircularPage)"),
                ("Attendance", "Attendance (AttendancePage)"), ("Time Table", "Time Table (TimeTable)"), ("Library", "Library (BookCategoryPage)"), ("Gallery", "Gallery (AlbumPage)"),
                ("Policy", "Policy (PolicyPage)"), ("Profile", "Profile (ProfilePage)"), ("FAQs", "FAQs (SupportPage)"), ("Home", "Home (Dasboard)") };
            using var phone = new Phone();
            // The run becomes menu plus tap for each of the twelve entries, then menu and Logout.
            // Menu is command 5, so entry i's page is screen 6 + 2i.
            var s = phone.Run(Then(pages.SelectMany(p => new[] { "menu", "tap " + p.Item1 }).Concat(new[] { "menu", "tap Logout" }).ToArray()));
            Assert.Contains("[StatusBar] #FF284868", s[0]);
            Assert.DoesNotContain("(hidden)", s[0]);
            Assert.Contains("[StatusBar] #FF284868 (hidden)", s[4]); // the menu page hid it through the Android-side IUserInterface
            Assert.Contains("[ListView menuList]\n  #0 Home\n  #1 Quiz | 2\n  #2 Agenda | 2\n  #3 Homework | 2\n  #4 Circular | 3\n  #5 Attendance\n  #6 Time Table\n  #7 Library\n"
                + "  #8 Gallery\n  #9 Policy\n  #10 Profile\n  #11 FAQs\n  #12 Logout", s[5]);
            for (int i = 0; i < pages.Length; i++)
                Assert.Contains("== Page: " + pages[i].Item2 + " ==", s[6 + 2 * i]);
            // Logout is the last command, so the last screen holds the sign-out confirmation,
            // which is never answered before quit.
            Assert.Contains("== Alert: renlelio Student ==\nAre you sure want to sign out?", s[s.Length - 1]);
        }

        [Fact]
        public void Offline_the_dashboard_shows_the_stored_values_and_says_so()
        {
            using var phone = new Phone();
            // The screens run offline 5, wait 6, menu 7, Home 8, online 9 and wait 10. Each
            // seven-second wait must take in a refresh of the dashboard.
            var s = phone.Run(Then("offline", "wait 7", "menu", "tap Home", "online", "wait 7"));
            // The newline right after the name shows the connection item is empty while online.
            Assert.Contains("[ToolbarItem intConc]\n", s[4]);
            Assert.Contains("[ToolbarItem intConc] No Internet", s[6]); // the refresh timer found no network
            Assert.Contains("[ToolbarItem intConc] No Internet", s[8]); // a new dashboard, from the stored answers
            Assert.Contains("[ResizeableFontLabel DroppedStudents] 3\n", s[8]);
            Assert.Contains("[ListView EventView]\n  #0 Sports Day | Event | Annual sports day.", s[8]);
            Assert.Contains("[SfDataGrid dataGrid] Subject | Time | Status\n  #0 Grade 7A - Study Hall | 00:00 to 23:59 |", s[8]);
            Assert.Contains("[ToolbarItem intConc]\n", s[10]); // online again at the next refresh
        }
    }
}
