/*
 * Pack message holding its data nodes alongside parameter, state and event dictionaries of the
 * same types that DataNode.FillDatas produces.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class PackInformationModel : ModelBase
    {
        [JsonPropertyName("data")]
        public ICollection<DataNode> Data { get; set; }

        [JsonPropertyName("parameterDatas")]
        public Dictionary<string, object> ParameterDatas { get; set; }

        [JsonPropertyName("stateDatas")]
        public Dictionary<string, string> StateDatas { get; set; }

        [JsonPropertyName("eventDatas")]
        public Dictionary<EventState, Dictionary<string, string>> EventDatas { get; set; }
    }
}
