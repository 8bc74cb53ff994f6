/*
 * Decodes the charging and discharging temperature threshold reply and renders it as text.
 * InverterMessage.ReadResponse creates the object and hands Read the payload queue, from which
 * Read takes a control byte and then six temperatures. The private setters keep Read as the only
 * place these values change. ToString lists every property on its own labeled line.
 */
using System.Collections.Generic;
using System.Text;
using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    /// <summary>
    /// One control byte is followed by six temperatures: charging alarm, protection and recovery,
    /// then the same three for discharging. The read order must match the wire.
    /// </summary>
    public class TemperatureResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public Temperature ChargingAlarm { get; private set; }
        public Temperature ChargingProtection { get; private set; }
        public Temperature ChargingRecovery { get; private set; }
        public Temperature DischargingAlarm { get; private set; }
        public Temperature DischargingProtection { get; private set; }
        public Temperature DischargingRecovery { get; private set; }

        /// <summary>
        /// Each ReadTemperature call dequeues the next value, so the whole charging group must be
        /// read before the discharging group to line up with the payload.
        /// </summary>
        public override void Read(Queue<byte> queue)
        {
            // A zero byte gives ENABLE and anything else gives DISABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            ChargingAlarm = BatteryReader.ReadTemperature(queue);
            ChargingProtection = BatteryReader.ReadTemperature(queue);
            ChargingRecovery = BatteryReader.ReadTemperature(queue);
            // Dequeuing resumes right after ChargingRecovery, so the discharging values start
            // here.
            DischargingAlarm = BatteryReader.ReadTemperature(queue);
            DischargingProtection = BatteryReader.ReadTemperature(queue);
            DischargingRecovery = BatteryReader.ReadTemperature(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // The output lines follow the read order, and nameof keeps each label equal to its
            // property name.
            sb.AppendLine($"{nameof(Control)}: {Control}");
            sb.AppendLine($"{nameof(ChargingAlarm)}: {ChargingAlarm}");
            sb.AppendLine($"{nameof(ChargingProtection)}: {ChargingProtection}");
            sb.AppendLine($"{nameof(ChargingRecovery)}: {ChargingRecovery}");
            sb.AppendLine($"{nameof(DischargingAlarm)}: {DischargingAlarm}");
            sb.AppendLine($"{nameof(DischargingProtection)}: {DischargingProtection}");
            sb.AppendLine($"{nameof(DischargingRecovery)}: {DischargingRecovery}");

            return sb.ToString();
        }
    }
}
