// Stands in for the school portal's API (api/index.php?student/<name>, ?Parent_App//<name>): every
// reply is worked out from Data and the posted form, in the JSON shapes the app's models read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Http;

namespace SchoolPortal
{
    public class Portal
    {
        readonly Data db;
        readonly DateTime today = DateTime.Today; // day 0 of the data file
        readonly Dictionary<(string, string, string), string> answers = new(); // (exam, student, question) -> option id
        readonly HashSet<(string, string)> submitted = new(); // (exam, student)
        readonly Dictionary<(int, string), (string file, DateTime at)> work = new(); // (homework, student) -> upload
        readonly Dictionary<string, byte[]> files = new(); // uploaded files by path under the base URL
        readonly List<Dictionary<string, string>> feedback = new();
        IFormCollection form;
        static readonly JsonSerializerOptions Json = new()
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping // names as written
        };

        public Portal(Data data)
        {
            db = data;
            for (int i = 0; i < db.book_requests.Count; i++)
                db.book_requests[i].id = i + 1;
        }

        public byte[] Upload(string path)
        {
            lock (this)
                return files.TryGetValue(path, out var b) ? b : null;
        }

        // query is the raw query string, e.g. "?student/login" or "?Parent_App//gallery". The reply is
        // built and written out as JSON while the lock is held: its queries read the form and the shared state.
        public string Handle(string query, IFormCollection posted, string baseUrl)
        {
            var name = query.TrimStart('?').Split('&')[0].Split('/', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? "";
            lock (this)
            {
                form = posted;
                return JsonSerializer.Serialize(Reply(name, baseUrl), Json);
            }
        }

        object Reply(string name, string baseUrl)
        {
            switch (name)
            {
                case "api_url": return Ok(new { list = db.schools.Select(x => new { x.code, url = baseUrl, x.system, x.unit_id }) });
                case "login": return Login();
                case "forgotpassword": return Forgot();
                case "app_faq": return Ok(new { app_faq = db.faqs });
                case "feedback": return Feedback();
                case "school_noticeboard": return Notices();
                case "gallery": return Gallery();
                case "gallery_album": return Album();
            }
            var s = db.students.FirstOrDefault(x => x.student_id == F("student_id"));
            if (s == null) return Err("Student not found. Please log in again.");
            var school = db.schools.First(x => x.unit_id == s.unit_id);
            switch (name)
            {
                case "change_password":
                    if (F("password").Trim() == "") return Err("Password cannot be empty.");
                    s.password = F("password");
                    return Ok(new { }, "Password changed successfully.");
                case "dashboard":
                    return Ok(new
                    {
                        dashboard_info = new
                        {
                            s.student_id,
                            homework = Unseen(db.homework, s),
                            circular = Unseen(db.circulars, s),
                            agenda = Unseen(db.agenda, s),
                            attendance = Present(s)
                        },
                        time = Now()
                    });
                case "student_circular_v2":
                case "circular":
                    return Ok(new
                    {
                        path = "uploads/circular/",
                        circular = For(db.circulars, s).Select(p => new
                        {
                            p.id,
                            p.text_type,
                            seen_status = Seen(p, s),
                            circular = p.text,
                            type = p.type ?? "",
                            p.title,
                            date = Stamp(p.day, p.time),
                            due_date = p.due_day == null ? "" : Stamp(p.due_day.Value, p.due_time),
                            p.time,
                            p.file,
                            p.file_name,
                            circular_attachment = p.attachments ?? new()
                        })
                    });
                case "student_homework":
                    return Ok(new
                    {
                        path = "uploads/homework/",
                        homework = For(db.homework, s).Select(p => new
                        {
                            p.id,
                            work_id = WorkId(p, s),
                            p.text_type,
                            p.title,
                            circular = p.text,
                            date = Stamp(p.day, p.time),
                            due_date = p.due_day == null ? "" : Stamp(p.due_day.Value, p.due_time),
                            p.file,
                            allowUpload = work.TryGetValue((p.id, s.student_id), out var w) ? w.file : p.upload ? "1" : "",
                            homework_upload_date = w.file == null ? "" : Iso(w.at),
                            p.time,
                            seen_status = Seen(p, s),
                            p.file_name,
                            p.remarks
                        })
                    });
                case "student_agenda":
                    return Ok(new
                    {
                        path = "uploads/class_agenda/",
                        homework = For(db.agenda, s).Select(p => new
                        {
                            p.id,
                            p.title,
                            p.text_type,
                            circular = p.text,
                            date = Stamp(p.day, p.time),
                            p.file,
                            allowUpload = "",
                            p.time,
                            seen_status = Seen(p, s),
                            p.file_name
                        })
                    });
                case "update_circular_status": return MarkSeen(db.circulars, "circular_id", s, "Circular");
                case "update_homework_status": return MarkSeen(db.homework, "homework_id", s, "Homework");
                case "update_agenda_status": return MarkSeen(db.agenda, "agenda_id", s, "Agenda");
                case "upload_homework": return UploadHomework(s, school);
                case "school_period":
                    return Ok(new
                    {
                        periods_list = school.periods.Select((p, i) => new { id = i + 1, period_no = i + 1, start_time = p[0], end_time = p[1] }),
                        week_list = school.days_off.Select((d, i) => new { id = i + 1, day = d })
                    });
                case "timetable":
                    var tt = db.timetables.FirstOrDefault(t => t.unit_id == s.unit_id && t.class_id == s.class_id);
                    if (tt == null) return Err("No timetable has been set for your class.");
                    return Ok(new
                    {
                        time_table = tt.days.SelectMany(d => d.Value.Select((sub, i) => new
                        {
                            day = d.Key,
                            period_no = i + 1,
                            subject = sub,
                            start_time = school.periods[i][0],
                            end_time = school.periods[i][1],
                            teacher = tt.subjects[sub][1]
                        }))
                    });
                case "student_history_attendance": return Attendance(s, school, F("duration"));
                case "live_class":
                    return Ok(new
                    {
                        path = baseUrl + "uploads/live_class/",
                        time_table = Live(s).Select(l => new
                        {
                            l.class_id,
                            s.section_id,
                            start_time = l.start,
                            end_time = l.end,
                            l.subject_id,
                            l.p_id,
                            status = IsLive(l) ? "Enter Class" : "Not Live",
                            l.subject,
                            s.section,
                            @class = s.@class,
                            l.teacher,
                            videoLink = l.video
                        })
                    });
                case "start_class":
                    var lc = Live(s).FirstOrDefault(l => l.p_id == F("p_id"));
                    if (lc == null) return Err("Class not found.");
                    if (!IsLive(lc)) return Err("This class is not live now.");
                    return Ok(new { }, "Welcome to " + lc.subject + ".");
                case "online_lessons":
                    var lo = Live(s).FirstOrDefault(l => l.p_id == F("p_id"));
                    if (lo == null) return Err("Class not found.");
                    return Ok(new
                    {
                        path = "uploads/online_lesson/",
                        online_lesson = lo.lessons.Select(x => new { x.work, time = Stamp(x.day, x.time), x.file, x.file_name })
                    });
                case "quiz_list":
                    foreach (var q in Quizzes(s).Where(q => q.start_time.StartsWith("+"))) // "+SECONDS": that long after the list is first asked
                        (q.start_time, q.end_time) = (Clock(q.start_time), Clock(q.end_time));
                    return Ok(new
                    {
                        quiz = Quizzes(s).Select(q => new
                        {
                            q.exam_id,
                            q.subject_id,
                            q.subject,
                            q.title,
                            marks = Num(q.questions.Sum(x => Dec(x.marks))),
                            q.start_time,
                            q.end_time,
                            q.quiz_type,
                            publish_date = Day(q.day),
                            status = submitted.Contains((q.exam_id, s.student_id)) ? "1" : "0",
                            q.question_shuffled,
                            q.answer_shuffled
                        })
                    });
                case "is_student_submit":
                case "quiz_questions":
                case "add_point":
                case "quiz_submit":
                    var quiz = Quizzes(s).FirstOrDefault(q => q.exam_id == F("exam_id"));
                    return quiz == null ? Err("Quiz not found.") : QuizCall(name, quiz, s);
                case "book_category":
                    return Ok(new
                    {
                        category = db.book_categories.Where(c => c.unit_id == s.unit_id).Select(c =>
                        {
                            var n = db.books.Count(b => b.category_id == c.id);
                            return new { c.id, c.name, status = n, count = n.ToString() };
                        })
                    });
                case "book_list":
                    var cat = F("category_id");
                    return Ok(new
                    {
                        path = "uploads/book_cover/",
                        book = Books(s).Where(b => cat == "0" || b.category_id.ToString() == cat).Select(b => new
                        {
                            b.id,
                            b.category_id,
                            b.title,
                            b.link,
                            author = b.author ?? "",
                            available_copy = Available(b).ToString(),
                            b.photo,
                            status = Latest(b.id, s)?.status.ToLower() ?? ""
                        })
                    });
                case "book_info":
                    var book = Books(s).FirstOrDefault(b => b.id.ToString() == F("book_id"));
                    if (book == null) return Err("Book not found.");
                    var r = Latest(book.id, s);
                    return Ok(new
                    {
                        book_info = new
                        {
                            id = book.id,
                            issue_date = Day(r?.issue_day),
                            request_date = Day(r?.request_day),
                            expiry_date = Day(r?.status == "Request" ? r.request_day + 3 : null),
                            return_date = Day(r?.return_day),
                            comments = r?.comments ?? ""
                        }
                    });
                case "issue_book":
                    var want = Books(s).FirstOrDefault(b => b.id.ToString() == F("book_id"));
                    if (want == null) return Err("Book not found.");
                    if (Latest(want.id, s)?.status is "Request" or "Issue") return Err("You have already requested or borrowed this book.");
                    if (Available(want) <= 0) return Err("No copy of this book is available now.");
                    db.book_requests.Add(new BookRequest
                    {
                        id = db.book_requests.Count + 1,
                        book_id = want.id,
                        student_id = s.student_id,
                        status = "Request",
                        request_day = (DateTime.Today - today).Days
                    });
                    return Ok(new { }, "Your request for \"" + want.title + "\" has been sent to the library.");
                case "book_issue_history":
                    return Ok(new
                    {
                        book_history = db.book_requests.Where(x => x.student_id == s.student_id).Select(x => new
                        {
                            x.id,
                            book_name = db.books.First(b => b.id == x.book_id).title,
                            issue_date = Day(x.issue_day),
                            request_date = Day(x.request_day),
                            expiry_date = Day(x.status == "Request" ? x.request_day + 3 : null),
                            return_date = Day(x.return_day),
                            x.comments,
                            x.status
                        })
                    });
                case "school_policy":
                    return Ok(new
                    {
                        school_policy = db.policies.Where(p => p.unit_id == s.unit_id).Select(p => new
                        {
                            p.id,
                            p.title,
                            p.description,
                            p.file,
                            fileview = p.file != ""
                        })
                    });
            }
            return Err("Unknown request: " + name);
        }

        string F(string key) => form?[key].ToString() ?? "";
        static object Err(string message) => new { status = "error", message };
        static Dictionary<string, object> Ok(object body, string message = "")
        {
            var d = new Dictionary<string, object> { ["status"] = "success", ["message"] = message };
            foreach (var p in body.GetType().GetProperties())
                d[p.Name] = p.GetValue(body);
            return d;
        }

        static string Now() => DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        static string Iso(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        string Day(int? day) => day == null ? "0000-00-00" : today.AddDays(day.Value).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        string Stamp(int day, string time) => Day(day) + " " + (time ?? "00:00:00");
        static decimal Dec(string s) => decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0;
        static string Num(decimal d) => d.ToString("0.##", CultureInfo.InvariantCulture);

        static IEnumerable<Post> For(List<Post> posts, Student s) => posts.Where(p => p.unit_id == s.unit_id && (p.class_id == null || p.class_id == s.class_id));
        static string Seen(Post p, Student s) => p.seen_by.Contains(s.student_id) ? "Yes" : "No";
        static int Unseen(List<Post> posts, Student s) => For(posts, s).Count(p => !p.seen_by.Contains(s.student_id));
        int WorkId(Post p, Student s) => p.id * 100 + db.students.IndexOf(s) + 1;

        object MarkSeen(List<Post> posts, string key, Student s, string what)
        {
            var p = For(posts, s).FirstOrDefault(x => x.id.ToString() == F(key));
            if (p == null) return Err(what + " not found.");
            p.seen_by.Add(s.student_id);
            return Ok(new { }, what + " marked as seen.");
        }

        object Login()
        {
            var unit = F("unit_id");
            var s = db.students.FirstOrDefault(x => x.student_id.Equals(F("email").Trim(), StringComparison.OrdinalIgnoreCase)
                && (unit == "" || unit == "0" || x.unit_id == unit));
            if (s == null) return Err("Student ID not found. Please check your Student ID and School Code.");
            if (s.password != F("password")) return Err("Incorrect password. Please try again.");
            var school = db.schools.First(x => x.unit_id == s.unit_id);
            var quiz = Quizzes(s).Count(q => IsOpen(q) && !submitted.Contains((q.exam_id, s.student_id)));
            return Ok(new
            {
                student = new
                {
                    s.student_id,
                    unit_name = school.name,
                    school.company_id,
                    school.logo,
                    s.unit_id,
                    s.name,
                    s.photo,
                    s.school_id,
                    @class = s.@class,
                    s.class_id,
                    s.section,
                    s.gender,
                    s.birth_date,
                    s.blood,
                    s.nationality,
                    homework = Unseen(db.homework, s),
                    circular = Unseen(db.circulars, s),
                    agenda = Unseen(db.agenda, s),
                    attendance = Present(s),
                    quiz
                },
                config_info = school.config,
                time = Now()
            }, "Login successful.");
        }

        object Forgot()
        {
            var unit = F("unit_id");
            var s = db.students.FirstOrDefault(x => x.student_id.Equals(F("student_id").Trim(), StringComparison.OrdinalIgnoreCase)
                && (unit == "" || unit == "0" || x.unit_id == unit));
            if (s == null) return Err("Student ID not found. Please check your Student ID and School Code.");
            var at = s.email.IndexOf('@');
            var hidden = s.email[0] + new string('*', Math.Max(at - 1, 0)) + s.email.Substring(at);
            return Ok(new { }, "Password reset instructions have been sent to " + hidden + ".");
        }

        object Feedback()
        {
            if (F("title").Trim() == "" || F("details").Trim() == "") return Err("Please fill in the title and the details.");
            feedback.Add(form.Keys.ToDictionary(k => k, k => F(k)));
            return Ok(new { }, "Thank you! Your feedback has been received (reference #" + feedback.Count + ").");
        }

        object Notices()
        {
            if (!db.schools.Any(x => x.unit_id == F("unit_id"))) return Err("Unknown school unit.");
            return Ok(new
            {
                notice = db.notices.Where(n => n.unit_id == F("unit_id")).Select(n => new
                {
                    n.id,
                    notice_title = n.title,
                    n.notice,
                    notice_type = n.type,
                    date = Day(n.day),
                    end_date = Day(n.end_day)
                })
            });
        }

        object Gallery()
        {
            if (!db.schools.Any(x => x.unit_id == F("unit_id"))) return Err("Unknown school unit.");
            return Ok(new
            {
                gallery = db.albums.Where(a => a.unit_id == F("unit_id")).Select(a => new
                {
                    a.id,
                    a.gallery_type,
                    a.type,
                    a.link,
                    a.pic,
                    a.title,
                    a.description,
                    class_gallery = a.classes.Select(c => new { class_id = c })
                })
            });
        }

        object Album()
        {
            var a = db.albums.FirstOrDefault(x => x.unit_id == F("unit_id") && x.id == F("gallery_id"));
            if (a == null) return Err("Album not found.");
            return Ok(new { album = a.photos.Select((p, i) => new { id = (i + 1).ToString(), gallery = a.id, pic = p }) });
        }

        object UploadHomework(Student s, School school)
        {
            var p = For(db.homework, s).FirstOrDefault(x => x.id.ToString() == F("work_id"));
            if (p == null) return Err("Homework not found.");
            if (!p.upload) return Err("This homework does not take uploads.");
            if (work.ContainsKey((p.id, s.student_id))) return Err("You have already submitted this homework.");
            if (p.due_day != null && DateTime.Now >= DateTime.Parse(Stamp(p.due_day.Value, p.due_time), CultureInfo.InvariantCulture))
                return Err("The due date has passed.");
            var file = form?.Files["userfile"];
            if (file == null || file.Length == 0) return Err("No file was received.");
            var bytes = new MemoryStream();
            file.CopyTo(bytes);
            var name = Path.GetFileName(file.FileName);
            var folder = "uploads/student_work/" + (school.system == "renlelio" ? s.unit_id + "/" : "");
            files[folder + WorkId(p, s) + Path.GetExtension(name)] = bytes.ToArray();
            work[(p.id, s.student_id)] = (name, DateTime.Now);
            return Ok(new { }, "Homework uploaded successfully.");
        }

        // Every school day (not a day off) in the range up to today is on time ("o") unless the
        // student's absences mark it late ("l") or absent ("a").
        List<(DateTime d, string s)> Days(Student s, School school, DateTime from)
        {
            var marks = s.absences.ToDictionary(m => today.AddDays(m.day), m => m.s);
            var list = new List<(DateTime, string)>();
            for (var d = from; d <= DateTime.Today; d = d.AddDays(1))
                if (!school.days_off.Contains(d.DayOfWeek.ToString()))
                    list.Add((d, marks.TryGetValue(d, out var m) ? m : "o"));
            return list;
        }

        // The attendance the app shows as "N%": the share of this month's school days so far on
        // which the student was present (on time or late), in per cent; 0 before the first one.
        int Present(Student s)
        {
            var t = DateTime.Today;
            var days = Days(s, db.schools.First(x => x.unit_id == s.unit_id), new DateTime(t.Year, t.Month, 1));
            return days.Count == 0 ? 0 : (int)Math.Round(100.0 * days.Count(x => x.s != "a") / days.Count);
        }

        object Attendance(Student s, School school, string duration)
        {
            var t = DateTime.Today;
            var from = duration switch
            {
                "month" => new DateTime(t.Year, t.Month, 1),
                "week" => t.AddDays(-(int)t.DayOfWeek),
                _ => t.AddDays(1 - (int.TryParse(duration, out var n) && n > 0 ? n : 30))
            };
            var days = Days(s, school, from);
            int on = days.Count(x => x.s == "o"), late = days.Count(x => x.s == "l");
            return Ok(new
            {
                attendance_from = from.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                attendance_to = t.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                total_days = days.Count,
                present = on + late,
                child_was_present_ontime = on,
                present_at_checkout = on + late,
                child_was_absent = days.Count - on - late,
                child_was_late = late,
                attendance = days.Select(x => new { d = x.d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), x.s })
            });
        }

        IEnumerable<LiveClass> Live(Student s) => db.live_classes.Where(l => l.unit_id == s.unit_id && l.class_id == s.class_id);
        static bool IsLive(LiveClass l)
        {
            var now = DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture);
            return string.CompareOrdinal(now, l.start) >= 0 && string.CompareOrdinal(now, l.end) < 0;
        }

        IEnumerable<Quiz> Quizzes(Student s) => db.quizzes.Where(q => q.unit_id == s.unit_id && q.class_id == s.class_id);
        bool IsOpen(Quiz q, bool orBefore = false) // orBefore: also before its start, as the app may open it and count down to it
        {
            var now = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            return today.AddDays(q.day) == DateTime.Today
                && (orBefore || string.CompareOrdinal(now, q.start_time) >= 0)
                && string.CompareOrdinal(now, q.end_time) < 0;
        }
        static string Clock(string plus) => DateTime.Now.AddSeconds(int.Parse(plus)).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
        static string Option(Question x, int i) => (int.Parse(x.id) * 10 + i + 1).ToString();

        object QuizCall(string name, Quiz q, Student s)
        {
            var done = submitted.Contains((q.exam_id, s.student_id));
            string Given(Question x) => answers.TryGetValue((q.exam_id, s.student_id, x.id), out var a) ? a : null;
            bool Right(Question x) => Given(x) == Option(x, x.answer);
            switch (name)
            {
                case "is_student_submit":
                    if (done) return Err("You have already submitted this quiz.");
                    return IsOpen(q, true) ? Ok(new { }, "You may start the quiz.") : Err("This quiz is not open now.");
                case "quiz_questions":
                    return Ok(new
                    {
                        questions = q.questions.Select(x => new
                        {
                            x.id,
                            quiz_id = q.exam_id,
                            q.exam_id,
                            e_type_id = "",
                            class_id = s.class_id,
                            s.section_id,
                            q.subject_id,
                            x.photo,
                            x.question,
                            question1 = x.paragraph,
                            x.time,
                            x.type,
                            x.marks,
                            answer = Option(x, x.answer),
                            useranswer = Given(x) ?? "0",
                            x.option_type,
                            x.choices,
                            options_ids = x.choices.Select((c, i) => Option(x, i)),
                            status = Right(x) ? "1" : "0"
                        })
                    });
                case "add_point":
                    if (done) return Err("This quiz has already been submitted.");
                    var x = q.questions.FirstOrDefault(y => y.id == F("question_id"));
                    if (x == null) return Err("Question not found.");
                    var choice = F("choice_id");
                    if (choice == "" || choice == "0") answers.Remove((q.exam_id, s.student_id, x.id));
                    else if (!x.choices.Select((c, i) => Option(x, i)).Contains(choice)) return Err("Unknown answer option.");
                    else answers[(q.exam_id, s.student_id, x.id)] = choice;
                    return Ok(new { }, "Answer saved.");
                default: // quiz_submit
                    if (done) return Err("You have already submitted this quiz.");
                    submitted.Add((q.exam_id, s.student_id));
                    var scored = Num(q.questions.Where(Right).Sum(y => Dec(y.marks)));
                    return Ok(new { }, "Quiz submitted. You scored " + scored + " out of " + Num(q.questions.Sum(y => Dec(y.marks))) + ".");
            }
        }

        IEnumerable<Book> Books(Student s) => db.books.Where(b => db.book_categories.Any(c => c.id == b.category_id && c.unit_id == s.unit_id));
        BookRequest Latest(int book, Student s) => db.book_requests.LastOrDefault(r => r.book_id == book && r.student_id == s.student_id);
        int Available(Book b) => b.copies - db.book_requests.Count(r => r.book_id == b.id && r.status == "Issue");
    }
}
