using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Protection status 
    /// </summary>
    public class ProtectionStatus1 : BatteryResponse
    {
        /// <summary>
        /// Discharging overflow
        /// </summary>
        public BatteryProtectionStatus DischargingOverflow { get; private set; }

        /// <summary>
        /// Charging overcurrent
        /// </summary>
        public BatteryProtectionStatus ChargingOvercurrent { get; private set; }

        /// <summary>
        /// Total voltage of battery pack is too low
        /// </summary>
        public BatteryProtectionStatus TotalVoltageOfBatteryPackIsTooLow { get; private set; }

        /// <summary>
        /// Total voltage of battery pack is too high
        /// </summary>
        public BatteryProtectionStatus TotalVoltageOfBatteryPackIsTooHigh { get; private set; }

        /// <summary>
        /// Monomer battery voltage is too low
        /// </summary>
        public BatteryProtectionStatus MonomerBatteryVoltageIsTooLow { get; private set; }

        /// <summary>
        /// Monomer battery voltage is too high
        /// </summary>
        public BatteryProtectionStatus MonomerBatteryVoltageIsTooHigh { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Consumes one byte; bits 7 and 6 are not read.
            var mask = BatteryReader.ReadByte(queue);

            // A set bit means On and a clear bit means Off. For example a mask of 0x30 turns on
            // both the discharging and the charging current protection.
            DischargingOverflow = mask.GetBit(5) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;
            ChargingOvercurrent = mask.GetBit(4) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;
            TotalVoltageOfBatteryPackIsTooLow = mask.GetBit(3) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;
            TotalVoltageOfBatteryPackIsTooHigh = mask.GetBit(2) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;
            // Bits 1 and 0 are the per-cell voltage limits, while bits 3 and 2 cover the pack
            // total.
            MonomerBatteryVoltageIsTooLow = mask.GetBit(1) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;
            MonomerBatteryVoltageIsTooHigh = mask.GetBit(0) ? BatteryProtectionStatus.On : BatteryProtectionStatus.Off;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Every line ends with a break so the pack report can append this block directly.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(DischargingOverflow)}: {DischargingOverflow}");
            builder.AppendLine($"{nameof(ChargingOvercurrent)}: {ChargingOvercurrent}");
            builder.AppendLine($"{nameof(TotalVoltageOfBatteryPackIsTooLow)}: {TotalVoltageOfBatteryPackIsTooLow}");
            builder.AppendLine($"{nameof(TotalVoltageOfBatteryPackIsTooHigh)}: {TotalVoltageOfBatteryPackIsTooHigh}");
            builder.AppendLine($"{nameof(MonomerBatteryVoltageIsTooLow)}: {MonomerBatteryVoltageIsTooLow}");
            builder.AppendLine($"{nameof(MonomerBatteryVoltageIsTooHigh)}: {MonomerBatteryVoltageIsTooHigh}");
            
            return builder.ToString();
        }
    }
}
