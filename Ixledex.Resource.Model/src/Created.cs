/*
 * Records creation details as an id, name, date and api value. Customer, Device<T> and DeviceDto
 * each embed one.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class Created : ValidateObject
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        
        [JsonPropertyName("name")]
        public string Name { get; set; }
        
        [JsonPropertyName("date")]
        public DateTimeOffset Date { get; set; }
        
        [JsonPropertyName("api")]
        public string Api { get; set; }
    }
}
