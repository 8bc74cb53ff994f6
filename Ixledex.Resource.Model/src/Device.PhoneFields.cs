/*
 * Phone field data checked through DataAnnotations: type, identity and name are required, and the
 * two numbers only have to match their patterns when present. Feature support and enablement are
 * answered from the two feature lists.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class PhoneFields : ResourceObject<PhoneFields>
    {
        protected override PhoneFields Self() => this;

        [Required] 
        [JsonConverter(typeof(JsonStringEnumConverter))] 
        [JsonPropertyName("type")] 
        public PhoneType Type { get; set; }
        
        [Required] 
        [JsonPropertyName("identity")] 
        public string Identity { get; set; }
        
        [Required] 
        [JsonPropertyName("name")] 
        public string Name { get; set; }
        
        /// <summary>
        /// RegularExpressionAttribute requires the match to cover the whole value, so this means
        /// exactly eight digits; null or empty passes.
        /// </summary>
        [RegularExpression(@"^(\d{7})(\d)")] 
        [JsonPropertyName("primeNumber")] 
        public string PrimeNumber { get; set; }

        /// <summary>
        /// Eight digits, '-', a digit 1–5, '-', then two digits from 02–20, 22–44 or 51; for
        /// example "12345678-3-41".
        /// </summary>
        [RegularExpression(@"^(\d{7})(\d)\-([1-5])\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$")] 
        [JsonPropertyName("taxNumber")] 
        public string TaxNumber { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("owner")] 
        public DeviceOwnerInfo Owner { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("premise")] 
        public DeviceOwnerInfo Premise { get; set; }
        
        [JsonPropertyName("features")] 
        public ICollection<DeviceFeature> Features { get; set; }
        
        [JsonPropertyName("enabledFeatures")] 
        public ICollection<DeviceFeature> EnabledFeatures { get; set; }

        public bool IsSupported(DeviceFeature feature) => Features?.Contains(feature) ?? false;

        /// <summary>
        /// A feature listed in EnabledFeatures but missing from Features counts as disabled.
        /// </summary>
        public bool IsEnabled(DeviceFeature feature) => IsSupported(feature) && (EnabledFeatures?.Contains(feature) ?? false);

    }
}
