/*
 * Reads an info flag and a pack count, then parses up to that many PackAlarmInformation blocks
 * from the same queue, keyed from 1.
 */
using BMS.Logic.Services;
using System;
using System.Collections.Generic;
using System.Text;

namespace BMS.Logic.Models
{
    /// <summary>
    /// Get pack alarm 
    /// </summary>
    public class PackAlarmResponse : BatteryResponse
    {
        /// <summary>
        /// Info flag
        /// </summary>
        public byte InfoFlag { get; private set; }

        /// <summary>
        /// Pack number
        /// </summary>
        public byte PackNumber { get; private set; }


        /// <summary>
        /// Battery alarms
        /// </summary>
        public Dictionary<byte, PackAlarmInformation> Packs { get; } = new Dictionary<byte, PackAlarmInformation>();

        /// <inheritdoc/>
        public override void Read(Queue<byte> queue)
        {
            InfoFlag = BatteryReader.ReadByte(queue);
            PackNumber = BatteryReader.ReadByte(queue);

            // Each pack gets a fresh object because its dictionaries accept each key only once.
            for (byte i = 0; i < PackNumber; i++)
            {
                try
                {
                    var pack = new PackAlarmInformation();

                    // Add runs only after a complete Read, so a pack that throws partway is not
                    // stored, though any bytes it already took stay consumed.
                    pack.Read(queue);
                    Packs.Add((byte)(i + 1), pack);
                }
                catch(Exception)
                {
                    // Any exception ends parsing, leaving Packs with fewer entries than
                    // PackNumber, while PackNumber keeps the announced count.
                    break;
                }
            }


        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine($"{nameof(InfoFlag)}: {InfoFlag}");
            builder.AppendLine($"{nameof(PackNumber)}: {PackNumber}");


            foreach (var item in Packs)
            {
                builder.AppendLine($"{nameof(Packs)}{item.Key}: {item.Value}");
            }
            
            return builder.ToString();
        }
    }
}
