/*
 * Maps an attendance summary for a date range. The from and to bounds are strings, and the
 * counters for total days, present, on time, present at checkout, absent and late are integers. A
 * list of per-day entries uses the one-letter JSON keys d and s. AttendanceChartItem is a separate
 * date and integer value pair with no JSON mapping.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace sollaRia.Model
{
    public class JaltanexAttendanceHistory
    {
        /// <summary>
        /// Renaming these properties is harmless, but the attribute keys must stay d and s to match
        /// the payload.
        /// </summary>
        [JsonProperty("d")]
        public string Date { get; set; }

        [JsonProperty("s")]
        public string Status { get; set; }
    }

    public class JaltanexAttendance
    {
        [JsonProperty("attendance_from")]
        public string AttendanceFrom { get; set; }

        [JsonProperty("attendance_to")]
        public string AttendanceTo { get; set; }

        [JsonProperty("total_days")]
        public int TotalDays { get; set; }

        [JsonProperty("present")]
        public int Present { get; set; }

        [JsonProperty("child_was_present_ontime")]
        public int OnTime { get; set; }

        /// <summary>
        /// This property keeps its JSON key as its name, while the other counters are renamed.
        /// </summary>
        [JsonProperty("present_at_checkout")]
        public int present_at_checkout { get; set; }

        [JsonProperty("child_was_absent")]
        public int Absent { get; set; }

        [JsonProperty("child_was_late")]
        public int Late { get; set; }

        [JsonProperty("attendance")]
        public List<JaltanexAttendanceHistory> AttendanceHistory { get; set; }
    }

    public class AttendanceChartItem
    {
        public string Date { get; set; }
        public int Value { get; set; }
    }
}
