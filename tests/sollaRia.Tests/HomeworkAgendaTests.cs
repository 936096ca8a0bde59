/*
 * Opens the homework and agenda pages and checks their lists, details, New marks, attachments and
 * the homework upload. River puts the sign-in and one menu command first, so the page picked by
 * the first passed command is screen 6. Rows are picked by the index the list prints, such as 3.0,
 * and a trailing word like Upload picks that action of the row. The offline test uses a second
 * student whose portal lists are empty, so the pages fall back on an empty kept answer.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace sollaRia.Tests
{
    // Homework and agenda on the device: lists, details, seen marks, files and the homework upload.
    public class HomeworkAgendaTests
    {
        /// <summary>
        /// Sign-in plus menu is five commands, so the passed commands give screens 6, 7 and so on.
        /// </summary>
        static string[] River(params string[] then) => Phone.SignIn("RIVER", "S1001", "river123", new[] { "menu" }.Concat(then).ToArray());

        [Fact]
        public void Homework_list_detail_seen_mark_and_teacher_file()
        {
            using var phone = new Phone();
            var s = phone.Run(River("pick menuList Homework", "pick HomeWorkView 3.0", "pick HomeWorkView 1.0",
                "tap Click to view Attached Homework", "back"));
            var list = s[6];
            // Today's group header uses the current culture's default formatting with a numeric
            // pattern. The first row under it is still marked New.
            Assert.Contains("[Group] " + DateTime.Today.ToString("yyyy-MM-dd") + "\n  #0.0 New | Due Date: ", list);
            Assert.Contains("| History: Ancient Kingdoms | Make a timeline of the three kingdoms and upload a photo of it. | Upload |", list);
            Assert.Contains("#3.0 Due Date Passed | Maths: Fractions | Exercise 4.2, questions 1 to 10. Upload your worked answers. | Click to view details", list);
            // The detail of a row whose due date has passed shows the same wording as its list
            // row.
            Assert.Contains("[Label DueDate] Due Date Passed\n[Label Title] Maths: Fractions", s[7]);
            Assert.Contains("[Label remarks] Show every step.", s[7]);
            // a row with no due date does not keep the one of the row tapped before
            Assert.Contains("[Label DueDate]\n[Label Title] Science: Plant Cells", s[8]);
            Assert.Contains("[Label remarks] No Remarks", s[8]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[9]);
            // The attachment address sits under the test's own portal, so the expected text is
            // built from PortalUrl.
            Assert.Contains(phone.PortalUrl + "uploads/homework/1/plant_cell.png", s[9]);
            // Once row 1.0's detail has been opened, the row loses its New mark, while the
            // unopened row 0.0 keeps it.
            Assert.Contains("#1.0 Science: Plant Cells |", s[10]);
            Assert.Contains("#0.0 New | Due Date: ", s[10]);
        }

        [Fact]
        public void Uploaded_work_shows_submitted_and_opens_from_the_detail()
        {
            // A unique temp name keeps runs apart. The text starts like a PDF header, and its size
            // on disk is compared later with what the viewer reports.
            var file = Path.Combine(Path.GetTempPath(), "essay-" + Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(file, "%PDF-1.4 my hero essay");
            try
            {
                using var phone = new Phone();
                // The screens are: list 6, file picker 7, list after choosing 8, detail 9,
                // attachment 10.
                var s = phone.Run(River("pick menuList Homework", "pick HomeWorkView 2.0 Upload", "choose " + file,
                    "pick HomeWorkView 2.0", "tap Click to view Uploaded Homework"));
                Assert.Contains("#2.0 Due Date: ", s[6]);
                Assert.Contains("== File picker ==", s[7]);
                // Once a file is chosen, the row shows a submitted date instead of a due date and
                // loses its Upload action.
                Assert.Contains("#2.0 Submitted on: ", s[8]);
                Assert.DoesNotContain("English: My Hero | <p>Write a <b>one-page essay</b> about a person you admire.</p> | Upload", s[8]);
                Assert.Contains("[Label DueDate] Submitted on: ", s[9]);
                Assert.Contains("[Label uploaded] Click to view Uploaded Homework", s[9]);
                Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[10]);
                // The viewer reports a byte count, so matching the file length shows the chosen
                // file itself was opened.
                Assert.Contains("[SfPdfViewer pdfViewer1] " + new FileInfo(file).Length + " bytes", s[10]);
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void Agenda_list_detail_seen_mark_and_file()
        {
            using var phone = new Phone();
            var s = phone.Run(River("pick menuList Agenda", "pick AgendaView 0.0", "tap View Attachment", "back"));
            // Agenda groups use the month-name date format where homework uses a numeric one. Both
            // depend on the current culture.
            Assert.Contains("[Group] " + DateTime.Today.ToString("MMMM dd, yyyy") + "\n  #0.0 New | Art Supplies | Bring crayons, glue and scissors tomorrow.", s[6]);
            Assert.Contains("#2.0 Field Trip |", s[6]);
            Assert.Contains("[Label Title] Art Supplies\n[Label desc1] Bring crayons, glue and scissors tomorrow.\n[Label attachement] View Attachment", s[7]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[8]);
            Assert.Contains(phone.PortalUrl + "uploads/class_agenda/1/art_list.png", s[8]);
            // Going back after the detail removes the row's New mark.
            Assert.Contains("#0.0 Art Supplies |", s[9]);
        }

        [Fact]
        public void Offline_with_empty_cached_lists_the_retries_stop_and_reload()
        {
            using var phone = new Phone();
            // This run visits Homework and Agenda online and gets empty lists, then goes offline.
            // Homework's alert is there after each of the first three answers and gone after the
            // fourth. Agenda's single alert is answered only after going online.
            var s = phone.Run(Phone.SignIn("HILL", "S2002", "hill654",
                "menu", "pick menuList Homework", "menu", "pick menuList Agenda", "offline",
                "menu", "pick menuList Homework", "answer OK!", "answer OK!", "answer OK!", "answer OK!",
                "menu", "pick menuList Agenda", "online", "answer OK!"));
            Assert.Contains("[Label nolist] No Homework Available", s[6]);
            Assert.Contains("[Label nolist] No Agenda Available", s[8]);
            // homework: the empty cache retries a few times, then stops asking
            Assert.Contains("== Alert: Alert! ==", s[14]);
            Assert.DoesNotContain("== Alert", s[15]);
            // agenda: the retry after the empty cache reloads from the portal once online
            Assert.Contains("== Alert: Alert! ==", s[17]);
            Assert.Contains("[Label nolist] No Agenda Available", s[19]);
        }
    }
}
