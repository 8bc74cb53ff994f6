/*
 * Server-side connection contract that raises events when clients connect or disconnect.
 */
namespace Ixledex.Protocol.Com
{
    public interface IServerCom : ICom
    {
        public event ClientEventHandler OnClientConnected;
        public event ClientEventHandler OnClientDisconnected;
    }
}
