namespace BMS.Logic.Models
{
    /// <summary>
    /// One-bit flag where 1 means effective.
    /// </summary>
    public enum BatteryEffectiveNormal
    {
        /// <summary>
        /// The normal
        /// </summary>
        NORMAL = 0,
        /// <summary>
        /// The effective
        /// </summary>
        EFFECTIVE = 0x01,
    }
}
