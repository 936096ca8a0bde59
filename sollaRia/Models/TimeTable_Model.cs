/*
 * Binds a timetable response, a Response subclass, by mapping the time_table array onto timeLists.
 * Each TimeTable_List row gives a day, an integer period number, a subject, a teacher and start
 * and end times. The times stay strings, so any ordering or time arithmetic needs parsing by the
 * reader.
 */
using System.Collections.Generic;
using sollaRia.Models;

namespace sollaRia.Models
{
    public class TimeTable_Model: Response
    {
        [Newtonsoft.Json.JsonProperty("time_table")]
        public List<TimeTable_List> timeLists { get; set; }
    }

    public class TimeTable_List 
    {
        [Newtonsoft.Json.JsonProperty("day")]
        public string day { get; set; }
        
         /// <summary>
         /// period_no is the only integer here, so a null or non-numeric value in the payload fails
         /// deserialization.
         /// </summary>
         [Newtonsoft.Json.JsonProperty("period_no")]
           public int period_no { get; set; }
           
         [Newtonsoft.Json.JsonProperty("subject")]
           public string subject { get; set; }
           
         [Newtonsoft.Json.JsonProperty("start_time")]
           public string start_time { get; set; }
           
         [Newtonsoft.Json.JsonProperty("end_time")]
           public string end_time { get; set; }
           
         [Newtonsoft.Json.JsonProperty("teacher")]
           public string teacher { get; set; }
    }
}
