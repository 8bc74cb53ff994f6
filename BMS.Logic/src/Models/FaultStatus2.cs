/*
 * Decodes a second fault byte into six flags, FAILURE for a set bit and NORMAL for a clear one.
 * Read takes one byte from the queue via BatteryReader, and ToString lists the flags one per line.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Fault status 2 
    /// </summary>
    public class FaultStatus2 : BatteryResponse
    {
        /// <summary>
        /// Flow limiting
        /// </summary>
        public BatteryFailure FlowLimiting { get; private set; }

        /// <summary>
        /// Sampling
        /// </summary>
        public BatteryFailure Sampling { get; private set; }

        /// <summary>
        /// Battery cells
        /// </summary>
        public BatteryFailure BatteryCells { get; private set; }

        /// <summary>
        /// Ntc
        /// </summary>
        public BatteryFailure Ntc { get; private set; }

        /// <summary>
        /// Charge mos
        /// </summary>
        public BatteryFailure ChargeMOS { get; private set; }

        /// <summary>
        /// Discharge mos
        /// </summary>
        public BatteryFailure DischargeMOS { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Bits 7 and 3 are not read; bits 6, 5, 4, 2, 1 and 0 each map to one property.
            var mask = BatteryReader.ReadByte(queue);

            // A byte with only bits 4 and 0 set marks BatteryCells and DischargeMOS as FAILURE and
            // leaves the rest NORMAL.
            FlowLimiting = mask.GetBit(6) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            Sampling = mask.GetBit(5) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            BatteryCells = mask.GetBit(4) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            Ntc = mask.GetBit(2) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            // Charge is bit 1 and discharge bit 0 here, swapped relative to FaultStatus.
            ChargeMOS = mask.GetBit(1) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;
            DischargeMOS = mask.GetBit(0) ? BatteryFailure.FAILURE : BatteryFailure.NORMAL;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Output follows bit order, highest bit first, and every line ends with a newline.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(FlowLimiting)}: {FlowLimiting}");
            builder.AppendLine($"{nameof(Sampling)}: {Sampling}");
            builder.AppendLine($"{nameof(BatteryCells)}: {BatteryCells}");
            builder.AppendLine($"{nameof(Ntc)}: {Ntc}");
            builder.AppendLine($"{nameof(ChargeMOS)}: {ChargeMOS}");
            builder.AppendLine($"{nameof(DischargeMOS)}: {DischargeMOS}");
            
            return builder.ToString();
        }
    }
}
