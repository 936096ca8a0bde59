/*
 * Each test drives a simulated phone through the app's circular screens against the portal and
 * checks the text dumps it returns, where s[n] is the screen after the n-th command of that Run
 * call, matching the numbering in the comment on Circulars. A Phone keeps its state between Run
 * calls, so one run can fill the cache and a later one can test it offline. The tests cover the
 * order of the list and its New marks, single and several attachments, saving and sharing, and
 * offline fallbacks.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace sollaRia.Tests
{
    public class CircularTests
    {
        // Signs in (commands 1-4), opens the menu (5) and the circulars (6), then the rest from 7 on.
        static string[] Circulars(string school, string id, string password, params string[] then) =>
            Phone.SignIn(school, id, password, new[] { "menu", "pick menuList Circular" }.Concat(then).ToArray());

        [Fact]
        public void Circulars_are_grouped_by_day_newest_first_and_a_tapped_one_is_seen()
        {
            using var phone = new Phone();
            // Commands 7 to 9 open three circulars, 10 and 11 leave for Home, and 12 and 13 come
            // back, so s[13] shows the list after those circulars have been read.
            var s = phone.Run(Circulars("RIVER", "S1001", "river123", "pick CircularView Term Fees", "pick CircularView Parent Meeting",
                "pick CircularView School Closed: Flood Warning", "menu", "pick menuList Home", "menu", "pick menuList Circular"));
            var list = s[6];
            Assert.Contains("== Page: Circular (CircularPage) ==", list);
            // IndexOf gives the character offset in the dump, so comparing offsets checks the
            // top-to-bottom order on screen.
            int Pos(string t) => list.IndexOf(t);
            Assert.True(Pos("Grade 7 Science Fair") < Pos("School Closed") && Pos("School Closed") < Pos("Parent Meeting")
                && Pos("Parent Meeting") < Pos("Term Fees") && Pos("Term Fees") < Pos("Sports Day |"), list);
            // Only Grade 7 Science Fair still shows New at s[13], because it was never opened.
            Assert.Contains("#0.0 New | Due Date Passed | Grade 7 Science Fair", list);
            Assert.Contains("#2.0 New | Parent Meeting", list);
            Assert.Contains("#3.0 Due Date: ", list);
            Assert.Contains("#4.0 Sports Day", list);
            Assert.Contains("[Label DueDate] Due Date: ", s[7]);
            Assert.Contains("[Label Title] Parent Meeting", s[8]);
            Assert.Contains("[Label desc1] Class teachers meet parents in the main hall.", s[8]);
            // Parent Meeting has no due date and no attachment, so both of those labels are left
            // out of its page.
            Assert.DoesNotContain("[Label DueDate] Due Date", s[8]);
            Assert.DoesNotContain("[Label attachement]", s[8]);
            // This circular's body is HTML, so it goes to an HtmlLabel and not to the plain desc1
            // label.
            Assert.Contains("[HtmlLabel desc] <p>The school is <b>closed</b>", s[9]);
            Assert.Contains("#0.0 New | Due Date Passed", s[13]);
            Assert.Contains("#1.0 School Closed", s[13]);
            Assert.Contains("#2.0 Parent Meeting", s[13]);
        }

        [Fact]
        public void Several_attachments_are_picked_from_a_list_and_one_opens_directly()
        {
            using var phone = new Phone();
            var s = phone.Run(Circulars("RIVER", "S1001", "river123", "pick CircularView Term Fees", "tap Click to view Attached File",
                "answer Bank Slip Sample.png", "back", "pick CircularView 4.0 ImageButton"));
            // Term Fees has two files, so tapping its attachment first asks which one to open,
            // with Cancel as the last choice.
            Assert.Contains("== Picker: Select Attached File ==\n[Answer] Fee Notice.pdf\n[Answer] Bank Slip Sample.png\n[Answer] Cancel", s[8]);
            Assert.Contains("[WebView webView] " + phone.PortalUrl + "uploads/circular/1/bank_slip.png", s[9]);
            Assert.Contains("== Page: Circular (CircularPage) ==", s[10]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[11]);
            // Item 4.0 is Sports Day with a single file, so its button opens the PDF with no
            // picker.
            Assert.Contains("[SfPdfViewer pdfViewer1] 595 bytes", s[11]);
        }

        [Fact]
        public void An_attachment_without_a_name_is_saved_under_the_name_asked_numbered_on_a_clash_and_shared()
        {
            using var phone = new Phone();
            var s = phone.Run(Circulars("HILL", "S2001", "hill789", "pick CircularView National Holiday", "tap Click to view Attached File",
                "tap Download", "answer Holiday", "answer OK", "tap Download", "answer Holiday", "answer OK", "tap Share"));
            Assert.Contains("[SfPdfViewer pdfViewer1] 589 bytes", s[8]);
            Assert.Contains("== Prompt: Save File As ==", s[9]);
            // The name typed was Holiday and the saved name is Holiday.pdf, so the file's
            // extension is added to it.
            Assert.Contains("File Name Holiday.pdf is saved in your device's Download Directory successfully.", s[10]);
            var download = Path.Combine(phone.Dir, "sdcard", "Download");
            Assert.Equal(589, new FileInfo(Path.Combine(download, "Holiday.pdf")).Length);
            // The second save with the same name gets (1) before the extension, and both copies
            // have the 589 bytes that were shown.
            Assert.Equal(589, new FileInfo(Path.Combine(download, "Holiday(1).pdf")).Length);
            // Share uses the app's own copy under data, with the lower-case name, not the copy
            // saved in Download.
            Assert.Contains("[Share] " + Path.Combine(phone.Dir, "data", "holiday.pdf"), s[15]);
        }

        [Fact]
        public void Offline_the_cached_list_is_shown_and_a_failed_attachment_goes_back()
        {
            using var phone = new Phone();
            phone.Run(Circulars("RIVER", "S1001", "river123"));
            // Only the Circulars run above filled the cache; from here the portal is down.
            phone.StopPortal();
            var s = phone.Run("offline", "menu", "pick menuList Circular", "answer OK!", "pick CircularView Sports Day",
                "tap Click to view Attached File", "answer OK", "answer OK!", "pick CircularView Term Fees", "tap Click to view Attached File",
                "answer Bank Slip Sample.png", "tap Share", "answer OK", "tap Download", "answer OK");
            // In this second run the numbering starts again at 1, so s[3] follows the third
            // command of this run.
            Assert.Contains("There might be issue with your internet connection.", s[3]);
            Assert.Contains("#2.0 New | Parent Meeting", s[4]);
            Assert.Contains("Unable to load document.", s[6]);
            // After the failed document, answering OK returns to the list without crashing.
            Assert.DoesNotContain("crash", s[7]);
            Assert.Contains("== Page: Circular (CircularPage) ==", s[7]);
            // a page that shows the file from its address: sharing or saving it fails with a message
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[11]);
            Assert.Contains("== Alert: Alert ==\nUnable to load document.", s[12]);
            Assert.Contains("== Alert: Alert ==\nFile not saved.", s[14]);
            // From s[12] on, each failed share or save alert must also close the loading
            // indicator.
            foreach (var screen in s.Skip(12))
            {
                Assert.DoesNotContain("crash", screen);
                Assert.DoesNotContain("[Loading]", screen);
            }
        }

        [Fact]
        public void Offline_an_empty_cached_list_is_retried_at_most_three_times()
        {
            using var phone = new Phone();
            var s = phone.Run(Circulars("HILL", "S2002", "hill654", "offline", "menu", "pick menuList Circular",
                "answer OK!", "answer OK!", "answer OK!", "answer OK!"));
            // S2002 has no circulars even online, so the cache holds an empty list.
            Assert.Contains("[Label nolist] No Circular Available", s[6]);
            Assert.Contains("== Alert: Alert! ==", s[9]);
            Assert.Contains("== Alert: Alert! ==", s[12]);
            // The alert is still there at s[12] but gone at s[13], so answering stops bringing it
            // back after a bounded number of tries.
            Assert.DoesNotContain("== Alert", s[13]);
        }
    }
}
