/*
 * Reads two millivolt values from the front of a byte queue, TurnOn first and then
 * OpeningDifferentialPresure, and prints each on its own line.
 */
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    public class EqualizationResponse : BatteryResponse
    {
        public MilliVoltage TurnOn { get; private set; }
        public MilliVoltage OpeningDifferentialPresure { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            // Both fields use the same reader and the queue holds no field markers, so swapping
            // these calls would swap the values.
            TurnOn = BatteryReader.ReadMilliVoltage(queue);
            OpeningDifferentialPresure = BatteryReader.ReadMilliVoltage(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(TurnOn)}: {TurnOn}");
            sb.AppendLine($"{nameof(OpeningDifferentialPresure)}: {OpeningDifferentialPresure}");

            return sb.ToString();
        }
    }
}
