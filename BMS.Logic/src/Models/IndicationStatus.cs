/*
 * Decodes one indication byte into eight flags that use five different two-valued enums, so what a
 * set bit means depends on the property: ON, EFFECTIVE, REVERSE_CONNECTION or PACK. Read consumes
 * a single byte via BatteryReader, and PackAlarmInformation reads it after the two protection
 * statuses and before ControlStatus. ToString prints each flag on its own line.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Indication status 
    /// </summary>
    public class IndicationStatus : BatteryResponse
    {
        /// <summary>
        /// Heating film
        /// </summary>
        public BatteryOnOff HeatingFilm { get; private set; }

        /// <summary>
        /// Shutdown
        /// </summary>
        public BatteryOnOff Shutdown { get; private set; }

        /// <summary>
        /// Ac in
        /// </summary>
        public BatteryEffectiveNormal AcIn { get; private set; }

        /// <summary>
        /// Reverse connection of charger
        /// </summary>
        public BatteryReverseNormal ReverseConnectionOfCharger { get; private set; }

        /// <summary>
        /// Use pack power indication
        /// </summary>
        public BatteryPackReserve UsePackPowerIndication { get; private set; }

        /// <summary>
        /// Dfet
        /// </summary>
        public BatteryOnOff Dfet { get; private set; }

        /// <summary>
        /// Cfet
        /// </summary>
        public BatteryOnOff Cfet { get; private set; }

        /// <summary>
        /// Current limiting
        /// </summary>
        public BatteryOnOff CurrentLimiting { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // All eight bits are mapped, from bit 7 for HeatingFilm down to bit 0 for
            // CurrentLimiting.
            var mask = BatteryReader.ReadByte(queue);

            // With only bits 6 and 2 set, Shutdown and Dfet are ON while HeatingFilm, Cfet and
            // CurrentLimiting are OFF.
            HeatingFilm = mask.GetBit(7) ? BatteryOnOff.ON : BatteryOnOff.OFF;
            Shutdown = mask.GetBit(6) ? BatteryOnOff.ON : BatteryOnOff.OFF;
            AcIn = mask.GetBit(5) ? BatteryEffectiveNormal.EFFECTIVE : BatteryEffectiveNormal.NORMAL;
            ReverseConnectionOfCharger = mask.GetBit(4) ? BatteryReverseNormal.REVERSE_CONNECTION : BatteryReverseNormal.NORMAL;
            // Here a clear bit does not mean a neutral state: bit 3 clear gives RESERVE and set
            // gives PACK.
            UsePackPowerIndication = mask.GetBit(3) ? BatteryPackReserve.PACK : BatteryPackReserve.RESERVE;
            // These Dfet and Cfet values report ON or OFF, whereas ControlStatus reports its own
            // bits 2 and 1 as enable or disable.
            Dfet = mask.GetBit(2) ? BatteryOnOff.ON : BatteryOnOff.OFF;
            Cfet = mask.GetBit(1) ? BatteryOnOff.ON : BatteryOnOff.OFF;
            CurrentLimiting = mask.GetBit(0) ? BatteryOnOff.ON : BatteryOnOff.OFF;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Enum values print by member name, one per line.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(HeatingFilm)}: {HeatingFilm}");
            builder.AppendLine($"{nameof(Shutdown)}: {Shutdown}");
            builder.AppendLine($"{nameof(AcIn)}: {AcIn}");
            builder.AppendLine($"{nameof(ReverseConnectionOfCharger)}: {ReverseConnectionOfCharger}");
            builder.AppendLine($"{nameof(UsePackPowerIndication)}: {UsePackPowerIndication}");
            builder.AppendLine($"{nameof(Dfet)}: {Dfet}");
            builder.AppendLine($"{nameof(Cfet)}: {Cfet}");
            builder.AppendLine($"{nameof(CurrentLimiting)}: {CurrentLimiting}");
            
            return builder.ToString();
        }
    }
}
