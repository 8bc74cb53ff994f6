/*
 * Outcome of a message, serialized by name.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum StateType
    {
        EXCEPTION,
        SUCCESS
    }
}
