/*
 * Messenger bound to a TcpClient that carries an id, both certificates of its connection and a
 * connection check.
 */
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace Ixledex.Protocol.Com
{
    public interface ITcpMessenger:IMessenger
    {
        public string Id { get; }
        public TcpClient Client { get; set; }
        
        public X509Certificate2 RemoteCertificate { get; set; }
        public X509Certificate2 LocalCertificate { get; set; }
        public bool IsConnected();
    }
}
