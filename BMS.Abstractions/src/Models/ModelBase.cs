/*
 * Common envelope for request, event and pack messages: identifiers, device, timestamp, message
 * type and outcome state, sender, nested user, BMS, pack and customer nodes, and an error text.
 * Type and State are written as enum names, with converters on both the property and the enum.
 * Every field is optional, so any subset may appear.
 */
using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Models
{
    public class ModelBase
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("id")]
        public long? Id { get; set; }

        [JsonPropertyName("deviceid")]
        public string DeviceId { get; set; }

        [JsonPropertyName("timestamp")]
        public DateTimeOffset? Timestamp { get; set; }

        [JsonPropertyName("type")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ModelType? Type { get; set; }

        [JsonPropertyName("state")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public StateType? State { get; set; }

        [JsonPropertyName("sender")]
        public string Sender { get; set; }

        [JsonPropertyName("user")]
        public UserNode User { get; set; }

        [JsonPropertyName("bms")]
        public BmsNode Bms { get; set; }

        [JsonPropertyName("pack")]
        public PackNode Pack { get; set; }

        [JsonPropertyName("customer")]
        public CustomerNode Customer { get; set; }

        [JsonPropertyName("error")]
        public string Error { get; set; }
    }
}
