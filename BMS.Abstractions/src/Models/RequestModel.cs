/*
 * Message envelope that pairs a request node with its response node on top of the base fields.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class RequestModel : ModelBase
    {
        [JsonPropertyName("request")]
        public RequestNode Request { get; set; }

        [JsonPropertyName("response")]
        public ResponseNode Response { get; set; }
    }
}
