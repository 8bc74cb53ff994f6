/*
 * Decodes one protection byte into eight flags, each PROTECTION when its bit is set and NORMAL
 * when clear, covering the Fully flag and several temperature limits. Read consumes exactly one
 * byte from the queue through BatteryReader. Within PackAlarmInformation it comes straight after
 * ProtectionStatus1 and before IndicationStatus, and that order follows the byte order of the
 * frame. ToString lists the eight flags one per line from bit 7 down.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Protection status 2 
    /// </summary>
    public class ProtectionStatus2 : BatteryResponse
    {
        /// <summary>
        /// Fully
        /// </summary>
        public BatteryProtectionStatus Fully { get; private set; }

        /// <summary>
        /// Environmental low temperature
        /// </summary>
        public BatteryProtectionStatus EnvironmentalLowTemperature { get; private set; }

        /// <summary>
        /// Environmental high temperature
        /// </summary>
        public BatteryProtectionStatus EnvironmentalHighTemperature { get; private set; }

        /// <summary>
        /// Mos high temperature
        /// </summary>
        public BatteryProtectionStatus MosHighTemperature { get; private set; }

        /// <summary>
        /// Battery discharge low temperature
        /// </summary>
        public BatteryProtectionStatus BatteryDischargeLowTemperature { get; private set; }

        /// <summary>
        /// Battery charging low temperature
        /// </summary>
        public BatteryProtectionStatus BatteryChargingLowTemperature { get; private set; }

        /// <summary>
        /// Battery discharge high temperature
        /// </summary>
        public BatteryProtectionStatus BatteryDischargeHighTemperature { get; private set; }

        /// <summary>
        /// Battery charging high temperature
        /// </summary>
        public BatteryProtectionStatus BatteryChargingHighTemperature { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Every bit of the byte is used, so all eight properties are overwritten on each Read.
            var mask = BatteryReader.ReadByte(queue);

            // Fully takes the highest bit, so a byte with only bits 7 and 4 set reports Fully and
            // MosHighTemperature as PROTECTION and the other six as NORMAL.
            Fully = mask.GetBit(7) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            EnvironmentalLowTemperature = mask.GetBit(6) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            EnvironmentalHighTemperature = mask.GetBit(5) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            // MosHighTemperature sits on bit 4 here but on bit 6 in AlarmState2, while the four
            // battery temperature flags below use bits 3 to 0 in both classes.
            MosHighTemperature = mask.GetBit(4) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            BatteryDischargeLowTemperature = mask.GetBit(3) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            BatteryChargingLowTemperature = mask.GetBit(2) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            BatteryDischargeHighTemperature = mask.GetBit(1) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;
            BatteryChargingHighTemperature = mask.GetBit(0) ? BatteryProtectionStatus.PROTECTION : BatteryProtectionStatus.NORMAL;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Lines end with newlines so PackAlarmInformation can embed the block with Append.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(Fully)}: {Fully}");
            builder.AppendLine($"{nameof(EnvironmentalLowTemperature)}: {EnvironmentalLowTemperature}");
            builder.AppendLine($"{nameof(EnvironmentalHighTemperature)}: {EnvironmentalHighTemperature}");
            builder.AppendLine($"{nameof(MosHighTemperature)}: {MosHighTemperature}");
            builder.AppendLine($"{nameof(BatteryDischargeLowTemperature)}: {BatteryDischargeLowTemperature}");
            builder.AppendLine($"{nameof(BatteryChargingLowTemperature)}: {BatteryChargingLowTemperature}");
            builder.AppendLine($"{nameof(BatteryDischargeHighTemperature)}: {BatteryDischargeHighTemperature}");
            builder.AppendLine($"{nameof(BatteryChargingHighTemperature)}: {BatteryChargingHighTemperature}");
            
            return builder.ToString();
        }
    }
}
