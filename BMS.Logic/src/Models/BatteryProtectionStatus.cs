/*
 * Zero means normal and one means the protection state.
 */
namespace BMS.Logic.Models
{
    public enum BatteryProtectionStatus
    {
        NORMAL = 0,         // normal
        PROTECTION = 1,     // protection
    }
}
