using BMS.Logic.Services;
using System;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for internal BMS time
    /// </summary>
    public class TimeResponse : BatteryResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        public DateTime Value { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // The layout of the time bytes is decided by BatteryReader.ReadTime.
            Value = BatteryReader.ReadTime(queue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{nameof(Value)}{Value}";
        }
    }
}
