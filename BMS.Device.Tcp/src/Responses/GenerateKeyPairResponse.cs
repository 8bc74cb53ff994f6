/*
 * Response to a key pair request. The key arrives as the element text through XmlString, and
 * Session is excluded from XML and set after deserialization.
 */
using System.Xml.Serialization;
using Ixledex.Abstractions;

namespace BMS.Device.Tcp.Responses
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class GenerateKeyPairResponse: Types.XmlString, ITcuResponse
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Session { get; set; }
    }
}
