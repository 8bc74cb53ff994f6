/*
 * Command codes 6 through 13, in pairs of opposite actions for the LED alarm, the current-limit
 * level, current limiting and the buzzer alarm.
 */
namespace BMS.Logic.Models
{
    public enum BatteryCommand
    {        
        DISABLE_LED_ALARM = 6,
        ENABLE_LED_ALARM = 7,

        SELECT_CURRENT_LIMITING_HIGH = 8,
        SELECT_CURRENT_LIMITING_LOW = 9,
        
        ENABLE_CURRENT_LIMITING_FUNCTION = 10,        
        DISABLE_CURRENT_LIMITING_FUNCTION = 11,

        DISABLE_BUZZER_ALARM_FUNCTION = 12,
        ENABLE_BUZZER_ALARM_FUNCTION = 13,
    }
}
