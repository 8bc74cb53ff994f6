using BMS.Logic.Models;

namespace BMS.Logic.Interfaces
{
    /// <summary>
    /// Reads and writes the inverter type over a port set by Port and BaudRate.
    /// </summary>
    public interface IBatteryInverterService
    {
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

        InverterTypeResponse ReadInverterType();

        /// <summary>
        /// The _type value defaults to 1 and is passed on together with the inverter type.
        /// </summary>
        EmptyResponse WriteInverterType(BatteryInverterType inverterType, ushort _type = 1);
    }
}
