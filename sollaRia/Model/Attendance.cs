/*
 * Maps attendance JSON onto typed objects. The Attendance root holds a TotalAttendance block of
 * four integer counts and a list of AttendanceHistory rows. JsonProperty attributes turn each
 * snake_case key into a readable property name. GroupedAttendanceHistoryModel is a separate
 * observable collection of ListViewItemWithDate items labelled with two date strings, with no JSON
 * mapping of its own.
 */
using System.Collections.Generic;
using sollaRia.Models;
using Newtonsoft.Json;
using Syncfusion.SfDataGrid.XForms;

namespace sollaRia.Model
{
    public class TotalAttendance
    {
        /// <summary>
        /// The h_ and s_ key prefixes become Home and School in the property names. These counts
        /// are ints, so a non-numeric or null JSON value makes Newtonsoft deserialization throw
        /// instead of defaulting to zero.
        /// </summary>
        [JsonProperty("h_not_pick")]
        public int NotPickedFromHome { get; set; }

        [JsonProperty("h_pick")]
        public int PickedFromHome { get; set; }

        [JsonProperty("s_not_pick")]
        public int NotPickedFromSchool { get; set; }

        [JsonProperty("s_pick")]
        public int PickedFromSchool { get; set; }
    }

    public class AttendanceHistory
    {
        /// <summary>
        /// Every history field, including times, statuses, locations and gate values, is kept as a
        /// string, so parsing and formatting fall to whoever reads it.
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("h_pick_time")]
        public string HomePickTime { get; set; }

        [JsonProperty("h_drop_time")]
        public string HomeDropTime { get; set; }

        [JsonProperty("s_pick_time")]
        public string SchoolPickTime { get; set; }

        [JsonProperty("s_drop_time")]
        public string SchoolDropTime { get; set; }

        [JsonProperty("h_pick_status")]
        public string HomePickStatus { get; set; }

        [JsonProperty("h_drop_status")]
        public string HomeDropStatus { get; set; }

        [JsonProperty("s_pick_status")]
        public string SchoolPickStatus { get; set; }

        [JsonProperty("s_drop_status")]
        public string SchoolDropStatus { get; set; }

        [JsonProperty("home_pick_location")]
        public string HomePickLocation { get; set; }

        [JsonProperty("school_pick_location")]
        public string SchoolPickLocation { get; set; }

        [JsonProperty("school_drop_location")]
        public string SchoolDropLocation { get; set; }

        [JsonProperty("home_drop_location")]
        public string HomeDropLocation { get; set; }

        [JsonProperty("check_in")]
        public string CheckIn { get; set; }

        [JsonProperty("in_gate")]
        public string InGate { get; set; }

        [JsonProperty("check_out")]
        public string CheckOut { get; set; }

        [JsonProperty("out_gate")]
        public string OutGate { get; set; }
    }

    //Grouping
    public class GroupedAttendanceHistoryModel : System.Collections.ObjectModel.ObservableCollection<ListViewItemWithDate>
    {
        /// <summary>
        /// These two strings sit beside the items inherited from ObservableCollection, which raises
        /// change notifications as items are added or removed.
        /// </summary>
        public string Date { get; set; }
        public string UnformattedDate { get; set; }
    }

    public class Attendance
    {
        /// <summary>
        /// A key missing from the JSON leaves its property at its default, so TotalAttendance or
        /// the history list can be null.
        /// </summary>
        [JsonProperty("total_attendance")]
        public TotalAttendance TotalAttendance { get; set; }

        [JsonProperty("attendance_history")]
        public List<AttendanceHistory> AttendanceHistory { get; set; }
    }
}
