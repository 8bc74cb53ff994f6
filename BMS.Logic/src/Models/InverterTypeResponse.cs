/*
 * Reads two unsigned 16-bit values from a byte queue, the first as an inverter type and the second
 * as raw data, and prints both.
 */
using System.Collections.Generic;
using System.Text;
using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    public class InverterTypeResponse : BatteryResponse
    {
        public BatteryInverterType InverterType { get; private set; }
        public ushort Data { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // The enum cast does not check the value, so a number with no named member is kept and
            // prints as that number.
            InverterType = (BatteryInverterType)BatteryReader.ReadUshort(queue);
            Data = BatteryReader.ReadUshort(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(InverterType)}: {InverterType}");
            sb.AppendLine($"{nameof(Data)}: {Data}");

            return sb.ToString();
        }
    }
}
