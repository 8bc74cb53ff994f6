/*
 * Parses a current threshold and then a delay from the front of a byte queue, and prints both.
 */
using System;
using System.Collections.Generic;
using System.Text;

using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    public class DischargeOvercurrentResponse : BatteryResponse
    {
        public Amper DischargeProtection { get; private set; }
        public UInt16 DischargeDelay { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Uses ReadAmperPossibleMinus, like the other discharge-side models.
            DischargeProtection = BatteryReader.ReadAmperPossibleMinus(queue);
            // Scaled by 25, not by 100 as in the other delay fields: a raw 4 gives 100, and 255
            // gives 6375.
            DischargeDelay = Convert.ToUInt16(BatteryReader.ReadByte(queue) * 25);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(DischargeProtection)}: {DischargeProtection}");
            sb.AppendLine($"{nameof(DischargeDelay)}: {DischargeDelay}");

            return sb.ToString();
        }
    }
}
