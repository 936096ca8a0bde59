/*
 * Checks the library categories and books, book history, policies and the gallery for one
 * signed-in student. LoggedIn adds only the sign-in, so each test opens the menu itself and the
 * picked page is screen 6. Two tests go offline to check that pages drop their loading mask after
 * the connection alert, and that book info kept from an earlier online tap still shows. The last
 * test plants an outdated saved album in preferences.json between two runs.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace sollaRia.Tests
{
    public class LibraryPolicyGalleryTests
    {
        static string[] LoggedIn(params string[] then) =>
            Phone.SignIn("RIVER", "S1001", "river123", then);

        [Fact]
        public void Book_categories_show_their_counts_search_and_open_the_books()
        {
            using var phone = new Phone();
            // The screens are: categories 6, typed search 7, search key 8, first remaining
            // category 9.
            var s = phone.Run(LoggedIn("menu", "pick menuList Library", "type SearchBar sci", "done SearchBar", "pick CategorylistView 0"));
            Assert.Contains("== Page: Library (BookCategoryPage) ==", s[6]);
            // All Categories is the sum of the others: 3 + 2 + 1 = 6 books.
            Assert.Contains("  #0 All Categories | Total Book(s): 6\n  #1 Fiction | Total Book(s): 3\n  #2 Science | Total Book(s): 2\n  #3 History | Total Book(s): 1", s[6]);
            Assert.DoesNotContain("Poetry", s[6]); // no books: left out
            // The lower-case term sci matches Science. The keyboard stays open while typing.
            Assert.Contains("[SfListView CategorylistView]\n  #0 Science | Total Book(s): 2\n[Keyboard]", s[7]);
            Assert.DoesNotContain("[Keyboard]", s[8]); // the search key hides it
            Assert.Contains("== Page: Library (LibraryPage) ==", s[9]);
            // Each book shows its own request state. A requested book and one still open to issue
            // appear side by side.
            Assert.Contains("[SfListView booklistView]\n  #0 Little Book of Cells | Author: R. Dias | Requested\n  #1 Stars and Planets | Author: K. Rao | Issue Book", s[9]);
        }

        [Fact]
        public void Books_show_their_status_search_issue_info_and_pdf()
        {
            using var phone = new Phone();
            // The screens are: All Categories 7, search 8, cleared search 9, issue action 10, Yes
            // 11, book tap 12, file button 13.
            var s = phone.Run(LoggedIn("menu", "pick menuList Library", "pick CategorylistView All Categories",
                "type SearchBar moon", "type SearchBar ", "pick booklistView 2 Issue Book", "answer Yes",
                "pick booklistView The River Path", "tap ImageButton"));
            Assert.Contains("  #0 The River Path | Author: A. Wickrama | Issued\n  #1 Moonlight Island | Author: L. Mendis | Not Available\n  #2 Seven Lanterns | Author: N/A | Issue Book\n  #3 Little Book of Cells | Author: R. Dias | Requested", s[7]);
            // The search matches moon at the start of Moonlight Island without regard to case.
            Assert.Contains("[SfListView booklistView]\n  #0 Moonlight Island | Author: L. Mendis | Not Available\n[Keyboard]", s[8]);
            // An empty search brings back all six books, so the last one is at index 5.
            Assert.Contains("  #5 Kings of the Island", s[9]);
            Assert.Contains("== Alert: Alert! ==\nAre you sure you want to Request this book?", s[10]);
            // Answering Yes changes only that row, from Issue Book to Requested.
            Assert.Contains("  #2 Seven Lanterns | Author: N/A | Requested", s[11]);
            // An issued book opens a popup with its stored book info. That markup is printed as
            // text, not rendered.
            Assert.Contains("== Popup: The River Path ==", s[12]); // issued: its book_info
            Assert.Contains("Return Due Date: </b>&#7;", s[12]);
            Assert.Contains("Handle with care.", s[12]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[13]);
            Assert.Matches(@"\[SfPdfViewer pdfViewer1\] \d+ bytes", s[13]);
        }

        [Fact]
        public void Offline_pages_without_a_kept_list_drop_their_mask_and_kept_book_info_shows()
        {
            using var phone = new Phone();
            // The student goes offline before anything is kept, then online to open All Categories
            // and The River Path, then offline again. Fiction is never opened online, while All
            // Categories and the book info are kept from the online visit.
            var s = phone.Run(LoggedIn("offline", "menu", "pick menuList Policy", "answer OK!", "menu", "pick menuList Library", "answer OK!",
                "tap History", "answer OK!", "online", "menu", "pick menuList Library", "pick CategorylistView All Categories",
                "pick booklistView The River Path", "outside", "offline", "menu", "pick menuList Library", "answer OK!",
                "pick CategorylistView Fiction", "answer OK!", "menu", "pick menuList Library", "answer OK!",
                "pick CategorylistView All Categories", "answer OK!", "pick booklistView The River Path"));
            // Each pair is a page and its screen index. The connection alert is on the screen
            // before it, and answering the alert must leave the page without its loading mask.
            foreach (var (i, page) in new[] { (8, "PolicyPage"), (11, "BookCategoryPage"), (13, "BookHistory"), (25, "LibraryPage") })
            {
                Assert.Contains("There might be issue with your internet connection.", s[i - 1]);
                Assert.Contains("(" + page + ") ==", s[i]);
                Assert.DoesNotContain("[Loading]", s[i]);
            }
            Assert.Contains("== Popup: The River Path ==", s[18]);
            // Offline, All Categories still raises the alert. Once it is answered, the list kept
            // from the online visit shows.
            Assert.Contains("  #0 The River Path | Author: A. Wickrama | Issued", s[30]);
            Assert.Contains("== Popup: The River Path ==", s[31]); // offline, from the info kept at the first tap
            Assert.Contains("Handle with care.", s[31]);
        }

        [Fact]
        public void History_lists_the_newest_request_first_with_status_colours()
        {
            using var phone = new Phone();
            // Menu, Library and History are commands 5 to 7, so the history page is screen 7.
            var s = phone.Run(LoggedIn("menu", "pick menuList Library", "tap History"));
            Assert.Contains("== Page: Library History (BookHistory) ==", s[7]);
            // The fields matched by [^|]+ are not fixed in the test. A request has no dates yet
            // and shows N/A. Each status brings its own colour, and rows run from the newest
            // request down.
            Assert.Matches(@"  #0 Little Book of Cells \| [^|]+ \| N/A \| N/A \| Request \| No Comments\n      \(Status: DarkBlue\)\n"
                + @"  #1 The River Path \| [^|]+ \| [^|]+ \| [^|]+ \| Issue \| Handle with care.\n      \(Status: DarkRed\)\n"
                + @"  #2 Seven Lanterns \| [^|]+ \| [^|]+ \| [^|]+ \| Return \| Returned on time.\n      \(Status: DarkGreen\)", s[7]);
        }

        [Fact]
        public void Policies_show_their_cards_search_detail_and_file()
        {
            using var phone = new Phone();
            // The screens are: list 6, typed search 7, search key 8, popup 9, attachment 10.
            var s = phone.Run(LoggedIn("menu", "pick menuList Policy", "type SearchBar UNI", "done SearchBar", "pick PolicylistView 0", "tap ImageButton"));
            Assert.Contains("[SfListView PolicylistView]\n  #0 Uniform Policy | What to wear on school days and on sports days.\n  #1 Attendance Policy | Students must attend at least 80% of school days.\n  #2 Mobile Phones | Phones stay switched off during lessons.", s[6]);
            // The upper-case term UNI still finds Uniform Policy, so matching ignores case.
            Assert.Contains("[SfListView PolicylistView]\n  #0 Uniform Policy | What to wear on school days and on sports days.\n[Keyboard]", s[7]);
            Assert.DoesNotContain("[Keyboard]", s[8]);
            Assert.Contains("== Popup: Uniform Policy ==\n[Label] What to wear on school days and on sports days.\n[ImageButton]", s[9]);
            Assert.Contains("== Page: Attachment (AttachmentPage) ==", s[10]);
            Assert.Matches(@"\[SfPdfViewer pdfViewer1\] \d+ bytes", s[10]);
        }

        [Fact]
        public void Gallery_shows_school_and_class_albums_their_photos_and_links()
        {
            using var phone = new Phone();
            // The album's image button shows its description as an alert. The record switch moves
            // between class and school albums. Right and left step through an album's photos.
            var s = phone.Run(LoggedIn("menu", "pick menuList Gallery", "pick albumlistview 0 ImageButton", "answer OK!", "pick RecordSwitch Class", "pick RecordSwitch School",
                "pick albumlistview Sports Day", "tap right", "tap left", "tap left", "back", "pick albumlistview Sports Day Video"));
            // An album with an empty description shows No Description.
            Assert.Contains("[FlowListView albumlistview]\n  #0 Sports Day | Races and the march past.\n  #1 Prize Giving | No Description\n  #2 Sports Day Video | The relay finals.", s[6]);
            Assert.Contains("== Alert: Sports Day ==\nRaces and the march past.", s[7]);
            Assert.Contains("[FlowListView albumlistview]\n  #0 Grade 7 Field Trip | Botanical garden visit.", s[9]);
            // For this student the class list holds the Grade 7 album and nothing for Grade 8.
            Assert.DoesNotContain("Grade 8", s[9]);
            Assert.Contains("  #2 Sports Day Video", s[10]);
            Assert.Contains("== Page: Sports Day (GalleryPage) ==", s[11]);
            // The counter is position / total. From 1 / 3, right gives 2, left gives 1 again, and
            // a second left gives 3.
            Assert.Contains("[Label no_of_photos] 1 / 3", s[11]);
            Assert.Contains("[Label no_of_photos] 2 / 3", s[12]);
            Assert.Contains("[Label no_of_photos] 1 / 3", s[13]);
            Assert.Contains("[Label no_of_photos] 3 / 3", s[14]); // wraps round to the last
            // An album with a link opens the attachment page on that address in a web view, not
            // the photo page.
            Assert.Contains("== Page: Attachment (AttachmentPage) ==\n[ToolbarItem Download] Download\n[ToolbarItem Share] Share\n[WebView webView] https://video.example.org/riverside/sports-day", s[16]);
        }

        [Fact]
        public void An_album_shown_from_its_saved_copy_is_refreshed_for_the_next_visit()
        {
            using var phone = new Phone();
            // The first run checks that the album has three photos and leaves its saved copy in
            // the device folder.
            Assert.Contains("[Label no_of_photos] 1 / 3", phone.Run(LoggedIn("menu", "pick menuList Gallery", "pick albumlistview Sports Day")).Last());
            // the saved copy is left from a time the album held one photo
            var file = Path.Combine(phone.Dir, "preferences.json");
            var prefs = JsonNode.Parse(File.ReadAllText(file));
            // The planted answer's gallery field matches the key's suffix and holds a single
            // photo.
            prefs["GalleryPhoto31"] = "{\"status\":\"success\",\"message\":\"\",\"album\":[{\"id\":\"1\",\"gallery\":\"31\",\"pic\":\"p1.png\"}]}";
            File.WriteAllText(file, prefs.ToJsonString());
            // There is no sign-in in this run. The first open must show the planted single photo,
            // and the second open after back must show three again.
            var s = phone.Run("menu", "pick menuList Gallery", "pick albumlistview Sports Day", "back", "pick albumlistview Sports Day");
            Assert.Contains("[Label no_of_photos] 1 / 1", s[3]);
            Assert.Contains("[Label no_of_photos] 1 / 3", s[5]);
        }
    }
}
