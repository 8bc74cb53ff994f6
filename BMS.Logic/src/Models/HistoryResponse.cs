/*
 * Parses one history record: a timestamp, count-prefixed cell voltages, count-prefixed
 * temperatures, pack current, total voltage and two capacities. Six status blocks and a cycle
 * counter follow. Every step reads from the front of the same queue, so the order in Read is the
 * byte layout. ToString walks the same fields in the same order.
 */
using BMS.Logic.Services;
using System;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    public class HistoryResponse : BatteryResponse, IInfoStatus, IStatuses
    {
        public DateTime Time { get; private set; }

        public byte CellNumber { get; private set; }
        /// <summary>
        /// Keys start at 1, not 0. The dictionary is created once per instance and never cleared.
        /// </summary>
        public Dictionary<byte, MilliVoltage> CellsVoltage { get; } = new Dictionary<byte, MilliVoltage>();

        public byte TemperatureNumber { get; private set; }
        public Dictionary<byte, Temperature> Temperatures { get; } = new Dictionary<byte, Temperature>();

        public Amper PackCurrent { get; private set; }
        public TotalVoltage PackTotalVoltage { get; private set; }
        public Capacity PackRemainingCapacity { get; private set; }
        public Capacity PackFullCapacity { get; private set; }

        public override void Read(Queue<byte> queue)
        {
            Time = BatteryReader.ReadTime(queue);

            // This count byte decides how many voltage reads follow; a count of 0 skips the loop
            // and goes straight to the temperature count.
            CellNumber = BatteryReader.ReadByte(queue);

            // A byte counter is enough: with CellNumber 255 the loop exits when a reaches 255, and
            // a + 1 never goes past 255.
            for (byte a = 0; a < CellNumber; a++)
            {
                // For CellNumber 3 this adds keys 1, 2 and 3. Add rejects duplicate keys, so a
                // second Read on the same instance throws ArgumentException unless the count is 0.
                CellsVoltage.Add((byte)(a + 1), BatteryReader.ReadMilliVoltage(queue));
            }

            TemperatureNumber = BatteryReader.ReadByte(queue);

            for (byte a = 0; a < TemperatureNumber; a++)
            {
                Temperatures.Add((byte)(a + 1), BatteryReader.ReadTemperature(queue));
            }

            PackCurrent = BatteryReader.ReadAmperPossibleMinus(queue);
            PackTotalVoltage = BatteryReader.ReadTotalVoltage(queue);

            PackRemainingCapacity = BatteryReader.ReadCapacity(queue);
            PackFullCapacity = BatteryReader.ReadCapacity(queue);

            // These objects already exist from their property initialisers, so they can fill
            // themselves here; their six reads must stay in this order.
            ProtectionStatus1.Read(queue);
            ProtectionStatus2.Read(queue);
            FaultStatus.Read(queue);
            AlarmState1.Read(queue);
            AlarmState2.Read(queue);
            IndicationStatus.Read(queue);

            ChargeDischargeCycles = BatteryReader.ReadUshort(queue);
        }

        public ProtectionStatus1 ProtectionStatus1 { get; } = new ProtectionStatus1();
        public ProtectionStatus2 ProtectionStatus2 { get; } = new ProtectionStatus2();
        public FaultStatus FaultStatus { get; } = new FaultStatus();
        public AlarmState1 AlarmState1 { get; } = new AlarmState1();
        public AlarmState2 AlarmState2 { get; } = new AlarmState2();
        public IndicationStatus IndicationStatus { get; } = new IndicationStatus();
        public ushort ChargeDischargeCycles { get; private set; }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine($"{nameof(Time)}: {Time}");

            sb.AppendLine($"{nameof(CellNumber)}: {CellNumber}");

            foreach (var a in CellsVoltage)
            {
                sb.AppendLine($"{nameof(CellsVoltage)}{a.Key}: {a.Value}");
            }

            sb.AppendLine($"{nameof(TemperatureNumber)}: {TemperatureNumber}");

            foreach (var a in Temperatures)
            {
                sb.AppendLine($"{nameof(Temperatures)}{a.Key}: {a.Value}");
            }

            sb.AppendLine($"{nameof(PackCurrent)}: {PackCurrent}");
            sb.AppendLine($"{nameof(PackTotalVoltage)}: {PackTotalVoltage}");

            sb.AppendLine($"{nameof(PackRemainingCapacity)}: {PackRemainingCapacity}");
            sb.AppendLine($"{nameof(PackFullCapacity)}: {PackFullCapacity}");

            // These six lines use Append rather than AppendLine, so any line break between blocks
            // comes from each status object's own ToString.
            sb.Append($"{nameof(ProtectionStatus1)}: {ProtectionStatus1}");
            sb.Append($"{nameof(ProtectionStatus2)}: {ProtectionStatus2}");
            sb.Append($"{nameof(FaultStatus)}: {FaultStatus}");
            sb.Append($"{nameof(AlarmState1)}: {AlarmState1}");
            sb.Append($"{nameof(AlarmState2)}: {AlarmState2}");
            sb.Append($"{nameof(IndicationStatus)}: {IndicationStatus}");

            sb.AppendLine($"{nameof(ChargeDischargeCycles)}: {ChargeDischargeCycles}");

            return sb.ToString();
        }
    }
}
