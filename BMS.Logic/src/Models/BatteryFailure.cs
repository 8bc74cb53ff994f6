/*
 * Zero marks normal operation and one marks a failure.
 */
namespace BMS.Logic.Models
{
    public enum BatteryFailure
    {
        NORMAL = 0,     // Normal
        FAILURE = 1,    // Failure
    }
}
