/*
 * Common contract for the client and server ends of a connection. It covers opening with an
 * optional X509 certificate, closing, the timeouts, the certificate in use, the remote certificate
 * validation callback and the TLS protocols.
 */
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Ixledex.Protocol.Com
{
    public interface ICom
    {
        
        public Task OpenAsync(X509Certificate2 certificate = null,
            CancellationToken cancellationToken = default);

        public Task CloseAsync(CancellationToken cancellationToken = default);
        
        public int TimeOut { get; set; }
        public int ReadTimeOut { get; set; }
        
        public X509Certificate2 Certificate { get; }
        public RemoteCertificateValidationCallback RemoteCertificateValidationCallback { get; set; }
        
        public SslProtocols SslProtocol { get; set; }
    }
}
