/*
 * Groups the protection, fault, alarm and indication states behind getter-only properties, with
 * each state exposed as its own type.
 */
namespace BMS.Logic.Models
{
    public interface IStatuses 
    {
        ProtectionStatus1 ProtectionStatus1 { get; }
        ProtectionStatus2 ProtectionStatus2 { get; }
        FaultStatus FaultStatus { get; }

        AlarmState1 AlarmState1 { get; }
        AlarmState2 AlarmState2 { get; }
        IndicationStatus IndicationStatus { get; }
    }
}
