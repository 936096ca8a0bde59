/*
 * Holds the homework shapes. HomeWork_Model adds a Path and the HomeWorkList items to the shared
 * Status and Message. HomeWork_ViewModel holds display values: upload details, remarks, bool flags
 * and a derived relative time. HomeWorks wraps a list of view models, and the two
 * ObservableCollection subclasses put a Date or Title label on a group.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace sollaRia.Models
{
    public class HomeWork_Model: Response
    {
        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "homework")]
        public List<HomeWorkList> homeWorkLists { get; set; }
    }

    /// <summary>
    /// Each item has two int ids, id and work_id, so either one being non-numeric stops
    /// deserialization. The key "circular" fills homework_Detail and "title" fills subject.
    /// </summary>
    public class HomeWorkList
    {
        [JsonProperty(PropertyName = "text_type")]
        public string text_type { get; set; }

        [JsonProperty(PropertyName = "id")]
        public int homework_id { get; set; }

        [JsonProperty(PropertyName = "work_id")]
        public int work_id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string subject { get; set; }

        [JsonProperty(PropertyName = "circular")]
        public string homework_Detail { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string date { get; set; }

        [JsonProperty(PropertyName = "due_date")]
        public string due_date { get; set; }

        [JsonProperty(PropertyName = "file")]
        public string homework_file { get; set; }

        /// <summary>
        /// allowUpload is a string here, but in HomeWork_ViewModel it is a bool, so turning one
        /// into the other takes an explicit conversion.
        /// </summary>
        [JsonProperty(PropertyName = "allowUpload")]
        public string allowUpload { get; set; }

        /// <summary>
        /// The JSON key "homework_upload_date" maps to a differently ordered C# name.
        /// </summary>
        [JsonProperty(PropertyName = "homework_upload_date")]
        public string uploaded_homework_date { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string time { get; set; }

        [JsonProperty(PropertyName = "seen_status")]
        public string seen_status { get; set; }

        [JsonProperty(PropertyName = "file_name")]
        public string file_name { get; set; }

        [JsonProperty(PropertyName = "remarks")]
        public string remarks { get; set; }
    }

    /// <summary>
    /// Unlike HomeWorkList, the ids here are strings and allowUpload is a bool.
    /// homework_upload_file has no counterpart in the JSON item.
    /// </summary>
    public class HomeWork_ViewModel
    {
        public string text_type { get; set; }

        public string homework_id { get; set; }

        public string remarks { get; set; }

        public bool allowDownload { get; set; }  

        public string work_id { get; set; }

        public string homework_upload_date { get; set; }

        public string homework_upload_file { get; set; }

        public string newone { get; set; }

        public bool hasAttachment { get; set; }

        public bool allowUpload { get; set; }

        public string Date { get; set; }

        public DateTime sortDate { get; set; }

        public string Date1 { get; set; }

        public string Text { get; set; }

        public string Title { get; set; }

        public string DueDate { get; set; }

        public string file { get; set; }
        public string fileName { get; set; }

        public string Time { get; set; }

        /// <summary>
        /// Computed on every read from Date, Time and the device clock. Date must be yyyy-MM-dd and
        /// Time must be HH:mm:ss, or ParseExact throws a FormatException.
        /// </summary>
        public string TimeAgo
        {
            get
            {
                // Only an item dated today gets a relative label. The exact string compare sends
                // any other Date, null included, to the time-of-day branch.
                if (DateTime.Now.ToString("yyyy-MM-dd") == Date)
                {
                    int MinutesAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalMinutes;
                    int hoursAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalHours;
                    int secondsAgo = (int)(DateTime.Now - DateTime.ParseExact(Date + " " + Time, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture)).TotalSeconds;
                    // The compares are strict and the int casts truncate. 7300 s gives "2 hours
                    // ago" and 5400 s gives "1 hour ago". Exactly 3600 s becomes "60 minutes ago",
                    // and 120 s becomes "2 minutes ago".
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

                    // Covers 15 s or less, and also a Time later than now, since the negative
                    // difference passes no test.
                    return "now";
                }
                else
                {
                    // Other days show just the time of day in 12-hour form, so 18:45:00 becomes
                    // 06:45 PM, with the culture's AM/PM marker.
                    return DateTime.ParseExact(Time, "HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture).ToString("hh:mm tt");
                }
            }
        }
    }

    public class HomeWorks
    {
        public List<HomeWork_ViewModel> Data { get; set; }
    }

    /// <summary>
    /// Puts a Date label on a notifying collection of homework view models. TitlesHomeWork_Model
    /// does the same with a Title.
    /// </summary>
    public class GroupedHomeWork_Model : ObservableCollection<HomeWork_ViewModel>
    {
        public string Date { get; set; }
    }
    public class TitlesHomeWork_Model : ObservableCollection<HomeWork_ViewModel>
    {
        public string Title { get; set; }
    }

}
