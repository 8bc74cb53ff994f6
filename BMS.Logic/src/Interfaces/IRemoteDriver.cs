/*
 * Adds a settable device identifier string to the general driver contract.
 */
using System.Collections.Concurrent;

namespace BMS.Logic.Interfaces
{
    public interface IRemoteDriver : IDriver
    {
        string DeviceId { get; set; }
    }
}
