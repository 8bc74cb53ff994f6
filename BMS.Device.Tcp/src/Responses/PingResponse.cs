/*
 * Adds the ITcuResponse session to the ping data type so the generic send can return it. The
 * session is excluded from XML and stamped after deserialization.
 */
using System.Xml.Serialization;
using Ixledex.Abstractions;
using PingResponseType = BMS.Device.Tcp.Types.PingResponse;

namespace BMS.Device.Tcp.Responses
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class PingResponse : PingResponseType, ITcuResponse
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Session { get; set; }
    }
}
