/*
 * One pack's raw parameter, state and event lists, which FillDatas flattens into key-to-value
 * dictionaries. Spaces in keys become underscores, parameters keep their typed value, and events
 * are grouped by EventState into one dictionary per state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class DataNode
    {
        [JsonPropertyName("packid")]
        public int? PackId { get; set; }

        [JsonPropertyName("parameters")]
        public ICollection<ParameterNode> Parameters { get; set; }

        [JsonPropertyName("states")]
        public ICollection<StateNode> States { get; set; }

        [JsonPropertyName("events")]
        public ICollection<PackEventNode> Events { get; set; }

        [JsonPropertyName("parameterDatas")]
        public Dictionary<string, object> ParameterDatas { get; set; }

        [JsonPropertyName("stateDatas")]
        public Dictionary<string, string> StateDatas { get; set; }

        [JsonPropertyName("eventDatas")]
        public Dictionary<EventState, Dictionary<string, string>> EventDatas { get; set; }

        /// <summary>
        /// "Cell Voltage" becomes "Cell_Voltage"; a null key throws here.
        /// </summary>
        private static string GetKey(string key) => key.Replace(" ", "_");

        /// <summary>
        /// Each dictionary is rebuilt only when its source list is non-null, otherwise the earlier
        /// value stays. Two items whose keys match after replacement, such as "a b" and "a_b", make
        /// the dictionary constructor throw.
        /// </summary>
        public void FillDatas()
        {
            if (Parameters != null)
                ParameterDatas = new Dictionary<string, object>(Parameters.Select(i => new KeyValuePair<string, object>(GetKey(i.Key), i.GetValue())));

            if (States != null)
                StateDatas = new Dictionary<string, string>(States.Select(i => new KeyValuePair<string, string>(GetKey(i.Key), i.Value)));

            if (Events != null)
                EventDatas = Events.GroupBy(i => i.State)
                    .ToDictionary(g => g.Key, g => new Dictionary<string, string>(g.AsEnumerable().Select(i => new KeyValuePair<string, string>(GetKey(i.Key), i.Value))));
        }
    }
}
