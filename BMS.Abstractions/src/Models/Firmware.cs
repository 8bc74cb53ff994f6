/*
 * Stored firmware record; unlike the payload type, every field is non-nullable, and the validity
 * window defaults to the full range from minimum to maximum date.
 */
using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class Firmware
    {
        [JsonPropertyName("version")]
        public double Version { get; set; }

        [JsonPropertyName("fileName")]
        public string FileName { get; set; } = string.Empty;

        [JsonPropertyName("validFrom")]
        public DateTimeOffset ValidFrom { get; set; } = DateTimeOffset.MinValue;

        [JsonPropertyName("validTo")]
        public DateTimeOffset ValidTo { get; set; } = DateTimeOffset.MaxValue;

        [JsonPropertyName("raw")]
        public byte[] Raw { get; set; } = Array.Empty<byte>();
    }
}
