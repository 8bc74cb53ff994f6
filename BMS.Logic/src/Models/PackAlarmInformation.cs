/*
 * Parses the alarm block of one battery pack from a byte queue, reading fields in a fixed wire
 * order. That order is a cell count and that many cell alarms, a temperature count and that many
 * temperature alarms, three current and voltage alarms, five status objects, two equilibrium bytes
 * and two alarm state bytes. Every nested status object reads its own bytes from the same queue,
 * so the call order in Read is the frame layout. The dictionaries are created once per instance
 * and only added to, so a second Read on the same object would fail on duplicate keys, which is
 * why PackAlarmResponse builds a new instance per pack.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Services;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Alarm information of a battery pack
    /// </summary>
    public class PackAlarmInformation : BatteryResponse, IStatuses
    {
        /// <summary>
        /// Cell number
        /// </summary>
        public byte CellNumber { get; private set; }


        /// <summary>
        /// Cell battery alarms
        /// </summary>
        public Dictionary<byte, BatteryAlarm> CellsVoltage { get; } = new Dictionary<byte, BatteryAlarm>();


        /// <summary>
        /// Temperature number
        /// </summary>
        public byte TemperatureNumber { get; private set; }


        /// <summary>
        /// Battery temperature alarms
        /// </summary>
        public Dictionary<byte, BatteryAlarm> TemperatureAlarms { get; } = new Dictionary<byte, BatteryAlarm>();
        

        /// <summary>
        /// Charging current alarm
        /// </summary>
        public BatteryAlarm ChargingCurrentAlarm { get; private set; }


        /// <summary>
        /// Total voltage alarm
        /// </summary>
        public BatteryAlarm TotalVoltageAlarm { get; private set; }


        /// <summary>
        /// Discharging current alarm
        /// </summary>
        public BatteryAlarm DischargingCurrentAlarm { get; private set; }

        /// <inheritdoc/>
        public ProtectionStatus1 ProtectionStatus1 { get; } = new ProtectionStatus1();
        /// <inheritdoc/>
        public ProtectionStatus2 ProtectionStatus2 { get; } = new ProtectionStatus2();
        /// <inheritdoc/>
        public IndicationStatus IndicationStatus { get; } = new IndicationStatus();
        /// <inheritdoc/>
        public ControlStatus ControlStatus { get; } = new ControlStatus();
        /// <inheritdoc/>
        public FaultStatus FaultStatus { get; } = new FaultStatus();


        /// <summary>
        /// Equilibrium states
        /// </summary>
        public Dictionary<byte, bool> EquilibriumStates { get; } = new Dictionary<byte, bool>();


        /// <inheritdoc/>
        public AlarmState1 AlarmState1 { get; } = new AlarmState1();
        /// <inheritdoc/>
        public AlarmState2 AlarmState2 { get; } = new AlarmState2();

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            // The count byte sets how many alarm entries follow; a count of 0 reads none and
            // leaves CellsVoltage empty.
            CellNumber = BatteryReader.ReadByte(queue);

            for (byte i = 0; i < CellNumber; i++)
            {
                // Keys are 1-based, so a count of 3 gives keys 1, 2 and 3; Dictionary.Add throws
                // if a key already exists.
                CellsVoltage.Add((byte)(i + 1), BatteryReader.ReadAlarm(queue));
            }

            // This count is read only after all cell alarms, because its position in the frame
            // depends on the cell count.
            TemperatureNumber = BatteryReader.ReadByte(queue);

            for (byte i = 0; i < TemperatureNumber; i++)
            {
                TemperatureAlarms.Add((byte)(i + 1), BatteryReader.ReadAlarm(queue));
            }

            ChargingCurrentAlarm = BatteryReader.ReadAlarm(queue);
            TotalVoltageAlarm = BatteryReader.ReadAlarm(queue);
            DischargingCurrentAlarm = BatteryReader.ReadAlarm(queue);

            ProtectionStatus1.Read(queue);
            ProtectionStatus2.Read(queue);
            IndicationStatus.Read(queue);
            ControlStatus.Read(queue);
            FaultStatus.Read(queue);

            // The first equilibrium byte fills keys 1 to 8 from bits 0 to 7, so bit 0 becomes key
            // 1.
            var equilibriumMask = BatteryReader.ReadByte(queue);

            for (byte i = 0; i < 8; i++)
            {
                EquilibriumStates.Add((byte)(i + 1), equilibriumMask.GetBit(i));
            }

            equilibriumMask = BatteryReader.ReadByte(queue);
            for (byte i = 0; i < 8; i++)
            {
                // The second byte is offset by 8, so bit 2 becomes key 2 + 8 + 1 = 11; the two
                // loops always give exactly 16 entries, whatever CellNumber is.
                EquilibriumStates.Add((byte)(i + 8 + 1), equilibriumMask.GetBit(i));
            }

            AlarmState1.Read(queue);
            AlarmState2.Read(queue);


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Scalar fields use AppendLine, while the nested status objects use Append because
            // their own text already ends with a newline; the first line of each nested block
            // therefore shares a line with its label.
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(CellNumber)}: {CellNumber}");


            foreach (var item in CellsVoltage)
            {
                // Dictionary entries print as the property name joined directly to the key, for
                // example CellsVoltage3 for the third cell.
                builder.AppendLine($"{nameof(CellsVoltage)}{item.Key}: {item.Value}");
            }
            
            builder.AppendLine($"{nameof(TemperatureNumber)}: {TemperatureNumber}");


            foreach (var item in TemperatureAlarms)
            {
                builder.AppendLine($"{nameof(TemperatureAlarms)}{item.Key}: {item.Value}");
            }
            
            builder.AppendLine($"{nameof(ChargingCurrentAlarm)}: {ChargingCurrentAlarm}");
            builder.AppendLine($"{nameof(TotalVoltageAlarm)}: {TotalVoltageAlarm}");
            builder.AppendLine($"{nameof(DischargingCurrentAlarm)}: {DischargingCurrentAlarm}");
            builder.Append($"{nameof(ProtectionStatus1)}: {ProtectionStatus1}");
            builder.Append($"{nameof(ProtectionStatus2)}: {ProtectionStatus2}");
            builder.Append($"{nameof(IndicationStatus)}: {IndicationStatus}");
            builder.Append($"{nameof(ControlStatus)}: {ControlStatus}");
            builder.Append($"{nameof(FaultStatus)}: {FaultStatus}");


            foreach (var item in EquilibriumStates)
            {
                builder.AppendLine($"{nameof(EquilibriumStates)}{item.Key}: {item.Value}");
            }
            
            builder.Append($"{nameof(AlarmState1)}: {AlarmState1}");
            builder.Append($"{nameof(AlarmState2)}: {AlarmState2}");
            
            return builder.ToString();
        }
    }
}
