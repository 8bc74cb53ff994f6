/*
 * Reads a single raw byte into Value with no scaling or bit decoding. ToString prints it directly
 * after the word Value with no separator, so a byte of 7 prints as Value7.
 */
using BMS.Logic.Services;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for byte
    /// </summary>
    public class ByteResponse : BatteryResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        public byte Value { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            Value = BatteryReader.ReadByte(queue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{nameof(Value)}{Value}";
        }
    }
}
