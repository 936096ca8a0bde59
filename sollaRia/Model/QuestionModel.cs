/*
 * Shapes a quiz question response: a Response-derived list of Question records. Each record holds
 * its ids, text, photo, time, type, marks, the correct answer, the user's answer, option texts
 * with their ids, and review and done flags. Question implements INotifyPropertyChanged, but none
 * of its setters raises the event. Bindings are notified only when OnPropertyChanged is called
 * explicitly.
 */
using System.Collections.Generic;
using System.ComponentModel;
using sollaRia.Models;

namespace sollaRia.Model
{
    public class QuestionModel : Response
    {
        public List<Question> questions { get; set; }
    }

    public class Question : INotifyPropertyChanged
    {
        public string id { get; set; }

        public string quiz_id { get; set; }

        public string exam_id { get; set; }

        public string e_type_id { get; set; }

        public string class_id { get; set; }

        public string section_id { get; set; }

        public string subject_id { get; set; }

        public string photo { get; set; }

        public string question { get; set; }

        public string question1 { get; set; }

        public string time { get; set; }

        public string type { get; set; }

        public string marks { get; set; }

        public string answer { get; set; }

        /// <summary>
        /// The user's answer sits beside the correct answer as a string; this class does not
        /// compare the two.
        /// </summary>
        public string useranswer { get; set; }

        public string option_type { get; set; }

        /// <summary>
        /// choices and options_ids are separate lists. Nothing here keeps their lengths or order
        /// matched, so code that pairs them by index must check both.
        /// </summary>
        public List<string> choices { get; set; }

        public List<string> options_ids { get; set; }

        public bool review { get; set; }

        public bool Done { get; set; }

        public string status { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
