/*
 * Two-value flag: zero names RESERVE and one names PACK.
 */
namespace BMS.Logic.Models
{
    public enum BatteryPackReserve
    {
        RESERVE = 0,
        PACK = 1,
    }
}
