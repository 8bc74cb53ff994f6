/*
 * Terminal fields: type and identity are required; PremiseId is optional and has no format rule.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    public class PosTerminalFields: ResourceObject<PosTerminalFields>
    {
        protected override PosTerminalFields Self() => this;

        [Required] 
        [JsonConverter(typeof(JsonStringEnumConverter))] 
        [JsonPropertyName("type")] 
        public PosTerminalType Type { get; set; }
        
        [Required] 
        [JsonPropertyName("identity")] 
        public string Identity { get; set; }
        
        [JsonPropertyName("premiseId")]
        public string PremiseId { get; set; }
    }
}
