/*
 * Holds the agenda data shapes. AgendaList maps one JSON agenda item onto C# properties through
 * Newtonsoft.Json attributes. Agenda_ViewModel holds display strings and works out a relative
 * "time ago" label from its own Date and Time. Agenda wraps a list of those view models, and the
 * two ObservableCollection subclasses put a Date or Title label on a set of them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Collections.ObjectModel;

namespace sollaRia.Models
{
    /// <summary>
    /// Where the attribute says so, the JSON key differs from the C# name: "title" fills subject
    /// and "circular" fills agenda_Detail. homework_id is an int, so an id that is not a whole
    /// number makes deserialization fail.
    /// </summary>
    public class AgendaList
    { 
        [JsonProperty(PropertyName = "id")]
        public int homework_id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string subject { get; set; }

        [JsonProperty(PropertyName = "text_type")]
        public string text_type { get; set; }

        [JsonProperty(PropertyName = "circular")]
        public string agenda_Detail { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string date { get; set; }

        [JsonProperty(PropertyName = "file")]
        public string agenda_file { get; set; }

        [JsonProperty(PropertyName = "allowUpload")]
        public string allowUpload { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string time { get; set; }

        [JsonProperty(PropertyName = "seen_status")]
        public string seen_status { get; set; }

        [JsonProperty(PropertyName = "file_name")]
        public string file_name { get; set; }
    }

    public class Agenda_ViewModel
    {
        public string id { get; set; }
        public string text_type { get; set; }
        public string newone { get; set; }

        public bool hasAttachment { get; set; }


        public string Date { get; set; }

        /// <summary>
        /// sortDate is the only typed date here; Date and Time are plain strings that TimeAgo
        /// parses on each read.
        /// </summary>
        public DateTime sortDate { get; set; }

        public string Date1 { get; set; }

        public string Text { get; set; }

        public string Title { get; set; }

        public string file { get; set; }
        public string file_name { get; set; }

        public string Time { get; set; }

        /// <summary>
        /// Computed afresh on every read from Date, Time and the device clock. Date must be
        /// yyyy-MM-dd and Time must be HH:mm:ss, or ParseExact throws a FormatException.
        /// </summary>
        public string TimeAgo
        {
            get
            {
                // Only an item dated today gets a relative label. The plain string compare means
                // any other Date, null included, takes the clock-time branch.
                if (DateTime.Now.ToString("yyyy-MM-dd") == Date)
                {
                    int MinutesAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalMinutes;
                    int hoursAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalHours;
                    int secondsAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalSeconds;
                    // Thresholds are strict and the int casts truncate. 7300 s gives "2 hours ago"
                    // and 5400 s gives "1 hour ago". Exactly 3600 s falls to the minute branch as
                    // "60 minutes ago", and 90 s gives "1 minute ago".
                    if (secondsAgo > 3600)
                    {
                        if (hoursAgo > 1)
                        {
                            return string.Format("{0} hours ago", hoursAgo);
                        }
                        return string.Format("{0} hour ago", hoursAgo);
                    }
                    else if (secondsAgo > 60)
                    {
                        if (MinutesAgo > 1)
                        {
                            return string.Format("{0} minutes ago", MinutesAgo);
                        }
                        return string.Format("{0} minute ago", MinutesAgo);
                    }
                    else if (secondsAgo > 15)
                    {
                        return string.Format("{0} seconds ago", secondsAgo);
                    }

                    // Reached at 15 s or less, and also when Time is later than now, since a
                    // negative difference passes no test.
                    return "now";
                }
                else
                {
                    // Older items show only the time of day in 12-hour form, so 14:05:00 becomes
                    // 02:05 PM. The AM/PM marker follows the current culture.
                    return DateTime.ParseExact(Time, "HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("hh:mm tt");
                }
            }
        }
    }

    public class Agenda
    {
        public List<Agenda_ViewModel> Data { get; set; }
    }

    /// <summary>
    /// Puts a Date label on a collection of view models that raises change notifications.
    /// TitlesAgenda_Model does the same with a Title.
    /// </summary>
    public class GroupedAgenda_Model : ObservableCollection<Agenda_ViewModel>
    {
        public string Date { get; set; }
    }
    public class TitlesAgenda_Model : ObservableCollection<Agenda_ViewModel>
    {
        public string Title { get; set; }
    }
}
