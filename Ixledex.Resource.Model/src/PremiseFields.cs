/*
 * Premise names: Name and ShortName are optional, but a set value must be 5 to 200 characters
 * long; null passes StringLengthAttribute.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    public class PremiseFields : ResourceObject<PremiseFields>
    {
        protected override PremiseFields Self() => this;

        [JsonPropertyName("name")]
        [StringLength(200, MinimumLength = 5)]
        public string Name { get; set; }
        
        [JsonPropertyName("shortName")]
        [StringLength(200, MinimumLength = 5)]
        public string ShortName { get; set; }
    }
}
