/*
 * Maps the live class response from JSON with Newtonsoft.Json: a path string and the time_table
 * array. Each TimeTableList row reads class, section, start and end times, subject, teacher,
 * status and video link through named JSON keys. Time, Subject and statuses have no attribute and
 * are filled separately.
 */
using System.Collections.Generic;
using sollaRia.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace sollaRia.Model
{
    public class LiveClassModel : Response
    {
        [JsonProperty("path")]
        public string path { get; set; }

        /// <summary>
        /// The JSON key time_table differs from the property name, so this attribute is what fills
        /// timetable.
        /// </summary>
        [JsonProperty("time_table")]
        public List<TimeTableList> timetable { get; set; }

    }
    public class TimeTableList
    {
        [JsonProperty("class_id")]
        public string class_id { get; set; }

        [JsonProperty("section_id")]
        public string section_id { get; set; }

        [JsonProperty("start_time")]
        public string start_time { get; set; }

        [JsonProperty("end_time")]
        public string end_time { get; set; }
        public string Time { get; set; }

        [JsonProperty("subject_id")]
        public string subject_id { get; set; }

        [JsonProperty("p_id")]
        public string p_id { get; set; }

        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("subject")]
        public string subject { get; set; }
        /// <summary>
        /// Subject differs from subject only in case; the attribute on subject binds the JSON key
        /// to the lower-case property.
        /// </summary>
        public string Subject { get; set; }

        [JsonProperty("section")]
        public string section { get; set; }

        /// <summary>
        /// class is a C# keyword, so the property is named classs and the attribute maps the JSON
        /// key class onto it.
        /// </summary>
        [JsonProperty("class")]
        public string classs { get; set; }

        [JsonProperty("teacher")]
        public string teacher { get; set; }

        /// <summary>
        /// Holds an image rather than text and has no JSON key.
        /// </summary>
        public ImageSource statuses { get; set; }

        [JsonProperty("videoLink")]
        public string videoLink { get; set; }

    }
}
