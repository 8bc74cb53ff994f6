/*
 * Identifies an owner by type and id; ToString joins them, so Company with "42" gives
 * "Company_42".
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    public class Owner
    {
        [Required] 
        [JsonPropertyName("id")]
        public string Id { get; set; }
        
        [Required] 
        [JsonConverter(typeof(JsonStringEnumConverter))] 
        [JsonPropertyName("type")] 
        public OwnerType Type { get; set; } 
        
        public override string ToString() => $"{Type}_{Id}";
    }
}
