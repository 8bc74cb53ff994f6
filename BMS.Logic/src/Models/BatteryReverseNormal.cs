/*
 * Zero means normal and one means a reversed connection.
 */
namespace BMS.Logic.Models
{
    public enum BatteryReverseNormal
    {
        NORMAL = 0,
        REVERSE_CONNECTION = 1
    }
}
