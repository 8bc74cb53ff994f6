/*
 * Defines the device proxy's typed operations on top of one abstract send primitive. Each explicit
 * interface method builds its request, calls SendMessageAsync with the matching response type and
 * no timeout override, and adapts the result to the interface's return type. Subclasses supply the
 * transport by implementing open, close, the timeout and SendMessageAsync. Disposal follows the
 * standard pattern with hooks for managed and unmanaged cleanup, guarded so that cleanup runs at
 * most once.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using BMS.Device.Tcp.Requests;
using BMS.Device.Tcp.Responses;
using Ixledex.Protocol.Com;
using PingResponse = BMS.Device.Tcp.Responses.PingResponse;
using StateResponse = BMS.Device.Tcp.Responses.StateResponse;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Třída pro přístup k TCP proxy
    /// </summary>
    public abstract class BMSDeviceTcpProxyBase : IBMSDeviceTcpProxy, IDisposable
    {
        /// <summary>
        /// Set after the first Dispose(bool) call, so any later Dispose call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Virtuální metoda pro odesílání requestů obecně
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <param name="timeOut"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        protected abstract Task<T> SendMessageAsync<T>(ITcuRequest request, int? timeOut = null, CancellationToken cancellationToken = default) where T : ITcuResponse, new();


        /// <summary>
        /// Metoda k otevření do TCP
        /// </summary>
        /// <param name="certificate"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public abstract Task OpenAsync(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = null, CancellationToken cancellationToken = default);

        /// <summary>
        /// Metoda k uzavření do TCP
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns> 
        public abstract Task CloseAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Vlastnost pro nastavení timeoutu
        /// </summary>
        public abstract int TimeOut { get; set; }

        /// <summary>
        /// Request ping test serveru
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        async Task<Types.PingResponse> IBMSDeviceTcpProxy.PingAsync(CancellationToken cancellationToken)
        {
            // Null for timeOut makes the implementation use its TimeOut property;
            // Responses.PingResponse derives from Types.PingResponse, so it is returned without
            // conversion.
            return await SendMessageAsync<PingResponse>(new PingRequest(), null, cancellationToken);
        }

        /// <summary>
        /// Request stav serveru
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        async Task<Types.StatusResponse> IBMSDeviceTcpProxy.StateAsync(CancellationToken cancellationToken)
        {
            // Responses.StateResponse derives from Types.StatusResponse, which is the type the
            // interface returns.
            return await SendMessageAsync<StateResponse>(new StateRequest(), null, cancellationToken);
        }
        
        /// <inheritdoc/>
        async Task<StringTcuResponse> IBMSDeviceTcpProxy.GenerateKeyPairAsync(CancellationToken cancellationToken)
        {
            // The key arrives as the text content of the response element.
            var ret = await SendMessageAsync<GenerateKeyPairResponse>(new GenerateKeyPairRequest(), null, cancellationToken);
            // Value receives the text through XmlString's implicit conversion to string; Session
            // is copied from the received response.
            return new StringTcuResponse { Session = ret.Session, Value = ret };
        }

        /// <inheritdoc/>
        async Task<TcuResponse> IBMSDeviceTcpProxy.StartRegistrationAsync(string deviceId, DateTimeOffset dateTime, Types.Customer customer, Types.Certificates certificates, CancellationToken cancellationToken)
        {
            // The caller's arguments are copied into the request. The response type has no members
            // beyond the session, so only the session is returned.
            var ret = await SendMessageAsync<StartRegistrationResponse>(new Requests.StartRegistrationRequest { DeviceId = deviceId, DateTime = dateTime, Customer= customer, Certificates = certificates }, null, cancellationToken);
            return new TcuResponse { Session = ret.Session };
        }

        /// <inheritdoc/>
        async Task<TcuResponse> IBMSDeviceTcpProxy.StopBoardAsync(CancellationToken cancellationToken)
        {
            // Only the session of the acknowledgement is passed back.
            var ret = await SendMessageAsync<StopBoardResponse>(new StopBoardRequest(), null, cancellationToken);
            return new TcuResponse { Session = ret.Session };
        }


        /// <inheritdoc/>
        async Task<TcuResponse> IBMSDeviceTcpProxy.RestartBoardAsync(CancellationToken cancellationToken)
        { 
            // Only the session of the acknowledgement is passed back.
            var ret = await SendMessageAsync<RestartBoardResponse>(new RestartBoardRequest(), null, cancellationToken);
            return new TcuResponse { Session = ret.Session };
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Managed cleanup runs only on explicit disposal; in the TCP proxy this closes
                    // the connection.
                    Disposing();
                }

                // The unmanaged hook runs on the first disposal whatever the flag.
                DisposingUnmanaged();
                disposedValue = true;
            }
        }

        /// <summary>
        /// Virtual disposing
        /// </summary>
        protected virtual void Disposing()
        {
        }


        /// <summary>
        /// Virtual disposing unmanaged
        /// </summary>
        protected virtual void DisposingUnmanaged()
        {
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // No finalizer is declared here, so in the shown code this is the only caller of
            // Dispose(bool).
            Dispose(disposing: true);
        }
    }
}
