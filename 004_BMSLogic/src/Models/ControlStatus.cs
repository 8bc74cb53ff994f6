using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Control status 
    /// </summary>
    public class ControlStatus : BatteryResponse
    {
        /// <summary>
        /// Test mode
        /// </summary>
        public BatteryEnableDisable TestMode { get; private set; }

        /// <summary>
        /// Led alarm function
        /// </summary>
        public BatteryEnableDisable LedAlarmFunction { get; private set; }

        /// <summary>
        /// Charging current limiting function
        /// </summary>
        public BatteryEnableDisable ChargingCurrentLimitingFunction { get; private set; }

        /// <summary>
        /// Current limiting gear
        /// </summary>
        public BatteryGear CurrentLimitingGear { get; private set; }

        /// <summary>
        /// Dfet
        /// </summary>
        public BatteryEnableDisable Dfet { get; private set; }

        /// <summary>
        /// Cfet
        /// </summary>
        public BatteryEnableDisable Cfet { get; private set; }

        /// <summary>
        /// Buzzer alarm function
        /// </summary>
        public BatteryEnableDisable BuzzerAlarmFunction { get; private set; }

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // Consumes one byte from the queue, which holds the flags for this status.
            var mask = BatteryReader.ReadByte(queue);

            // Bit 6 is not read, so its value never affects any property.
            TestMode = mask.GetBit(7) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;
            LedAlarmFunction = mask.GetBit(5) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;
            ChargingCurrentLimitingFunction = mask.GetBit(4) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;
            // Bit 3 selects a gear rather than an enable flag: set means Second, clear means
            // First.
            CurrentLimitingGear = mask.GetBit(3) ? BatteryGear.Second : BatteryGear.First;
            Dfet = mask.GetBit(2) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;
            Cfet = mask.GetBit(1) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;
            BuzzerAlarmFunction = mask.GetBit(0) ? BatteryEnableDisable.Enable : BatteryEnableDisable.Disable;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Every line ends with a break so the enclosing report can append the block as is.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(TestMode)}: {TestMode}");
            builder.AppendLine($"{nameof(LedAlarmFunction)}: {LedAlarmFunction}");
            builder.AppendLine($"{nameof(ChargingCurrentLimitingFunction)}: {ChargingCurrentLimitingFunction}");
            builder.AppendLine($"{nameof(CurrentLimitingGear)}: {CurrentLimitingGear}");
            builder.AppendLine($"{nameof(Dfet)}: {Dfet}");
            builder.AppendLine($"{nameof(Cfet)}: {Cfet}");
            builder.AppendLine($"{nameof(BuzzerAlarmFunction)}: {BuzzerAlarmFunction}");
            
            return builder.ToString();
        }
    }
}
