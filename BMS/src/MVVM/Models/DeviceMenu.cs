/*
 * Device menu entries, with Nothing as the zero default value.
 */
namespace BMS.MVVM.Models
{
    public enum DeviceMenu
    {
        Nothing,
        Registration,
        RemoteControl,
        SoftwareUpdate
    }
}
