using BMS.Logic.Services;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for ascii string
    /// </summary>
    public class StringResponse : BatteryResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        public string Value { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // How many bytes are consumed is decided by BatteryReader.ReadString.
            Value = BatteryReader.ReadString(queue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // A literal is used here instead of nameof, so renaming the property does not change
            // this output.
            return $"Value" + Value;
        }
    }
}
