/*
 * Turns one control byte into seven settings: six enable or disable switches and one current
 * limiting gear choice. Read consumes a single byte through BatteryReader and tests its bits one
 * by one. PackAlarmInformation calls it between IndicationStatus and FaultStatus, so moving that
 * call would shift every later field. ToString writes one line per setting.
 */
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
            // Bit 6 of this byte is not mapped, so seven of the eight bits produce properties.
            var mask = BatteryReader.ReadByte(queue);

            // A set bit means ENABLE and a clear bit DISENABLE; with only bits 7 and 1 set,
            // TestMode and Cfet are ENABLE and the other switches DISENABLE, while
            // CurrentLimitingGear is HIGHT_GEAR because bit 3 is clear.
            TestMode = mask.GetBit(7) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;
            LedAlarmFunction = mask.GetBit(5) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;
            ChargingCurrentLimitingFunction = mask.GetBit(4) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;
            // Bit 3 selects a gear rather than an enable flag: set means LOW_GEAR, clear means
            // HIGHT_GEAR.
            CurrentLimitingGear = mask.GetBit(3) ? BatteryGear.LOW_GEAR : BatteryGear.HIGHT_GEAR;
            // Dfet and Cfet sit on bits 2 and 1; IndicationStatus reads flags with the same names
            // from bits 2 and 1 of its own byte, but as ON or OFF.
            Dfet = mask.GetBit(2) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;
            Cfet = mask.GetBit(1) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;
            BuzzerAlarmFunction = mask.GetBit(0) ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE;


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Each entry ends with a newline, and the enum values print by their member names.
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
