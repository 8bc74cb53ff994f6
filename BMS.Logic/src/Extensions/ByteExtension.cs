using System;
using System.Linq;

namespace BMS.Logic.Extensions
{
    /// <summary>
    /// Bit and byte helpers for frame encoding.
    /// </summary>
    public static class ByteExtension
    {
        public static byte[] StringToByteArray(string hex)
        {            
            // Reads pairs of hex characters. A string of odd length makes Substring throw on the
            // last character.
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        /// <summary>
        /// To the hexadecimal string.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static string ToHexString(this byte b)
        {
            return b.ToString("X2");
        }

        public static string ByteArrayToString(this byte[] ba)
        {
            // Turns bytes into continuous uppercase hex, for example { 0x1A, 0x2B } becomes
            // "1A2B".
            return BitConverter.ToString(ba).Replace("-", "");
        }

        /// <summary>
        /// Gets the bit.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public static bool GetBit(this byte b, byte index)
        {
            // max index is 0 - 7

            byte value = (byte)(1 << index);

            // The index must be 0 to 7. A higher index shifts the bit out of the byte mask and
            // always returns false.
            return (b & value) != 0;
        }

        /// <summary>
        /// Sets the bit.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="index">The index.</param>
        /// <param name="value">if set to <c>true</c> [value].</param>
        /// <returns></returns>
        public static byte SetBit(this byte b, byte index, bool value)
        {
            // The parameter b is a copy. Only the returned value carries the change.
            byte bit = (byte)(1 << index);
            if (value)
            {
                return b = (byte)(b | bit);
            }
            else
            {
                // 0xFF minus the bit gives a mask with only that bit cleared.
                bit = (byte)(0xff - bit);
                return b = (byte)(b & bit);
            }
        }

        /// <summary>
        /// Decompose the specified bits.
        /// </summary>
        /// <param name="b">The bits.</param>
        /// <param name="high">The high.</param>
        /// <param name="low">The low.</param>
        public static void Decompose(this byte b, out byte high, out byte low)
        {
            // Splits a byte into its nibbles, for example 0xA6 gives high 0x0A and low 0x06.
            high = (byte)(b >> 4);
            low = (byte)(b & 0x0F);
        }

        /// <summary>
        /// Composes the specified most significant bits.
        /// </summary>
        /// <param name="high">The high.</param>
        /// <param name="low">The low.</param>
        /// <returns></returns>
        public static byte Compose(byte high, byte low)
        {
            // The high value is shifted without a mask. Bits above 4 are cut off when the result
            // is cast to byte.
            return (byte)((high << 4) | (low & 0x0f));
        }

        /// <summary>
        /// Decompose the specified bits.
        /// </summary>
        /// <param name="b">The bits.</param>
        /// <param name="high">The high.</param>
        /// <param name="low">The low.</param>
        public static void Decompose(this int b, out byte high, out byte low)
        {
            // Keeps only the low 16 bits. Higher bits of the int are dropped.
            high = (byte)(b >> 8);
            low = (byte)(b & 0xff);
        }

        /// <summary>
        /// Compose the specified most significant bits.
        /// </summary>
        /// <param name="high">The high.</param>
        /// <param name="low">The low.</param>
        /// <returns></returns>
        public static int ComposeInt(byte high, byte low)
        {
            // The inputs are not masked. Example: high 0x12 and low 0x34 give 0x1234.
            return (high << 8) | (low);
        }

        public static void Decompose(this ushort b, out byte high, out byte low)
        {
            high = (byte)(b >> 8);
            low = (byte)(b & 0xff);
        }

        public static ushort ComposeUshort(byte high, byte low)
        {
            return (ushort)((high << 8) | (low));
        }

        /// <summary>
        /// To bits string.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static string ToStringBinary(this byte b)
        {
            return Convert.ToString(b, 2).PadLeft(8, '0');
        }

        /// <summary>
        /// Gets the parity.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <returns></returns>
        public static bool GetParity(this byte b)
        {
            int c = 0;
            for (byte i = 0; i < 8; i++)
            {
                if (GetBit(b, i))
                {
                    c++;
                }
            }

            // Returns true when an odd number of bits is set.
            return (c % 2) == 1;
        }

        /// <summary>
        /// Gets the nibbles.
        /// </summary>
        /// <param name="b">The value.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public static byte GetNibbles(this byte b, byte startIndex, byte length = 1)
        {
            // Despite the name, startIndex and length count bits, not nibbles. Example: 0xA6 with
            // (4, 4) gives 0x0A.
            byte mask = 0;
            for (byte i = startIndex; i < startIndex + length; ++i)
            {
                mask += (byte)(1 << i);
            }

            return (byte)((b & mask) >> startIndex);
        }
    }
}
