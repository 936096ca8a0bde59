/*
 * Maps the login response. On top of Status and Message it carries the student record, a
 * ConfigInfo block and the server time as a string.
 */
using Newtonsoft.Json;

namespace sollaRia.Models
{
    public class LoginModel: Response
    {
        [JsonProperty(PropertyName = "student")]
        public StudentModel student { get; set; }

        [JsonProperty(PropertyName = "config_info")]
        public ConfigInfo config_info { get; set; }

        [JsonProperty(PropertyName = "time")]
        public string ServerTime { get; set; }
    }

    /// <summary>
    /// Every setting here is read as a string. No parsing or checking of these values happens in
    /// this class.
    /// </summary>
    public class ConfigInfo
    {
        [JsonProperty(PropertyName = "circular")]
        public string circular { get; set; }

        [JsonProperty(PropertyName = "homework")]
        public string homework { get; set; }

        [JsonProperty(PropertyName = "agenda")]
        public string agenda { get; set; }

        [JsonProperty(PropertyName = "library")]
        public string library { get; set; }

        [JsonProperty(PropertyName = "exam")]
        public string exam { get; set; }
    }
}
