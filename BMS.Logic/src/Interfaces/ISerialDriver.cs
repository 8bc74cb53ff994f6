using System.Collections.Generic;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Serial-port transport. Port should be one of the names from GetPortNames.
    /// </summary>
    public interface ISerialDriver : IDriver
    {
        /// <summary>
        /// Gets the port names.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetPortNames();

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>
        /// The port.
        /// </value>
        string Port { get; set; }

        /// <summary>
        /// Gets or sets the rate.
        /// </summary>
        /// <value>
        /// The rate.
        /// </value>
        int BaudRate { get; set; }
    }
}
