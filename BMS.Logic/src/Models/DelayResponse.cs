/*
 * Reads one byte and multiplies it by 25 to give Value, so a byte of 4 yields 100 and the largest
 * byte, 255, yields 6375, which fits in a ushort. ToString prints Value directly followed by the
 * number.
 */
using BMS.Logic.Services;
using System;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for ushort
    /// </summary>
    public class DelayResponse : BatteryResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        public ushort Value { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            Value = Convert.ToUInt16(BatteryReader.ReadByte(queue) * 25);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return $"{nameof(Value)}{Value}";
        }
    }
}
