/*
 * Passes remote device operations through to the backend client: connect, connection check,
 * disconnect, sending a raw request, and reading a session. SendAsync returns SessionInfo, and
 * GetAsync reads a session by device id and session id. No connection state is kept locally, so
 * each call relies on the backend for its outcome. ApiKeyRemoteService runs the same calls over
 * the key-authenticated client.
 */
using System.Threading.Tasks;
using BMS.Abstractions.Interfaces;

namespace BMS.Backend.Client.Services
{
    /// <summary> Обертка над api для удаленной работы с приборами </summary>
    internal class RemoteService : Abstractions.Interfaces.IRemoteService
    {
        /// <summary>
        /// Only state in the class. It fixes which authentication every remote call uses.
        /// </summary>
        private readonly IBMSBackendApi api;

        /// <summary> Ctr </summary>
        public RemoteService(IBMSBackendApi api)
        {
            this.api = api;
        }

        /// <inheritdoc />
        Task Abstractions.Interfaces.IRemoteService.ConnectAsync(string deviceId)
        {
            // Connect and disconnect return plain Tasks, so failures appear only as exceptions
            // from the client.
            return api.RemoteConnectAsync(deviceId);
        }

        /// <inheritdoc />
        Task<bool> Abstractions.Interfaces.IRemoteService.IsConnectedAsync(string deviceId)
        {
            // The connection state is asked of the backend on every call and never cached.
            return api.RemoteIsConnectedAsync(deviceId);
        }

        /// <inheritdoc />
        Task Abstractions.Interfaces.IRemoteService.DisconnectAsync(string deviceId)
        {
            return api.RemoteDisconnectAsync(deviceId);
        }

        /// <inheritdoc />
        Task<SessionInfo> Abstractions.Interfaces.IRemoteService.SendAsync(string deviceId, byte[] request)
        {
            // The request bytes go to the backend unchanged; no length or null check happens here.
            return api.RemoteSendAsync(deviceId, request);
        }

        /// <inheritdoc />
        Task<SessionInfo> Abstractions.Interfaces.IRemoteService.GetAsync(string deviceId, string sessionId)
        {
            return api.RemoteGetAsync(deviceId, sessionId);
        }
    }

        /// <summary> Обертка над api для удаленной работы с приборами c публичным токеном </summary>
        internal class ApiKeyRemoteService : RemoteService, IApiKeyRemoteService
        {
            /// <inheritdoc />
            public ApiKeyRemoteService(IApiKeyBMSBackendApi api) : base(api)
            {
            }
        }
}
