/*
 * Reads three capacity values in a fixed order, remaining, full, then design, from the front of a
 * byte queue, and prints one line each.
 */
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    public class PackCapacityResponse : BatteryResponse
    {
        public Capacity PackRemainingCapacity { get; private set; }
        public Capacity PackFullCapacity { get; private set; }
        public Capacity PackDesignCapacity { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // The queue carries no field tags, so these reads must stay in this order. The first
            // two match the capacity pair that HistoryResponse reads after its pack voltage.
            PackRemainingCapacity = BatteryReader.ReadCapacity(queue);
            PackFullCapacity = BatteryReader.ReadCapacity(queue);
            PackDesignCapacity = BatteryReader.ReadCapacity(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(PackRemainingCapacity)}: {PackRemainingCapacity}");
            sb.AppendLine($"{nameof(PackFullCapacity)}: {PackFullCapacity}");
            sb.AppendLine($"{nameof(PackDesignCapacity)}: {PackDesignCapacity}");

            return sb.ToString();
        }
    }
}
