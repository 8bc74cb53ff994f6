/*
 * Parses three fields, a millivolt value, a current and one raw byte, from the front of a byte
 * queue, and prints each as a "Name: value" line.
 */
using System.Collections.Generic;
using BMS.Logic.Services;
using System.Text;

namespace BMS.Logic.Models
{
    public class BatteryAlarmResponse : BatteryResponse
    {
        public MilliVoltage CutOffVoltage { get; private set; }
        public Amper CutOffCurrent { get; private set; }
        public byte LowVolumeAlarm { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Each reader call takes bytes from the front of the same queue, so reordering these
            // lines would shift every field.
            CutOffVoltage = BatteryReader.ReadMilliVoltage(queue);
            CutOffCurrent = BatteryReader.ReadMilliAmper(queue);
            LowVolumeAlarm = BatteryReader.ReadByte(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(CutOffVoltage)}: {CutOffVoltage}");
            sb.AppendLine($"{nameof(CutOffCurrent)}: {CutOffCurrent}");
            sb.AppendLine($"{nameof(LowVolumeAlarm)}: {LowVolumeAlarm}");

            return sb.ToString();
        }
    }
}
