/*
 * Decodes message fields from a queue of bytes, and each read dequeues from the front, so callers
 * must read fields in message order. Each unit reader takes a raw 16-bit value from ReadUshort or
 * ReadShort and scales it by a fixed divisor. Running out of bytes at any point throws
 * BatteryException.INVALID_MESSAGE_SIZE, and bytes already dequeued stay consumed.
 */
using BMS.Logic.Extensions;
using BMS.Logic.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BMS.Logic.Services
{
    internal static class BatteryReader
    {
        public static byte ReadByte(Queue<byte> _datas)
        {
            if (_datas.Count == 0)
                throw BatteryException.INVALID_MESSAGE_SIZE;
            return _datas.Dequeue();
        }

        public static ushort ReadUshort(Queue<byte> _datas)
        {
            var high = ReadByte(_datas);
            // The first dequeued byte is passed as the high argument; with one byte left, that
            // byte is consumed before the second ReadByte throws.
            var low = ReadByte(_datas);

            return ByteExtension.ComposeUshort(high, low);
        }

        public static short ReadShort(Queue<byte> _datas)
        {
            // C# evaluates the operands left to right, so the first byte is the high half; the
            // cast makes it signed, e.g. 0xFF,0x38 gives 0xFF38 = -200.
            return (short)((ReadByte(_datas) << 8) + ReadByte(_datas));
        }

        public static string ReadString(Queue<byte> _datas)
        {
            var sb = new StringBuilder();
            // Consumes every remaining byte, one char per byte (code points 0–255); an empty queue
            // yields "".
            while (_datas.Count != 0)
            {
                sb.Append($"{Convert.ToChar(ReadByte(_datas))}");
            }
            return sb.ToString();
        }

        public static MilliVoltage ReadMilliVoltage(Queue<byte> queue)
        {
            var v = BatteryReader.ReadUshort(queue);
            return new MilliVoltage()
            {
                Value = v
            };
        }
        public static TotalVoltage ReadTotalVoltage(Queue<byte> queue)
        {
            var v = BatteryReader.ReadUshort(queue);
            return new TotalVoltage()
            {
                Value = (decimal)v / (decimal)1000.0
            };
        }
        public static Temperature ReadTemperature(Queue<byte> queue)
        {
            var t = BatteryReader.ReadUshort(queue);
            return new Temperature()
            {
                Value = (decimal)(t - 2730) / (decimal)10.0
            };
        }
        public static Amper ReadAmper(Queue<byte> queue)
        {
            return new Amper()
            {
                Value = (decimal)BatteryReader.ReadUshort(queue) / (decimal)100.0
            };
        }

        public static Amper ReadWholeAmper(Queue<byte> queue)
        {
            // Signed and unscaled, so -5 stays -5.
            var v = BatteryReader.ReadShort(queue);
            return new Amper()
            {
                Value = v
            };
        }

        public static Amper ReadAmperPossibleMinus(Queue<byte> queue)
        {
            // Signed, unlike ReadAmper: 0xFF38 (-200) gives -2.00.
            var t = BatteryReader.ReadShort(queue);
            return new Amper()
            {
                Value = (decimal)t / (decimal)100.0
            };
        }

        public static Amper ReadMilliAmper(Queue<byte> queue)
        {
            var t = BatteryReader.ReadUshort(queue);
            return new Amper()
            {
                Value = (decimal)t / (decimal)1000.0
            };
        }
        public static Capacity ReadCapacity(Queue<byte> queue)
        {
            var cap = BatteryReader.ReadUshort(queue);
            return new Capacity()
            {
                Value = (decimal)cap / (decimal)100.0
            };
        }
        public static BatteryAlarm ReadAlarm(Queue<byte> queue)
        {
            // The enum cast does not check the value, so a byte with no matching member still
            // yields a BatteryAlarm.
            return (BatteryAlarm)BatteryReader.ReadByte(queue);
        }
        public static DateTime ReadTime(Queue<byte> queue)
        {
            // The year byte is an offset from 2000, so the year ranges from 2000 to 2255.
            int year = 2000 + BatteryReader.ReadByte(queue);
            int month = BatteryReader.ReadByte(queue);
            int day = BatteryReader.ReadByte(queue);
            int hour = BatteryReader.ReadByte(queue);
            int minute = BatteryReader.ReadByte(queue);
            int second = BatteryReader.ReadByte(queue);
            // Out-of-range fields, such as month 0 or day 32, make the DateTime constructor throw
            // ArgumentOutOfRangeException.
            return new DateTime(year, month, day, hour, minute, second);
        }
    }
}
