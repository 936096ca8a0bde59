/*
 * Maps the response listing school codes. Each entry carries a code, a url, a system value and a
 * unit id, all read as strings.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sollaRia.Models
{
    public class SchoolCodeModel : Response
    {
        /// <summary>
        /// The C# name differs from the JSON key "list", so the attribute links them.
        /// </summary>
        [JsonProperty(PropertyName = "list")]
        public List<SchoolCode> schoolCodes { get; set; }
    }

    /// <summary>
    /// unit_id is kept as a string, so no number conversion happens during deserialization.
    /// </summary>
    public class SchoolCode
    {
        [JsonProperty(PropertyName = "code")]
        public string code { get; set; }

        [JsonProperty(PropertyName = "url")]
        public string url { get; set; }

        [JsonProperty(PropertyName = "system")]
        public string system { get; set; }

        [JsonProperty(PropertyName = "unit_id")]
        public string unit_id { get; set; }
    }
}
