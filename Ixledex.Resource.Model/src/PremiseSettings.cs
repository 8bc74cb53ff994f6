/*
 * Premise settings for circleBlue, nested under the "circleBlue" key: a location id, contract id,
 * contract status and data string, each tagged Secret and validated as a sub-object.
 */
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class PremiseSettings : ResourceObject<PremiseSettings>
    {
        protected override PremiseSettings Self() => this;

        
        [JsonPropertyName("circleBlue")] 
        [ValidateObject] 
        public CircleBluePremiseSettings CircleBlue { get; set; }
    }
    
    /// <summary>
    /// The premise counterpart of CircleBluePosTerminalSettings, with LocationId in place of
    /// TerminalId.
    /// </summary>
    public class CircleBluePremiseSettings : ResourceObject<CircleBluePremiseSettings>
    {
        protected override CircleBluePremiseSettings Self() => this;
        
        [Secret]
        [JsonPropertyName("locationId")] 
        public string LocationId { get; set; }
        
        [Secret]
        [JsonPropertyName("contractId")] 
        public string ContractId { get; set; }
        
        [Secret]
        [JsonPropertyName("contractStatus")] 
        public string ContractStatus { get; set; }
        
        [Secret]
        [JsonPropertyName("data")] 
        public string Data { get; set; }
    }
}
