/*
 * State reply that holds everything a ping returns plus the customer; the serializer writes the
 * inherited fields first.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("statusResponse", Namespace = "")]
    public class StatusResponse: PingResponse
    {

        [System.Xml.Serialization.XmlElementAttribute("customer", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("customer")]
        public Customer Customer { get; set; }
    }
}
