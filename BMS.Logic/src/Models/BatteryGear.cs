namespace BMS.Logic.Models
{
    /// <summary>
    /// Gear selection. 0 is the high gear.
    /// </summary>
    public enum BatteryGear
    {
        /// <summary>
        /// The high gear default
        /// </summary>
        HIGHT_GEAR = 0,
        /// <summary>
        /// The low gear
        /// </summary>
        LOW_GEAR = 1,
    }   
}
