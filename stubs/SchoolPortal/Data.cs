// Stands in for the school portal's database: the records of data.json, loaded once per run;
// what requests change is kept in these objects (and in Portal's maps) until the server stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace SchoolPortal
{
    public class School
    {
        public string code, system, unit_id, company_id, name, logo;
        public Dictionary<string, string> config;
        public List<string> days_off;
        public List<string[]> periods;
    }
    public class Student
    {
        public string student_id, password, unit_id, name, photo, school_id, @class, class_id, section, section_id, gender, birth_date, blood, nationality, email;
        public List<Mark> absences = new();
    }
    public class Mark
    {
        public int day;
        public string s;
    }
    public class Attachment
    {
        public string file, file_name;
    }
    // A circular, homework or agenda item; class_id null means the whole school.
    public class Post
    {
        public int id, day;
        public int? due_day;
        public string unit_id, class_id, title, text, text_type, type, time, due_time, file = "", file_name = "", remarks = "";
        public bool upload;
        public List<Attachment> attachments;
        public HashSet<string> seen_by = new();
    }
    public class Notice
    {
        public int id, day, end_day;
        public string unit_id, title, type, notice;
    }
    public class Timetable
    {
        public string unit_id, class_id;
        public Dictionary<string, string[]> subjects;
        public Dictionary<string, List<string>> days;
    }
    public class Lesson
    {
        public int day;
        public string work, time, file = "", file_name = "";
    }
    public class LiveClass
    {
        public string p_id, unit_id, class_id, subject, subject_id, teacher, start, end, video = "";
        public List<Lesson> lessons = new();
    }
    public class Question
    {
        public string id, question, paragraph = "", type = "", option_type, photo = "", time, marks;
        public List<string> choices;
        public int answer;
    }
    public class Quiz
    {
        public string exam_id, unit_id, class_id, subject_id, subject, title, start_time, end_time, quiz_type, question_shuffled, answer_shuffled;
        public int day;
        public List<Question> questions;
    }
    public class Category
    {
        public int id;
        public string unit_id, name;
    }
    public class Book
    {
        public int id, category_id, copies;
        public string title, author, photo = "", link = "";
    }
    public class BookRequest
    {
        public int id, book_id;
        public string student_id, status, comments = "";
        public int? request_day, issue_day, return_day;
    }
    public class Policy
    {
        public int id;
        public string unit_id, title, description, file = "";
    }
    public class Album
    {
        public string id, unit_id, gallery_type, type, link = "", title, description, pic = "";
        public List<string> classes = new(), photos = new();
    }
    public class Faq
    {
        public string q, a;
    }

    public class Data
    {
        public List<School> schools;
        public List<Student> students;
        public List<Post> circulars, homework, agenda;
        public List<Notice> notices;
        public List<Timetable> timetables;
        public List<LiveClass> live_classes;
        public List<Quiz> quizzes;
        public List<Category> book_categories;
        public List<Book> books;
        public List<BookRequest> book_requests;
        public List<Policy> policies;
        public List<Album> albums;
        public List<Faq> faqs;

        public static Data Load(string path) =>
            JsonSerializer.Deserialize<Data>(File.ReadAllText(path),
                new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true });
    }
}
