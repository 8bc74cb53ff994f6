/*
 * Fluent extension methods that append request fields to a byte list, each returning the same list
 * so calls chain from Create(). Decimal quantities are scaled to integers with Convert.ToInt32,
 * which rounds half to even, and split into two bytes by Decompose, which decides the byte order.
 * Single-byte helpers use Convert.ToByte, which throws OverflowException for values above 255
 * rather than truncating.
 */
using System;
using System.Collections.Generic;
using BMS.Logic.Models;
using BMS.Logic.Interfaces;
using BMS.Logic.Extensions;

namespace BMS.Logic.Services
{
    internal static class BatteryWriter
    {
        public static List<byte> Create()
        {
            return new List<byte>();
        }

        public static List<byte> AddByte(this List<byte> list, byte b)
        {
            list.Add(b);
            return list;
        }

        public static List<byte> AddPack(this List<byte> list, BatteryPack pack)
        {
            return list.AddByte((byte)pack);
        }

        public static List<byte> AddCommand(this List<byte> list, BatteryCommand command)
        {
            return list.AddByte((byte)command);
        }

        public static List<byte> AddControl(this List<byte> list, BatteryEnableDisable control)
        {
            // Written as the readers decode it: 0 is ENABLE, like AddBool.
            return list.AddByte(control == BatteryEnableDisable.ENABLE ? (byte)0 : (byte)1);
        }

        /// <summary>
        /// True is written as 0 and false as 1.
        /// </summary>
        public static List<byte> AddBool(this List<byte> list, bool value)
        {
            return list.AddByte(value ? (byte)0 : (byte)1);
        }

        public static List<byte> AddUshort(this List<byte> list, ushort value)
        {
            value.Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }

        /// <summary>
        /// Written in hundredths of an AH: 10.5 becomes 1050, then two bytes.
        /// </summary>
        public static List<byte> AddCapacity(this List<byte> list, Capacity value)
        {
            Convert.ToInt32(value.Value * 100).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);            
        }

        public static List<byte> AddMilliVoltage(this List<byte> list, MilliVoltage value)
        {
            value.Value.Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);            
        }

        /// <summary>
        /// Written in thousandths of a volt: 52.1 becomes 52100.
        /// </summary>
        public static List<byte> AddTotalVoltage(this List<byte> list, TotalVoltage value)
        {
            Convert.ToInt32(value.Value * 1000).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }

        /// <summary>
        /// Written in hundredths of an amp: 1.25 becomes 125.
        /// </summary>
        public static List<byte> AddAmper(this List<byte> list, Amper value)
        {
            Convert.ToInt32(value.Value * 100).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }

        /// <summary>
        /// Convert.ToInt16 rounds to whole amps, half to even, so 2.5 becomes 2; values outside
        /// -32768 to 32767 throw OverflowException.
        /// </summary>
        public static List<byte> AddWholeAmper(this List<byte> list, Amper value)
        {
            ((int)Convert.ToInt16(value.Value)).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }      
        
        /// <summary>
        /// Written in thousandths of an amp: 1.25 becomes 1250.
        /// </summary>
        public static List<byte> AddMilliAmper(this List<byte> list, Amper value)
        {
            Convert.ToInt32(value.Value * 1000).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }

        /// <summary>
        /// Scaled to tenths and shifted by 2730: 25.0 becomes 250 + 2730 = 2980.
        /// </summary>
        public static List<byte> AddTemperature(this List<byte> list, Temperature value)
        {
            (Convert.ToInt32(value.Value * 10) + 2730).Decompose(out var first, out var second);
            return list.AddByte(first).AddByte(second);
        }
        
        /// <summary>
        /// Six bytes in the order year minus 2000, month, day, hour, minute, second; a year before
        /// 2000 or after 2255 makes Convert.ToByte throw.
        /// </summary>
        public static List<byte> AddTime(this List<byte> list, DateTime value)
        {
            var year = Convert.ToByte(value.Year - 2000);
            var month = Convert.ToByte(value.Month);
            var day = Convert.ToByte(value.Day);
            var hours = Convert.ToByte(value.Hour);
            var minutes = Convert.ToByte(value.Minute);
            var seconds = Convert.ToByte(value.Second);
            
            return list.AddByte(year).AddByte(month).AddByte(day).AddByte(hours).AddByte(minutes).AddByte(seconds);
        }

        /// <summary>
        /// One byte per char, with no length prefix or terminator; a char above 255 makes
        /// Convert.ToByte throw OverflowException.
        /// </summary>
        public static List<byte> AddString(this List<byte> list, string value)
        {
            foreach(var ch in value)
            {
                list.Add(Convert.ToByte(ch));
            }
            return list;
        }

        /// <summary>
        /// Integer division by 100 drops the remainder: 1250 becomes 12. Delays from 25600 up give
        /// a quotient above 255 and throw.
        /// </summary>
        public static List<byte> AddDelay(this List<byte> list, ushort delay)
        {
            var p = Convert.ToByte(delay / 100);
            return list.AddByte(p);
        }

        /// <summary>
        /// Integer division by 25: 1250 becomes 50. Delays from 6400 up give a quotient above 255
        /// and throw.
        /// </summary>
        public static List<byte> AddDelay2(this List<byte> list, ushort delay)
        {
            var p = Convert.ToByte(delay / 25);
            return list.AddByte(p);
        }
    }
}
