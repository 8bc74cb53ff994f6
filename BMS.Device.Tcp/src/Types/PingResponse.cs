/*
 * Ping reply data: the device id and the device state. In JSON the state enum is written by name
 * through the string enum converter, while XML uses the serializer's own enum handling.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("pingResponse", Namespace = "")]
    public class PingResponse
    {

        [System.Xml.Serialization.XmlElementAttribute("deviceId", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// An unknown state name in incoming XML or JSON makes deserialization fail.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("deviceState", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        [JsonPropertyName("deviceState")]
        public DeviceState DeviceState { get; set; }
    }
}
