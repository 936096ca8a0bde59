/*
 * Base class whose Status and Message every derived response model inherits from the "status" and
 * "message" keys.
 */
using Newtonsoft.Json;

namespace sollaRia.Models
{
    public class Response
    {
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }
    }
}
