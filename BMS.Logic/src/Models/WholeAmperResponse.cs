using BMS.Logic.Services;
using System.Collections.Generic;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Battery response for whole amper
    /// </summary>
    public class WholeAmperResponse : BatteryResponse
    {
        /// <summary>
        /// Value
        /// </summary>
        public Amper Value { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Decoding and scaling are left to BatteryReader.ReadWholeAmper; this class only
            // stores the result.
            Value = BatteryReader.ReadWholeAmper(queue);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Prints the name directly followed by the value.
            return $"{nameof(Value)}{Value}";
        }
    }
}
