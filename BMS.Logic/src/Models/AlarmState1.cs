/*
 * Decodes one status byte into six alarm flags, each ALARM when its bit is set and NORMAL when
 * clear. Read takes a single byte from the shared queue through BatteryReader, so the caller must
 * invoke it exactly where this byte sits in the frame; PackAlarmInformation does so right after
 * its two equilibrium bytes. ToString then renders each flag on its own line.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Alarm state1 
    /// </summary>
    public class AlarmState1 : BatteryResponse
    {
        /// <summary>
        /// Discharge overcurrent
        /// </summary>
        public BatteryAlarmState DischargeOvercurrent { get; private set; }

        /// <summary>
        /// Charge overcurrent
        /// </summary>
        public BatteryAlarmState ChargeOvercurrent { get; private set; }

        /// <summary>
        /// Total under voltage
        /// </summary>
        public BatteryAlarmState TotalUnderVoltage { get; private set; }

        /// <summary>
        /// Total over voltage
        /// </summary>
        public BatteryAlarmState TotalOverVoltage { get; private set; }

        /// <summary>
        /// Battery undervoltage
        /// </summary>
        public BatteryAlarmState BatteryUndervoltage { get; private set; }

        /// <summary>
        /// Battery over voltage
        /// </summary>
        public BatteryAlarmState BatteryOverVoltage { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Only one byte is consumed, and bits 6 and 7 of it are not mapped to any property.
            var mask = BatteryReader.ReadByte(queue);

            // Bits run from 5 down to 0 in declaration order, so a mask with only bits 5 and 0 set
            // yields DischargeOvercurrent and BatteryOverVoltage as ALARM and the other four as
            // NORMAL.
            DischargeOvercurrent = mask.GetBit(5) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            ChargeOvercurrent = mask.GetBit(4) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            TotalUnderVoltage = mask.GetBit(3) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            TotalOverVoltage = mask.GetBit(2) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            BatteryUndervoltage = mask.GetBit(1) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;
            BatteryOverVoltage = mask.GetBit(0) ? BatteryAlarmState.ALARM : BatteryAlarmState.NORMAL;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Every line ends with a newline, which is why PackAlarmInformation embeds this text
            // with Append rather than AppendLine.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(DischargeOvercurrent)}: {DischargeOvercurrent}");
            builder.AppendLine($"{nameof(ChargeOvercurrent)}: {ChargeOvercurrent}");
            builder.AppendLine($"{nameof(TotalUnderVoltage)}: {TotalUnderVoltage}");
            builder.AppendLine($"{nameof(TotalOverVoltage)}: {TotalOverVoltage}");
            builder.AppendLine($"{nameof(BatteryUndervoltage)}: {BatteryUndervoltage}");
            builder.AppendLine($"{nameof(BatteryOverVoltage)}: {BatteryOverVoltage}");
            
            return builder.ToString();
        }
    }
}
