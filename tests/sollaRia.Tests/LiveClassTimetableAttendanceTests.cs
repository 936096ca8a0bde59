/*
 * Checks the live class room, its video and failed start, the timetable with its image save, and
 * the attendance charts. SignIn gives the sign-in commands, and each test appends its own, so the
 * first appended command's screen is 5. The countdown check bounds the shown remaining time by
 * clock readings taken before and after the run. Charts rebuilds the expected chart days from the
 * date range alone and checks the pies against the series, so it holds on any run date and under a
 * French locale.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace sollaRia.Tests
{
    public class LiveClassTimetableAttendanceTests
    {
        /// <summary>
        /// Each test adds its own commands with Concat after these four.
        /// </summary>
        static string[] SignIn(string school, string id, string password) => Phone.SignIn(school, id, password);

        [Fact]
        public void Live_class_shows_its_header_countdown_chat_and_lessons_and_opens_a_lesson_file()
        {
            using var phone = new Phone();
            // Time of day is read before and after the run, because the countdown's exact second
            // depends on when the screen was printed.
            var started = DateTime.Now.TimeOfDay;
            // The screens are: room 5, after the wait 6, lesson popup 7, file 8, back 9, offline
            // 10, thirteen-second wait 11.
            var s = phone.Run(SignIn("RIVER", "S1001", "river123").Concat(new[] { "pick dataGrid 0 2", "wait 2", "pick dataGrid 0", "tap ImageButton", "back", "offline", "wait 13" }).ToArray());
            var ended = DateTime.Now.TimeOfDay;
            Assert.Contains("== Page: Study Hall's Class Room (LiveClassPage) ==", s[5]);
            Assert.Contains("[Label subject] Study Hall", s[5]);
            Assert.Contains("[Label teacher] Ms. Perera", s[5]);
            Assert.Contains("[Label st] 00:00", s[5]);
            Assert.Contains("[Label et] 23:59", s[5]);
            Assert.Contains("[WebView webview] https://chat.example:8888/chat/renlelio/1/student/S1001/7/71/16/703", s[5]);
            Assert.Contains("  #0 Revise chapter 3 and ask questions in the chat. | " + DateTime.Today.ToString("yyyy-MM-dd") + " 07:00:00 | Open", s[5]);
            Assert.Contains("[Label novideo] No Lesson Video Available", s[5]);

            // Reads the hh:mm:ss countdown from the screen after the two-second wait.
            var left = TimeSpan.Parse(Regex.Match(s[6], @"\[Label rt\] (\d\d:\d\d:\d\d)").Groups[1].Value, CultureInfo.InvariantCulture);
            var end = new TimeSpan(23, 59, 0);   // the class ends at 23:59; the screen was read during the run
            // For example, a run from 10:00:00 to 10:00:30 allows 13:58:28 up to 13:59:02, which
            // is the remaining time to 23:59 at each end with two seconds of slack.
            Assert.InRange(left, end - ended - TimeSpan.FromSeconds(2), end - started + TimeSpan.FromSeconds(2));

            Assert.Contains("== Popup: Lesson 1 Details ==", s[7]);
            Assert.Contains("[Label] Revise chapter 3 and ask questions in the chat.", s[7]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[8]);
            Assert.Matches(@"\[SfPdfViewer pdfViewer1\] \d+ bytes", s[8]);

            // back in the class room: the header stays and the chat view is there once
            Assert.Contains("[Label subject] Study Hall", s[9]);
            // After going back there must still be exactly one chat web view, so returning to the
            // room adds none.
            Assert.Single(Regex.Matches(s[9], @"\[WebView webview\]"));

            // offline, the lesson list's poll says so once and waits for the answer before the next
            Assert.Single(Regex.Matches(s[11], "There might be issue with your internet connection."));
        }

        [Fact]
        public void Live_class_video_opens_full_screen_and_a_failed_start_says_so_and_leaves()
        {
            using var phone = new Phone();
            // The screens are: room 5, full screen 6, back 7, dashboard 8, offline 9, failed open
            // 10, then the two answers 11 and 12.
            var s = phone.Run(SignIn("HILL", "S2001", "hill789").Concat(new[] { "pick dataGrid 0 2", "tap Click here to view Full Screen", "back", "back", "offline", "pick dataGrid 0 2", "answer OK!", "answer OK!" }).ToArray());
            // The video is served by the test portal, so its address is built from PortalUrl.
            var video = phone.PortalUrl + "uploads/live_class/arabic_intro.mp4";
            Assert.Contains("== Page: Arabic's Class Room (LiveClassPage) ==", s[5]);
            Assert.Contains("[VideoView] " + video, s[5]);
            Assert.Contains("[Label nolist] No Lesson File Available", s[5]);
            Assert.Contains("[WebView webView] " + video, s[6]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[8]);

            Assert.Contains("There might be issue with your internet connection.", s[10]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[12]);
            Assert.DoesNotContain("== Alert", s[12]);
        }

        [Fact]
        public void Timetable_places_lessons_under_their_periods_and_saves_to_the_gallery()
        {
            using var phone = new Phone();
            // The screens are: menu 5, timetable 6, save 7, alert answered 8.
            var s = phone.Run(SignIn("RIVER", "S1001", "river123").Concat(new[] { "menu", "pick menuList Time Table", "tap Save to Gallery", "answer ok" }).ToArray());
            Assert.Contains("  #0 Days | Period 1 (08:00-08:40) | Period 2 (08:45-09:25) | Period 3 (09:30-10:10) | Period 4 (10:30-11:10)\n" +
                "  #1 Monday | Maths / Mr. Silva | English / Ms. Perera | Science / Dr. Jayasuriya | History / Mrs. Bandara\n" +
                "  #2 Tuesday | English / Ms. Perera | Maths / Mr. Silva | Art / Mr. Costa | Science / Dr. Jayasuriya\n" +
                "  #3 Wednesday | Science / Dr. Jayasuriya | History / Mrs. Bandara | Maths / Mr. Silva | English / Ms. Perera\n" +
                "  #4 Thursday | Maths / Mr. Silva | Science / Dr. Jayasuriya | English / Ms. Perera | Art / Mr. Costa\n" +
                "  #5 Friday | History / Mrs. Bandara | Maths / Mr. Silva | Science / Dr. Jayasuriya | English / Ms. Perera", s[6]);
            // Only the five weekday rows follow the header row, at indices 1 to 5.
            Assert.DoesNotContain("  #6", s[6]);
            Assert.Contains("== Alert: Save Image ==\nImage saved in gallery", s[7]);
            Assert.Contains("[ToolbarItem savetogallery] Save to Gallery", s[8]);
            // The image is written under the device folder. Its first four bytes must be the PNG
            // signature: 0x89 then P, N, G.
            var png = File.ReadAllBytes(Path.Combine(phone.Dir, "sdcard", "Pictures", "TimeTable.png"));
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
        }

        [Fact]
        public void Attendance_charts_follow_the_chosen_duration()
        {
            using var phone = new Phone();
            // The page opens on Last 30 Days at screen 6, and each duration pick gives the next
            // screen.
            var s = phone.Run(SignIn("RIVER", "S1001", "river123").Concat(new[] { "menu", "pick menuList Attendance", "pick DurationPicker Last 7 Days", "pick DurationPicker This Month", "pick DurationPicker Academic Year" }).ToArray());
            var today = DateTime.Today;
            // Going 29 days back and counting today gives the 30 calendar days that Charts filters
            // down to weekdays.
            Charts(s[6], "Last 30 Days", "Last 30 Days Attendance", today.AddDays(-29));
            Charts(s[7], "Last 7 Days", "Last 7 Days Attendance", today.AddDays(-6));
            Charts(s[8], "This Month", "This Month Attendance", new DateTime(today.Year, today.Month, 1));
            // Academic Year is checked as the 365 days ending today, under an overall title.
            Charts(s[9], "Academic Year", "Overall Attendance", today.AddDays(-364));
        }

        [Fact]
        public void Attendance_counts_absences_by_weekday_on_a_device_in_another_language()
        {
            // The locale reaches the device process as LC_ALL. Charts still expects invariant
            // English dates, so the labels must not follow the device language.
            using var phone = new Phone("fr_FR.UTF-8");
            var s = phone.Run(SignIn("RIVER", "S1001", "river123").Concat(new[] { "menu", "pick menuList Attendance" }).ToArray());
            Charts(s[6], "Last 30 Days", "Last 30 Days Attendance", DateTime.Today.AddDays(-29));
        }

        // The stacked chart has one column a school day (RIVER is off on Saturday and Sunday) from
        // `from` to today, each day on time, late or absent; the pies count them, or the no-absence
        // view shows.
        static void Charts(string s, string pick, string title, DateTime from)
        {
            // After the chosen option the picker lists its options in brackets, which are not
            // checked.
            Assert.Contains("[Picker DurationPicker] " + pick + " of [", s);
            Assert.Contains("[SfChart JaltanexAttendanceChart] " + title, s);
            // Takes every date from the start to today inclusive, minus weekends. For example, a
            // Friday start with today a Monday gives Friday and Monday.
            var days = Enumerable.Range(0, (DateTime.Today - from).Days + 1).Select(i => from.AddDays(i))
                .Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).ToList();
            // Maps each series name to its points, each split into a label and a value. The
            // optional space lets an empty series still match.
            var series = Regex.Matches(s, @"\[StackingColumnSeries (\w+)\] ?(.*)").ToDictionary(m => m.Groups[1].Value,
                m => m.Groups[2].Value.Split("; ", StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=')).ToList());
            foreach (var name in new[] { "Present", "Late", "Absent" })
                Assert.Equal(days.Select(d => d.ToString("MMM dd, yyyy", CultureInfo.InvariantCulture)), series[name].Select(p => p[0]));
            for (int i = 0; i < days.Count; i++)
                Assert.Equal(100, series.Values.Sum(v => int.Parse(v[i][1])));
            // Counts the days on which the named series holds the whole 100.
            int Count(string name) => series[name].Count(p => p[1] == "100");
            var absent = days.Where((d, i) => series["Absent"][i][1] == "100").ToList();
            // With no absent day, the pies give way to the no-absence message.
            if (absent.Count == 0)
                Assert.Contains("[Label message] Great! No absence in selected tenure.", s);
            else
            {
                Assert.Contains("[PieSeries] On Time=" + Count("Present") + "; Late=" + Count("Late") + "; Absent=" + absent.Count, s);
                // The weekday pie lists all seven days in enum order, Sunday first, with zero
                // counts kept, for example Sunday=0; Monday=2.
                Assert.Contains("[PieSeries] " + string.Join("; ", Enum.GetValues<DayOfWeek>().Select(w => w + "=" + absent.Count(d => d.DayOfWeek == w))), s);
            }
        }
    }
}
