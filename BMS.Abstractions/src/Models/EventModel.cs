/*
 * Message envelope that adds a single event node to the shared base fields.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class EventModel : ModelBase
    {
        [JsonPropertyName("event")]
        public EventNode Event { get; set; }
    }
}
