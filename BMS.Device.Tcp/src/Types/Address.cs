/*
 * Postal address that is serialized both as the XML element address and as JSON, with the same
 * unqualified name for each part in both formats. Every part is a string, so no numeric parsing is
 * applied to the zip code or the street number, and unset parts are null.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("address", Namespace = "")]
    public class Address
    {

        [System.Xml.Serialization.XmlElementAttribute("zipCode", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("zipCode")]
        public string ZipCode { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("city", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("city")]
        public string City { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("street", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("street")]
        public string Street { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("streetSuffix", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("streetSuffix")]
        public string StreetSuffix { get; set; }

        /// <summary>
        /// Kept as text rather than a number, so it is passed through exactly as given.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("streetNumber", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("streetNumber")]
        public string StreetNumber { get; set; }
    }
}
