/*
 * Event state values, serialized by name; DataNode uses them as grouping keys.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum EventState
    {
        NORMAL,
        ALARM,
        PROTECTION,
        FAULT,
        UNDEFINED
    }
}
