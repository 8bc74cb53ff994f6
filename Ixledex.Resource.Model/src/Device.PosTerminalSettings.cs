/*
 * Terminal settings for circleBlue, nested under the "circleBlue" key: four Secret-tagged strings
 * for the terminal id, contract id, contract status and data, validated as a sub-object.
 */
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class PosTerminalSettings : ResourceObject<PosTerminalSettings>
    {
        protected override PosTerminalSettings Self() => this;

        [ValidateObject]
        [JsonPropertyName("circleBlue")] 
        public CircleBluePosTerminalSettings CircleBlue { get; set; }
    }
    
    /// <summary>
    /// Same shape as CircleBluePremiseSettings, with TerminalId in place of LocationId.
    /// </summary>
    public class CircleBluePosTerminalSettings : ResourceObject<CircleBluePosTerminalSettings>
    {
        protected override CircleBluePosTerminalSettings Self() => this;
        
        [Secret]
        [JsonPropertyName("terminalId")] 
        public string TerminalId { get; set; }
        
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
