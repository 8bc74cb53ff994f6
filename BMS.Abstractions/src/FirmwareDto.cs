/*
 * Firmware payload with version, file name, validity window and raw image bytes; file name and
 * bytes start non-null, so a fresh instance holds empty values there.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class FirmwareDto
    {
        /// <summary>
        /// As a non-nullable double, Version reads as 0 when absent from the JSON, and Required
        /// accepts that value.
        /// </summary>
        [JsonPropertyName("version")]
        [Required]
        public double Version { get; set; }

        [JsonPropertyName("fileName")]
        [Required]
        [StringLength(200, MinimumLength = 11)]
        public string FileName { get; set; } = string.Empty;

        [JsonPropertyName("validFrom")]
        [Required]
        public DateTimeOffset? ValidFrom { get; set; }

        [JsonPropertyName("validTo")]
        public DateTimeOffset? ValidTo { get; set; }

        [JsonPropertyName("raw")]
        [Required]
        public byte[] Raw { get; set; } = Array.Empty<byte>();
    }
}
