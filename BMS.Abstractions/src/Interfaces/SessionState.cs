/*
 * Session lifecycle values, written to and read from JSON as names rather than numbers.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Interfaces
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum SessionState
    {
        NotStarted,
        InProgress,
        Finished,
        Fail,
        Deleted
    }
}
