/*
 * Pairs a device id and a device type with a date. DeviceType is written as its enum name through
 * JsonStringEnumConverter.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model;

public class DeviceJoinInfo : ValidateObject
{
    [JsonPropertyName("deviceId")]
    public string DeviceId { get; set; }
        
    [JsonPropertyName("deviceType")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public DeviceType DeviceType { get; set; }

    [JsonPropertyName("date")]
    public DateTimeOffset Date { get; set; }
}
