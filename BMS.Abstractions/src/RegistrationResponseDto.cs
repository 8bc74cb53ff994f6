/*
 * Result of registering a device: serial number, setup date, device certificate text and the
 * customer it belongs to.
 */
using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class RegistrationResponseDto
    {
        [JsonPropertyName("serialNumber")]
        public string SerialNumber { get; set; }

        [JsonPropertyName("setupDate")]
        public DateTimeOffset? SetupDate { get; set; }

        [JsonPropertyName("deviceCert")]
        public string DeviceCert { get; set; }

        [JsonPropertyName("customer")]
        public CustomerDto Customer { get; set; }
    }
}
