/*
 * Holds the dashboard shapes. DashboardModel adds the server time and a DashboardInfo block of
 * per-feature counts to the shared Status and Message. DashboardListModel has no JSON attributes
 * and holds its own set of five counts.
 */
using Newtonsoft.Json;
using Xamarin.Forms;

namespace sollaRia.Models
{
    public class DashboardListModel
    {
        public int MyAgendaCount { get; set; }
        public int MyHomeworkCount { get; set; }
        public int MyCircularCount { get; set; }
        public int PresentAttendanceCount { get; set; }
        public int QuizCount { get; set; }
    }
    public class DashboardModel: Response
    {
        [JsonProperty(PropertyName = "dashboard_info")]
        public DashboardInfo dashboard { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string ServerTime { get; set; }
    }

    public class DashboardInfo
    {
        /// <summary>
        /// student_id is read as a string, but the four counts are ints, so a count that is not a
        /// whole number makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "student_id")]
        public string student_id { get; set; }

        [JsonProperty(PropertyName = "homework")]
        public int homework { get; set; }

        [JsonProperty(PropertyName = "circular")]
        public int circular { get; set; }

        [JsonProperty(PropertyName = "agenda")]
        public int agenda { get; set; }

        [JsonProperty(PropertyName = "attendance")]
        public int attendance { get; set; }
    }

}
