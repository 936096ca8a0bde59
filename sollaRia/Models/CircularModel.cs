/*
 * Holds the circular data shapes. Circular_Model gets Status and Message from Response and adds a
 * Path plus the list of CircularList items. Each item carries one file and file_name, and it can
 * also carry a list of CircularAttachment entries. Circular_ViewModel holds the display values,
 * including colours and a tile image, and derives a relative time label from its Date and Time.
 * Circular wraps a list of view models, and the two ObservableCollection subclasses put a Date or
 * Title on a group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace sollaRia.Models
{
    public class Circular_Model: Response
    {

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        /// <summary>
        /// The key "circular" names this array, while inside each CircularList the same key names a
        /// string field.
        /// </summary>
        [JsonProperty(PropertyName = "circular")]
        public List<CircularList> circularLists { get; set; }
    }

    public class CircularList
    {
        [JsonProperty(PropertyName = "text_type")]
        public string text_type { get; set; }
        [JsonProperty(PropertyName = "seen_status")]
        public string seen_status { get; set; }
        /// <summary>
        /// circular_id is an int, so an id that is not a whole number stops deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int circular_id { get; set; }

        [JsonProperty(PropertyName = "circular")]
        public string circular { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string type { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string title { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string created_date { get; set; }

        [JsonProperty(PropertyName = "due_date")]
        public string due_date { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string time { get; set; }

        [JsonProperty(PropertyName = "file")]
        public string file { get; set; }

        [JsonProperty(PropertyName = "file_name")]
        public string file_name { get; set; }

        /// <summary>
        /// When the key is missing from the JSON, this list stays null, not empty.
        /// </summary>
        [JsonProperty(PropertyName = "circular_attachment")]
        public List<CircularAttachment> circular_attachment { get; set; }
    }

    public class CircularAttachment
    {
        [JsonProperty(PropertyName = "file")]
        public string file { get; set; }

        [JsonProperty(PropertyName = "file_name")]
        public string file_name { get; set; }
    }

    /// <summary>
    /// Only sortDate is typed; DueDate, Date, Time and the colour fields are strings.
    /// circular_attachment reuses the JSON attachment type as it is.
    /// </summary>
    public class Circular_ViewModel
    {
        public string text_type { get; set; }
        public string id { get; set; }
        public List<CircularAttachment> circular_attachment { get; set; }
        public string file { get; set; }
        public string fileName { get; set; }
        public string newone { get; set; }
        public string type { get; set; }
        public string DueDate { get; set; }
        public string BGcolor { get; set; }
        public string TEXTcolor { get; set; }
        public bool hasAttachment { get; set; }
        public DateTime sortDate { get; set; }
        public string Date { get; set; }
        public string Date1 { get; set; }
        public string Text { get; set; }
        public string Title { get; set; }
        public ImageSource TileImage { get; set; }
        public string Time { get; set; }

        /// <summary>
        /// Built on every read from Date (yyyy-MM-dd), Time (HH:mm:ss) and the device clock.
        /// ParseExact throws a FormatException on any other shape.
        /// </summary>
        public string TimeAgo
        {
            get
            {
                // A relative label is given only when Date equals today's date string. Any other
                // value, null included, takes the time-of-day branch.
                if (DateTime.Now.ToString("yyyy-MM-dd") == Date)
                {
                    int MinutesAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalMinutes;
                    int hoursAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalHours;
                    int secondsAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalSeconds;
                    // The compares are strict and the casts truncate. 7300 s gives "2 hours ago"
                    // and 5400 s gives "1 hour ago". Exactly 3600 s gives "60 minutes ago", and 61
                    // s gives "1 minute ago".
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

                    // Reached at 15 s or less, and also for a Time later than now, whose negative
                    // difference passes no test.
                    return "now";
                }
                else
                {
                    // Items not dated today show only the time of day, so 09:30:00 becomes 09:30
                    // AM, with the marker taken from the current culture.
                    return DateTime.ParseExact(Time, "HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("hh:mm tt");
                }
            }
        }
    }

    public class Circular
    {
        public List<Circular_ViewModel> Data { get; set; }
    }

    /// <summary>
    /// Puts a Date header on a notifying collection of view models. TitlesCircular_Model does the
    /// same with a Title.
    /// </summary>
    public class GroupedCircular_Model : ObservableCollection<Circular_ViewModel>
    {
        public string Date { get; set; }
    }
    public class TitlesCircular_Model : ObservableCollection<Circular_ViewModel>
    {
        public string Title { get; set; }
    }

}
