/*
 * Customer name with a nested address, used in registration requests and in state replies, with
 * the same names in XML and JSON.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("customer", Namespace = "")]
    public class Customer
    {

        [System.Xml.Serialization.XmlElementAttribute("name", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("address", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("address")]
        public Address Address { get; set; }
    }
}
