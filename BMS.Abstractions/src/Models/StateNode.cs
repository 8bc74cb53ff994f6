/*
 * Key and text value pair; both default to empty strings rather than null.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class StateNode
    {
        [JsonPropertyName("key")]
        public string Key { get; set; } = string.Empty;

        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;
    }
}
