/*
 * Maps the FAQ response: Status and Message from Response, plus a list of entries read from short
 * "q" and "a" keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace sollaRia.Models
{
    public class FaqModel: Response
    {
        [JsonProperty(PropertyName = "app_faq")]
        public List<Faq> app_faq { get; set; }
    }

    public class Faq
    {
        [JsonProperty(PropertyName = "q")]
        public string question { get; set; }

        [JsonProperty(PropertyName = "a")]
        public string answer { get; set; }
    }
}
