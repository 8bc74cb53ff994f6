/*
 * Remote sessions per device: connect, check and disconnect by device id, send raw request bytes,
 * then look up the returned session by its id.
 */
using System.Threading.Tasks;

namespace BMS.Abstractions.Interfaces
{
    public interface IRemoteService
    {
        Task ConnectAsync(string deviceId);
        Task<bool> IsConnectedAsync(string deviceId);
        Task DisconnectAsync(string deviceId);

        Task<SessionInfo> SendAsync(string deviceId, byte[] request);
        Task<SessionInfo> GetAsync(string deviceId, string sessionId);
    }
}
