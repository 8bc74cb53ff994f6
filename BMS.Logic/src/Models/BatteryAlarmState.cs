/*
 * Two-state flag: zero means normal and one means alarm.
 */
namespace BMS.Logic.Models
{
    public enum BatteryAlarmState
    {
        NORMAL = 0,     // normal
        ALARM = 1,      // alarm
    }
}
