/*
 * Reads two values from the queue in a fixed order, first a MilliVoltage through ReadMilliVoltage
 * and then a ushort through ReadUshort, so swapping the calls would misread both. ToString prints
 * each value on its own line.
 */
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for battery sleep
    /// </summary>
    public class SleepResponse : BatteryResponse
    {
        /// <summary>
        /// Sleeping cell voltage
        /// </summary>
        public MilliVoltage SleepingCellVoltage { get; private set; }

        /// <summary>
        /// Sleep delay time
        /// </summary>
        public ushort SleepDelayTime { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            SleepingCellVoltage = BatteryReader.ReadMilliVoltage(queue);
            // The delay is stored as the raw ushort with no scaling, unlike DelayResponse, which
            // multiplies its byte by 25.
            SleepDelayTime = BatteryReader.ReadUshort(queue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(SleepingCellVoltage)}: {SleepingCellVoltage}");
            builder.AppendLine($"{nameof(SleepDelayTime)}: {SleepDelayTime}");
            
            return builder.ToString();
        }
    }
}
