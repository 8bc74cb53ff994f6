/*
 * Main menu pages, with Nothing as the zero default value.
 */
namespace BMS.MVVM.Models
{
    public enum MainMenu
    {
        Nothing,
        RealtimeMonitoring,
        MultiMonitoring,
        MemoryInfo,
        ParameterSettings,
        SystemConfig,
        DeviceControl
    }
}
