/*
 * Server connection contract that can also be started directly on a given stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace Ixledex.Protocol.Com
{
    public interface ISimpleServerCom: IServerCom
    {
        public Task StartAsync(Stream stream, int sleep = 0);
    }
}
