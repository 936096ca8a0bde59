/*
 * Maps the notice list response onto Noticboard items, each with an int id and string dates.
 * ProfileListModel has no JSON mapping and pairs a title and value with an icon.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sollaRia.Models
{
    public class Noticeboard_Model: Response
    {
        [JsonProperty(PropertyName = "notice")]
        public List<Noticboard> notice { get; set; }
    }

    public class Noticboard
    {
        /// <summary>
        /// id is an int, so a notice id that is not a whole number makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public int id { get; set; }

        [JsonProperty(PropertyName = "notice_title")]
        public string notice_title { get; set; }

        [JsonProperty(PropertyName = "notice")]
        public string notice { get; set; }

        [JsonProperty(PropertyName = "notice_type")]
        public string notice_type { get; set; }

        [JsonProperty(PropertyName = "date")]
        public string date { get; set; }

        [JsonProperty(PropertyName = "end_date")]
        public string end_date { get; set; }
    }

    /// <summary>
    /// Holds one label, one value and an ImageSource, with nothing read from JSON.
    /// </summary>
    public class ProfileListModel
    {
        public string Title { get; set; }
        public string Value { get; set; }
        public Xamarin.Forms.ImageSource IconSource { get; set; }
    }
}
