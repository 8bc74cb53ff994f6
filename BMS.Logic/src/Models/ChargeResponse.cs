/*
 * Parses an on/off flag, three total-voltage thresholds and a scaled delay from the front of a
 * byte queue, and prints one line per field.
 */
using BMS.Logic.Services;
using System;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    public class ChargeResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public TotalVoltage Alarm { get; private set; }
        public TotalVoltage Protection { get; private set; }
        public TotalVoltage Recovery { get; private set; }
        public UInt16 Delay { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Only a byte of exactly 0x00 maps to ENABLE; every other value, such as 0x01 or 0xFF,
            // becomes DISENABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            Alarm = BatteryReader.ReadTotalVoltage(queue);
            Protection = BatteryReader.ReadTotalVoltage(queue);
            Recovery = BatteryReader.ReadTotalVoltage(queue);
            // The raw byte is multiplied by 100, so 5 becomes 500; the largest byte, 255, gives
            // 25500, which fits a UInt16.
            Delay = Convert.ToUInt16(BatteryReader.ReadByte(queue) * 100);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(Control)}: {Control}");
            sb.AppendLine($"{nameof(Alarm)}: {Alarm}");
            sb.AppendLine($"{nameof(Protection)}: {Protection}");
            sb.AppendLine($"{nameof(Recovery)}: {Recovery}");
            sb.AppendLine($"{nameof(Delay)}: {Delay}");

            return sb.ToString();
        }
    }
}
