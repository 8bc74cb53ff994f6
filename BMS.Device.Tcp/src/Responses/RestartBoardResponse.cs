/*
 * Empty acknowledgement for a restart; only the inherited session is carried.
 */
using BMS.Device.Tcp.Types;

namespace BMS.Device.Tcp.Responses
{
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class RestartBoardResponse: TcuResponse
    {
    }
}
