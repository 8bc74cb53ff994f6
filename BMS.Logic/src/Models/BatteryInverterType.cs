namespace BMS.Logic.Models
{
    /// <summary>
    /// Inverter type codes, starting at 1. These numbers are sent as they stand.
    /// </summary>
    public enum BatteryInverterType
    {
        /// <summary>
        /// The sacolor growatt
        /// </summary>
        SACOLOR_GROWATT = 1,
        /// <summary>
        /// The sofar
        /// </summary>
        SOFAR = 2,
        /// <summary>
        /// The deye
        /// </summary>
        DEYE = 3,
        /// <summary>
        /// The goodwe
        /// </summary>
        GOODWE = 4,
        /// <summary>
        /// The lux
        /// </summary>
        LUX = 5,
        /// <summary>
        /// The solis
        /// </summary>
        SOLIS = 6,
        /// <summary>
        /// The sma
        /// </summary>
        SMA = 7,
        /// <summary>
        /// The sorotech
        /// </summary>
        SOROTECH = 8,
        /// <summary>
        /// The voltronic
        /// </summary>
        VOLTRONIC = 9,
        /// <summary>
        /// The victron
        /// </summary>
        VICTRON = 10,

        /// <summary>
        /// The newest code. A new type should take the next number so existing codes stay the same.
        /// </summary>
        SOL_ARK = 11,
    }
}
