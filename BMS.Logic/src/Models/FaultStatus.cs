/*
 * Maps one fault byte to seven component flags, each FAILURE when its bit is set and NORMAL when
 * clear. Read consumes the byte through BatteryReader, and PackAlarmInformation calls it right
 * after ControlStatus and before the two equilibrium bytes. ToString prints one line per
 * component.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Fault status 
    /// </summary>
    public class FaultStatus : BatteryResponse
    {
        /// <summary>
        /// Heating film
        /// </summary>
        public BatteryFailure HeatingFilm { get; private set; }

        /// <summary>
        /// Ccb
        /// </summary>
        public BatteryFailure CCB { get; private set; }

        /// <summary>
        /// Sampling
        /// </summary>
        public BatteryFailure Sampling { get; private set; }

        /// <summary>
        /// Battery cells
        /// </summary>
        public BatteryFailure BatteryCells { get; private set; }

        /// <summary>
        /// Temperature sensor
        /// </summary>
        public BatteryFailure TemperatureSensor { get; private set; }

        /// <summary>
        /// Discharge mos
        /// </summary>
        public BatteryFailure DischargeMOS { get; private set; }

        /// <summary>
        /// Charge mos
        /// </summary>
        public BatteryFailure ChargeMOS { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Bits 7 to 4 and 2 to 0 are mapped; bit 3 is not read.
            var mask = BatteryReader.ReadByte(queue);

            // With only bits 6 and 2 set, CCB and TemperatureSensor come out FAILURE and the other
            // five NORMAL.
            HeatingFilm = mask.GetBit(7) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            CCB = mask.GetBit(6) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            Sampling = mask.GetBit(5) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            BatteryCells = mask.GetBit(4) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            TemperatureSensor = mask.GetBit(2) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            // In this byte discharge sits on bit 1 and charge on bit 0, the reverse of
            // FaultStatus2, so the two classes cannot share one bit table.
            DischargeMOS = mask.GetBit(1) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            ChargeMOS = mask.GetBit(0) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Each line ends in a newline, so the whole text can be appended as a block.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(HeatingFilm)}: {HeatingFilm}");
            builder.AppendLine($"{nameof(CCB)}: {CCB}");
            builder.AppendLine($"{nameof(Sampling)}: {Sampling}");
            builder.AppendLine($"{nameof(BatteryCells)}: {BatteryCells}");
            builder.AppendLine($"{nameof(TemperatureSensor)}: {TemperatureSensor}");
            builder.AppendLine($"{nameof(DischargeMOS)}: {DischargeMOS}");
            builder.AppendLine($"{nameof(ChargeMOS)}: {ChargeMOS}");
            
            return builder.ToString();
        }
    }
}
