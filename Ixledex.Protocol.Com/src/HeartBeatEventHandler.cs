/*
 * Delegate signature for the heartbeat event that a messenger raises.
 */
namespace Ixledex.Protocol.Com
{
    public delegate void HeartBeatEventHandler(object sender, HeartBeatEventArgs e);
}
