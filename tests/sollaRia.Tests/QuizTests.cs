using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace sollaRia.Tests
{
    public class QuizTests
    {
        static string[] As(string school, string id, string password, params string[] then) =>
            Phone.SignIn(school, id, password, new[] { "menu", "tap Quiz" }.Concat(then).ToArray());

        // The grid rows (Subject | Title | Marks | Start Time | End Time | Date | Option) in the order shown.
        static string[][] Rows(string screen) =>
            screen.Split('\n').Where(l => l.StartsWith("  #")).Select(l => l.Substring(l.IndexOf(' ', 3) + 1).Split(" | ")).ToArray();

        // The grid row of a quiz, by its title.
        static string[] Row(string screen, string title) => Rows(screen).Single(c => c[1] == title);

        [Fact]
        public void Quiz_list_shows_each_quiz_option_and_opens_only_an_open_quiz()
        {
            using var phone = new Phone();
            var s = phone.Run(As("RIVER", "S1001", "river123",
                "pick dataGrid Kingdoms Test 6", "answer OK!", "pick dataGrid Grammar Review 6", "answer OK!", "pick dataGrid Fractions Check 6"));
            Assert.Contains("== Page: Quiz (QuizPage) ==", s[6]);
            Assert.Equal("Not Available", Row(s[6], "Kingdoms Test")[6]);
            Assert.Equal("Open Quiz", Row(s[6], "Fractions Check")[6]);
            Assert.Equal("Open Quiz", Row(s[6], "Cells Quick Quiz")[6]);
            Assert.Equal("Time Over", Row(s[6], "Grammar Review")[6]);
            // newest date first, then by start time
            var rows = Rows(s[6]);
            Assert.Equal(rows.Select(r => r[1]), rows.OrderBy(r => r[3]).OrderByDescending(r => DateTime.ParseExact(r[5], "dd MMM, yyyy", CultureInfo.InvariantCulture)).Select(r => r[1]));
            Assert.Contains("Quiz will available on " + Row(s[6], "Kingdoms Test")[5], s[7]);
            Assert.Contains("Quiz Time is Over.", s[9]);
            Assert.Contains("== Page: Quiz ==", s[11]);
            Assert.Contains("[Label DialogTitle] Fractions Check", s[11]);
            Assert.Contains("[Button StartBTN] Start", s[11]);
        }

        [Fact]
        public void Taking_a_quiz_moves_between_questions_counts_answers_and_saves_them()
        {
            using var phone = new Phone();
            var s = phone.Run(As("RIVER", "S1001", "river123",
                "pick dataGrid Fractions Check 6", "tap Start", "tap 3/4", "tap Next", "tap 1", "tap ImageButton", "tap Close Image",
                "tap checkbox", "tap Next", "tap Previous", "pick questionListView 0", "tap Clear Selection",
                "tap Close", "answer Yes", "menu", "tap Quiz", "pick dataGrid Fractions Check 6", "tap Start", "tap Next", "tap Clear Selection"));
            Assert.Contains("Question No.1 of 3", s[8]);
            Assert.Contains("[SfRadioButton] ( ) 3/4", s[8]);
            Assert.Contains("[Label Attempted] 0", s[8]);
            Assert.Contains("[Label notAttempt] 3", s[8]);
            Assert.Contains("[SfListView questionListView]\n  #0 1\n  #1 2\n  #2 3", s[8]);
            Assert.Contains("[SfRadioButton] (o) 3/4", s[9]);
            Assert.Contains("[Label Attempted] 1", s[9]);
            Assert.Contains("[Label notAttempt] 2", s[9]);
            Assert.Contains("Question No.2 of 3", s[10]);         // image options: numbered radio buttons
            Assert.Contains("[SfRadioButton] ( ) 1\n[ImageButton]", s[10]);
            Assert.Contains("[SfRadioButton] (o) 1", s[11]);
            Assert.Contains("[Label Attempted] 2", s[11]);
            Assert.Contains("[Button] Close Image", s[12]);        // the option's image zoomed
            Assert.DoesNotContain("[Button] Close Image", s[13]);
            Assert.Contains("[CheckBox checkbox] [x]", s[14]);     // marked for review
            Assert.Contains("[Label markedasreview] 1", s[14]);
            Assert.Contains("Question No.3 of 3", s[15]);
            Assert.Contains("Paragraph: Sam cut a pizza", s[15]);
            Assert.DoesNotContain("[Button next]", s[15]);
            Assert.Contains("Question No.2 of 3", s[16]);
            Assert.Contains("[SfRadioButton] (o) 1", s[16]);
            Assert.Contains("[CheckBox checkbox] [x]", s[16]);
            Assert.Contains("Question No.1 of 3", s[17]);          // from the question list
            Assert.Contains("[SfRadioButton] ( ) 3/4", s[18]);     // cleared
            Assert.Contains("[Label Attempted] 1", s[18]);
            Assert.Contains("[Label notAttempt] 2", s[18]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[20]);
            // the next start of the quiz shows what the portal kept: the cleared answer and the picture chosen
            Assert.Contains("[SfRadioButton] ( ) 3/4", s[24]);
            Assert.Contains("[Label Attempted] 1", s[24]);
            Assert.Contains("[SfRadioButton] (o) 1", s[25]);
            Assert.Contains("[Label quizObtainedMarks] Attemped Marks: 0", s[26]);
            Assert.Contains("[Label Attempted] 0", s[26]);
        }

        [Fact]
        public void Finish_asks_about_unanswered_questions_submits_and_close_leaves_without_submitting()
        {
            using var phone = new Phone();
            var s = phone.Run(As("RIVER", "S1001", "river123",
                "pick dataGrid Cells Quick Quiz 6", "tap Start", "tap Close", "answer No", "tap Close", "answer Yes", "menu", "tap Quiz",
                "pick dataGrid Fractions Check 6", "tap Start", "tap 3/4", "tap Finish Quiz", "answer No", "tap Finish Quiz", "answer Yes", "answer OK!",
                "menu", "tap Quiz", "pick dataGrid Fractions Check 6"));
            Assert.Contains("Do you want to exit Exam", s[9]);
            Assert.Contains("== Page: Quiz ==", s[10]);
            Assert.DoesNotContain("== Alert", s[10]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[12]);
            Assert.Equal("Open Quiz", Row(s[14], "Cells Quick Quiz")[6]);
            Assert.Contains("You have 2 Question(s) left. Are you sure to finish Exam", s[18]);
            Assert.Contains("== Page: Quiz ==", s[19]);
            Assert.DoesNotContain("== Alert", s[19]);
            Assert.Contains("Well done! Your Quiz has been submitted successfully", s[21]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[22]);
            Assert.Equal("Completed", Row(s[24], "Fractions Check")[6]);
            Assert.Equal("Open Quiz", Row(s[24], "Cells Quick Quiz")[6]);
            Assert.Contains("Quiz already completed.", s[25]);
        }

        // S2002's quizzes are 20 days ago, today and in 11 days: whatever the day, the day-of-month
        // text of two of them is in the other order than their dates.
        [Fact]
        public void On_a_device_in_another_language_quizzes_are_listed_by_date_and_decimal_marks_count_once()
        {
            using var phone = new Phone("fr_FR.UTF-8");
            var s = phone.Run(As("HILL", "S2002", "hill654", "pick dataGrid Rain Check 6", "tap Start", "tap Drizzle", "tap Hail", "tap Next"));
            var fr = new CultureInfo("fr-FR");
            var dates = Rows(s[6]).Select(r => DateTime.ParseExact(r[5], "dd MMM, yyyy", fr)).ToList();
            Assert.Equal(3, dates.Count);
            Assert.Equal(dates.OrderByDescending(d => d), dates);
            Assert.Contains("[Label Attempted] 1", s[9]);
            Assert.Contains("[Label Attempted] 1", s[10]);   // another choice is the same answer changed
            Assert.Contains("[Label quizObtainedMarks] Attemped Marks: 1,5", s[10]);
            // a question with no time of its own still shows its text and number
            Assert.Contains("Question No.2 of 2", s[11]);
            Assert.Contains("What do clouds hold?", s[11]);
        }

        // Spelling Sprint (HILL, type "q") starts 30 s after its list is first asked and ends 30 s later; 5 s a question.
        // The waits leave room for a slow start: the list is asked up to 20 s before the quiz is picked.
        [Fact]
        public void Timed_quiz_counts_down_to_its_start_times_each_question_and_finishes_at_its_end()
        {
            using var phone = new Phone();
            var s = phone.Run(As("HILL", "S2001", "hill789",
                "pick dataGrid Spelling Sprint 6", "wait 31", "tap Start", "tap receive", "wait 7", "wait 25", "answer OK!", "answer OK!", "menu", "tap Quiz"));
            Assert.Contains("[Label startingIn] 00:00:", s[7]);
            Assert.DoesNotContain("StartBTN", s[7]);
            Assert.Contains("[Button StartBTN] Start", s[8]);
            Assert.Contains("Question No.1 of 2", s[9]);
            Assert.Contains("Question Time Left 00:00:0", s[9]);
            Assert.DoesNotContain("[CheckBox", s[9]);                 // no review, no going back for this type
            Assert.DoesNotContain("[Button pre]", s[9]);
            Assert.Contains("Question No.2 of 2", s[11]);            // moved on by itself
            Assert.Contains("Quiz Time is Over.", s[12]);
            Assert.Contains("Well done! Your Quiz has been submitted successfully", s[13]);
            Assert.Contains("== Page: Home (Dasboard) ==", s[14]);
            Assert.Equal("Completed", Row(s[16], "Spelling Sprint")[6]);
        }
    }
}
