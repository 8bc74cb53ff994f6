/*
 * Data models serialized as JSON. PackEventNode carries one pack event as a state, a key and a
 * value, named state, key and value in JSON; the other node classes declare no members.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    /// <summary>
    /// One event of a pack, grouped by State in DataNode.EventDatas.
    /// </summary>
    public class PackEventNode
    {
        [JsonPropertyName("state")]
        public EventState State { get; set; }

        [JsonPropertyName("key")]
        public string Key { get; set; } = string.Empty;

        [JsonPropertyName("value")]
        public string Value { get; set; } = string.Empty;
    }

    public class EventNode { }

    public class UserNode { }

    public class BmsNode { }

    public class PackNode { }

    public class CustomerNode { }

    public class ExceptionNode { }

    public class RequestNode { }
}
