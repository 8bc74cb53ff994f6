/*
 * Zero disables and one enables a setting; other values are unnamed.
 */
namespace BMS.Logic.Models
{
    public enum BatteryEnableDisable
    {
        DISENABLE = 0,  // disenable
        ENABLE = 1,     // enable
    }
}
