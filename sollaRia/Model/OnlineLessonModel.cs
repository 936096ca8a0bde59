/*
 * Shapes the online lesson response: a path string and a list of lessons. Each lesson has work
 * text, time, file, file name and a file image string.
 */
using System.Collections.Generic;
using sollaRia.Models;

namespace sollaRia.Model
{
    public class OnlineLessonModel : Response
    {
        public string path { get; set; }
        public List<OnlineLessonList> online_lesson { get; set; }
    }
    public class OnlineLessonList
    {
        public string work { get; set; }

        public string time { get; set; }

        public string file { get; set; }

        public string file_name { get; set; }

        public string fileimage { get; set; }
    }
}
