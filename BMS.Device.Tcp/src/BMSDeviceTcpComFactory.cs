/*
 * Builds a proxy for one device endpoint by pairing a new messenger with a new TCP transport. Each
 * GetTcpProxy call resolves loggers from the container and creates its own Messenger and TcpCom,
 * so two proxies never share connection state. The TcpCom is given the same messenger instance
 * that the proxy later sends requests through.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Ixledex.Protocol.Com;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Třída pro získání COM objektu
    /// Je několik rozšíření vztahujících se k COM třídách z Ixledex.Protocol.Com.
    /// Proto se zde získávají jednotlivé objekty a dávají se dohromady.
    /// 
    /// Tcp proxy -> Com(TcpCom) (je to proxy, protože se na to dívám v tom smyslsu. neznam jinak lepši vysvetleni)
    /// 
    /// </summary>
    internal class BMSDeviceTcpComFactory : IBMSDeviceTcpComFactory
    {
        /// <summary>
        /// Container used only to resolve the loggers for each newly built messenger and transport.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="serviceProvider">Service provider z kontejneru</param>
        public BMSDeviceTcpComFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Metoda pro vrácení TCP Proxy
        /// </summary>
        /// <param name="hostname"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public IBMSDeviceTcpProxy GetTcpProxy(string hostname, int port)
        {
            // GetRequiredService throws if no matching logger is registered, so logging must be
            // added to the container before this is called.
            var messenger = new Messenger(serviceProvider.GetRequiredService<ILogger<Messenger>>());
            // Host and port are fixed here; the returned proxy's OpenAsync forwards to this
            // transport.
            var com = new TcpCom(serviceProvider.GetRequiredService<ILogger<TcpCom>>(), messenger) { HostName = hostname, Port = port };
            return new BMSDeviceTcpProxy(messenger, com);
        }
    }
}
