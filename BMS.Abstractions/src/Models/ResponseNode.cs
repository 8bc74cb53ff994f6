/*
 * A response carries every request node field plus an exception node.
 */
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class ResponseNode : RequestNode
    {
        [JsonPropertyName("exception")]
        public ExceptionNode Exception { get; set; }
    }
}
