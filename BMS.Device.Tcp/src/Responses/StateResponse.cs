/*
 * Adds the ITcuResponse session to the status data type so the generic send can return it. The
 * session is not read from XML.
 */
using System.Xml.Serialization;
using Ixledex.Abstractions;
using BMS.Device.Tcp.Types;

namespace BMS.Device.Tcp.Responses
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class StateResponse : StatusResponse, ITcuResponse
    {
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string Session { get; set; }
    }
}
