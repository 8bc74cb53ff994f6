/*
 * Decodes the ambient threshold reply payload and renders it as text. InverterMessage.ReadResponse
 * builds the object through its parameterless constructor and calls Read with the queue from
 * GetINFO, which already leaves out the frame header and CRC. Read dequeues one control byte and
 * six temperatures, and the private setters make it the only writer of these properties. ToString
 * then prints one labeled line per property.
 */
using System.Collections.Generic;
using System.Text;

using BMS.Logic.Services;

namespace BMS.Logic.Models
{
    /// <summary>
    /// One control byte is followed by six temperatures: the low alarm, protection and recovery,
    /// then the high ones. The read order must match the wire.
    /// </summary>
    public class AmbientTemperatureResponse : BatteryResponse
    {
        public BatteryEnableDisable Control { get; private set; }
        public Temperature AmbientLowAlarm { get; private set; }
        public Temperature EnvironmentalLowProtection { get; private set; }
        public Temperature EnvironmentalLowRecovery { get; private set; }
        public Temperature AmbientHighAlarm { get; private set; }
        public Temperature EnvironmentalHighProtection { get; private set; }
        public Temperature EnvironmentalHighRecovery { get; private set; }

        /// <summary>
        /// All six temperatures use the same reader, so swapping two of these lines would still
        /// parse without error but would put each value under the wrong property.
        /// </summary>
        public override void Read(Queue<byte> queue)
        {
            // Zero gives ENABLE and any other value gives DISABLE.
            Control = (BatteryEnableDisable)(BatteryReader.ReadByte(queue) == 0x00 ? (short)BatteryEnableDisable.ENABLE : (short)BatteryEnableDisable.DISENABLE);
            AmbientLowAlarm = BatteryReader.ReadTemperature(queue);
            EnvironmentalLowProtection = BatteryReader.ReadTemperature(queue);
            EnvironmentalLowRecovery = BatteryReader.ReadTemperature(queue);
            AmbientHighAlarm = BatteryReader.ReadTemperature(queue);
            EnvironmentalHighProtection = BatteryReader.ReadTemperature(queue);
            EnvironmentalHighRecovery = BatteryReader.ReadTemperature(queue);
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            // nameof ties each label to its property name, so renaming a property also changes its
            // printed label.
            sb.AppendLine($"{nameof(Control)}: {Control}");
            sb.AppendLine($"{nameof(AmbientLowAlarm)}: {AmbientLowAlarm}");
            sb.AppendLine($"{nameof(EnvironmentalLowProtection)}: {EnvironmentalLowProtection}");
            sb.AppendLine($"{nameof(EnvironmentalLowRecovery)}: {EnvironmentalLowRecovery}");
            sb.AppendLine($"{nameof(AmbientHighAlarm)}: {AmbientHighAlarm}");
            sb.AppendLine($"{nameof(EnvironmentalHighProtection)}: {EnvironmentalHighProtection}");
            sb.AppendLine($"{nameof(EnvironmentalHighRecovery)}: {EnvironmentalHighRecovery}");

            return sb.ToString();
        }
    }
}
