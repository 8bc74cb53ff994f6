/*
 * Client-side connection contract that adds a read-only TLS authentication flag.
 */
namespace Ixledex.Protocol.Com
{
    public interface IClientCom : ICom
    {
        public bool IsSslAuthenticated { get; }
    }
}
