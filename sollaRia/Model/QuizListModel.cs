/*
 * Maps the quiz list response with Newtonsoft.Json: a Response-derived list of QuizList rows. Each
 * row has exam and subject ids, subject, title, marks, start and end times, quiz type, publish
 * date, status and shuffle settings, all as strings.
 */
using System.Collections.Generic;
using sollaRia.Models;
using Newtonsoft.Json;

namespace sollaRia.Model
{
    public class QuizListModel : Response
    {
        public List<QuizList> quiz { get; set; }
    }

    public class QuizList
    {

        [JsonProperty("exam_id")]
        public string exam_id { get; set; }

        [JsonProperty("subject_id")]
        public string subject_id { get; set; }

        /// <summary>
        /// Subject, Title and Marks are capitalised in C#; their attributes bind them to the
        /// lower-case JSON keys.
        /// </summary>
        [JsonProperty("subject")]
        public string Subject { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("marks")]
        public string Marks { get; set; }

        [JsonProperty("start_time")]
        public string start_time { get; set; }

        [JsonProperty("end_time")]
        public string end_time { get; set; }

        [JsonProperty("quiz_type")]
        public string quiz_type { get; set; }

        [JsonProperty("publish_date")]
        public string publish_date { get; set; }

        [JsonProperty("status")]
        public string status { get; set; }

        /// <summary>
        /// The shuffle settings are strings, so callers compare text rather than test a bool.
        /// </summary>
        [JsonProperty("question_shuffled")]
        public string question_shuffled { get; set; }

        [JsonProperty("answer_shuffled")]
        public string answer_shuffled { get; set; }

        /// <summary>
        /// Option has no attribute, so it gets a value only from a JSON key that matches its name
        /// or from code.
        /// </summary>
        public string Option { get; set; }
    }
}
