/*
 * Decodes the MOSFET temperature threshold reply payload that InverterMessage.ReadResponse passes
 * in and renders it as text. Read fills the four properties from the queue in declaration order,
 * and ToString prints each one as a labeled line.
 */
using System.Collections.Generic;
using System.Text;
using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    /// <summary>
    /// One control byte is followed by alarm, protection and recovery temperatures, in that order.
    /// </summary>
    public class MOSFETTemperatureResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public Temperature Alarm { get; private set; }
        public Temperature Protection { get; private set; }
        public Temperature Recovery { get; private set; }

        /// <summary>
        /// The three temperature reads take from the queue in sequence, so reordering them would
        /// silently mislabel the values.
        /// </summary>
        public override void Read(Queue<byte> queue)
        {
            // Zero gives ENABLE and a nonzero value gives DISABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            Alarm = BatteryReader.ReadTemperature(queue);
            Protection = BatteryReader.ReadTemperature(queue);
            Recovery = BatteryReader.ReadTemperature(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // Labels come from nameof, so they follow any property rename.
            sb.AppendLine($"{nameof(Control)}: {Control}");
            sb.AppendLine($"{nameof(Alarm)}: {Alarm}");
            sb.AppendLine($"{nameof(Protection)}: {Protection}");
            sb.AppendLine($"{nameof(Recovery)}: {Recovery}");

            return sb.ToString();
        }
    }
}
