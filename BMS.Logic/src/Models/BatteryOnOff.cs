/*
 * Switch state where zero is off and one is on.
 */
namespace BMS.Logic.Models
{
    public enum BatteryOnOff
    {
        OFF = 0,    // off
        ON = 1,     // on
    }
}
