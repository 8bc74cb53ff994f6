/*
 * Parses an on/off flag, two current thresholds and a delay from a byte queue, in declaration
 * order. The currents use ReadAmper, not ReadAmperPossibleMinus as the discharge models do.
 */
using BMS.Logic.Services;
using System;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    public class ChargingResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public Amper Alarm { get; private set; }
        public Amper Protection { get; private set; }
        public UInt16 Delay { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // 0x00 yields ENABLE and any other byte DISENABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            Alarm = BatteryReader.ReadAmper(queue);
            Protection = BatteryReader.ReadAmper(queue);
            // A raw 3 becomes 300; 255 gives 25500, within UInt16 range.
            Delay = Convert.ToUInt16(BatteryReader.ReadByte(queue) * 100);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(Control)}: {Control}");
            sb.AppendLine($"{nameof(Alarm)}: {Alarm}");
            sb.AppendLine($"{nameof(Protection)}: {Protection}");
            sb.AppendLine($"{nameof(Delay)}: {Delay}");

            return sb.ToString();
        }
    }
}
