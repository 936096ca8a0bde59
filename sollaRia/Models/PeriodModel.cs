/*
 * Maps the timetable response, which has two separate lists. Periods come from "periods_list",
 * with number and start/end times as strings. Days come from "week_list" as id and name pairs.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sollaRia.Models
{
    public class DaysPeriods_Model: Response
    {
        /// <summary>
        /// The C# name timeLists differs from the JSON key "periods_list", so the attribute is what
        /// links them.
        /// </summary>
        [JsonProperty(PropertyName = "periods_list")]
        public List<DaysPeriods_List> timeLists { get; set; }

        [JsonProperty(PropertyName = "week_list")]
        public List<Week_List> week_list { get; set; }
    }

    public class Week_List
    {
        [JsonProperty(PropertyName = "id")]
        public int id { get; set; }
        [JsonProperty(PropertyName = "day")]
        public string day { get; set; }
    }

    public class DaysPeriods_List
    {
        [JsonProperty(PropertyName = "id")]
        public int id { get; set; }

        [JsonProperty(PropertyName = "period_no")]
        public int period_no { get; set; }

        [JsonProperty(PropertyName = "start_time")]
        public string start_time { get; set; }

        [JsonProperty(PropertyName = "end_time")]
        public string end_time { get; set; }
    }
}
