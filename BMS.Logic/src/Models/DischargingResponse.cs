/*
 * Has the same layout as the charging model, an on/off flag, two current thresholds and a delay,
 * but reads both currents with ReadAmperPossibleMinus. Fields come off the queue front in
 * declaration order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    public class DischargingResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public Amper Alarm { get; private set; }
        public Amper Protection { get; private set; }
        public UInt16 Delay { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Exactly 0x00 means ENABLE; any nonzero byte means DISENABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            Alarm = BatteryReader.ReadAmperPossibleMinus(queue);
            Protection = BatteryReader.ReadAmperPossibleMinus(queue);
            // Raw byte times 100, so 10 becomes 1000.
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
