/*
 * Decodes one status byte into eight alarm flags for low power and temperature conditions, each
 * ALARM when its bit is set and NORMAL when clear. Read pulls exactly one byte from the queue via
 * BatteryReader, so its place in a larger frame is set by the caller; PackAlarmInformation reads
 * it last, straight after AlarmState1. ToString lists the eight flags one per line in bit order
 * from 7 down to 0.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Alarm state2 
    /// </summary>
    public class AlarmState2 : BatteryResponse
    {
        /// <summary>
        /// Low power
        /// </summary>
        public BatteryAlarmState LowPower { get; private set; }

        /// <summary>
        /// Mos high temperature
        /// </summary>
        public BatteryAlarmState MosHighTemperature { get; private set; }

        /// <summary>
        /// Ambient low temperature
        /// </summary>
        public BatteryAlarmState AmbientLowTemperature { get; private set; }

        /// <summary>
        /// Ambient high temperature
        /// </summary>
        public BatteryAlarmState AmbientHighTemperature { get; private set; }

        /// <summary>
        /// Battery discharge low temperature
        /// </summary>
        public BatteryAlarmState BatteryDischargeLowTemperature { get; private set; }

        /// <summary>
        /// Battery charging low temperature
        /// </summary>
        public BatteryAlarmState BatteryChargingLowTemperature { get; private set; }

        /// <summary>
        /// Battery discharge high temperature
        /// </summary>
        public BatteryAlarmState BatteryDischargeHighTemperature { get; private set; }

        /// <summary>
        /// Battery charging high temperature
        /// </summary>
        public BatteryAlarmState BatteryChargingHighTemperature { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // All eight bits are used here, unlike AlarmState1, which leaves its top two bits
            // unread; a byte with every bit clear leaves every property NORMAL.
            var mask = BatteryReader.ReadByte(queue);

            // Bit 7 maps to LowPower and bit 0 to BatteryChargingHighTemperature, so a mask with
            // only bits 6 and 1 set reports MosHighTemperature and BatteryDischargeHighTemperature
            // as ALARM.
            LowPower = mask.GetBit(7) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            MosHighTemperature = mask.GetBit(6) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            AmbientLowTemperature = mask.GetBit(5) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            AmbientHighTemperature = mask.GetBit(4) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            BatteryDischargeLowTemperature = mask.GetBit(3) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            BatteryChargingLowTemperature = mask.GetBit(2) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            BatteryDischargeHighTemperature = mask.GetBit(1) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            // Each Read overwrites all eight properties from the new byte, so no flag from an
            // earlier byte survives.
            BatteryChargingHighTemperature = mask.GetBit(0) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Lines end with newlines, so an embedding caller appends this text without adding
            // another line break.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(LowPower)}: {LowPower}");
            builder.AppendLine($"{nameof(MosHighTemperature)}: {MosHighTemperature}");
            builder.AppendLine($"{nameof(AmbientLowTemperature)}: {AmbientLowTemperature}");
            builder.AppendLine($"{nameof(AmbientHighTemperature)}: {AmbientHighTemperature}");
            builder.AppendLine($"{nameof(BatteryDischargeLowTemperature)}: {BatteryDischargeLowTemperature}");
            builder.AppendLine($"{nameof(BatteryChargingLowTemperature)}: {BatteryChargingLowTemperature}");
            builder.AppendLine($"{nameof(BatteryDischargeHighTemperature)}: {BatteryDischargeHighTemperature}");
            builder.AppendLine($"{nameof(BatteryChargingHighTemperature)}: {BatteryChargingHighTemperature}");
            
            return builder.ToString();
        }
    }
}
