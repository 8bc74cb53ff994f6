/*
 * One certificate entry with a kind, a public key and an optional private key, named the same way
 * in XML and JSON.
 */
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("certificate", Namespace = "")]
    public class Certificate
    {

        [System.Xml.Serialization.XmlElementAttribute("kind", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("kind")]
        public string Kind { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("publicKey", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("publicKey")]
        public string PublicKey { get; set; }

        [System.Xml.Serialization.XmlElementAttribute("privateKey", IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("privateKey")]
        public string PrivateKey { get; set; }

        /// <summary>
        /// XmlSerializer calls ShouldSerializePrivateKey by naming convention. Returning false for
        /// null leaves the privateKey element out entirely instead of writing it as nil, despite
        /// IsNullable.
        /// </summary>
        public bool ShouldSerializePrivateKey()
        {
            return PrivateKey != null;
        }
    }
}
