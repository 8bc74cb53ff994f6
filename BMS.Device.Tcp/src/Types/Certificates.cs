/*
 * Wraps the certificate list. Each item becomes a repeated certificate element, with no enclosing
 * list element.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Xml.Serialization;

namespace BMS.Device.Tcp.Types
{
    [System.Xml.Serialization.XmlTypeAttribute("certificates", Namespace = "")]
    public class Certificates
    {

        [System.Xml.Serialization.XmlElementAttribute("certificate", IsNullable=true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        [JsonPropertyName("certificate")]
        public List<Certificate> Certificate { get; set; }

        /// <summary>
        /// With a null list no certificate elements are written, and an empty list also writes
        /// none.
        /// </summary>
        public bool ShouldSerializeCertificate()
        {
            return Certificate != null;
        }
    }
}
