/*
 * Declares the contract for talking to a device over TCP. A factory hands out a disposable proxy
 * for one hostname and port. The proxy's asynchronous calls each accept a cancellation token and
 * return a typed response. The file also holds the request and response marker interfaces and the
 * device states that serialize to XML.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace BMS.Device.Tcp
{
    public interface IBMSDeviceTcpComFactory
    {
        /// <summary>
        /// The returned proxy implements IDisposable, so whoever takes it from the factory holds it
        /// until it is disposed.
        /// </summary>
        IBMSDeviceTcpProxy GetTcpProxy(string hostname, int port);
    }

    public interface IBMSDeviceTcpProxy : IDisposable
    {
        Task<Types.PingResponse> PingAsync(CancellationToken cancellationToken = new CancellationToken());

        Task<Types.StatusResponse> StateAsync(CancellationToken cancellationToken = new CancellationToken());

        Task<StringTcuResponse> GenerateKeyPairAsync(CancellationToken cancellationToken = new CancellationToken());

        Task<TcuResponse> StartRegistrationAsync(string deviceId, DateTimeOffset dateTime, Types.Customer customer, Types.Certificates certificates, CancellationToken cancellationToken = new CancellationToken());

        Task<TcuResponse> StopBoardAsync(CancellationToken cancellationToken = new CancellationToken());

        Task<TcuResponse> RestartBoardAsync(CancellationToken cancellationToken = new CancellationToken());

        /// <summary>
        /// The certificate defaults to null, so a caller may open the proxy without supplying one.
        /// </summary>
        Task OpenAsync(X509Certificate2 certificate = null, CancellationToken cancellationToken = new CancellationToken());

        Task CloseAsync(CancellationToken cancellationToken = new CancellationToken());

        int TimeOut { get; set; }
    }

    public interface ITcuRequest
    {
        RequestChoiceType RequestType { get; }
    }

    public interface ITcuResponse
    {
        string Session { get; set; }
    }

    /// <summary>
    /// Each XmlEnum name equals its member name, so XML carries the text NONE, REGISTERED or
    /// PERSONALIZED rather than the numeric values 0 to 2.
    /// </summary>
    public enum DeviceState
    {
        [System.Xml.Serialization.XmlEnum("NONE")]
        NONE = 0,

        [System.Xml.Serialization.XmlEnum("REGISTERED")]
        REGISTERED = 1,

        [System.Xml.Serialization.XmlEnum("PERSONALIZED")]
        PERSONALIZED = 2
    }
}
