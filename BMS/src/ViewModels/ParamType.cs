/*
 * Supplies IParamType implementations for ushort, short and their nullable forms. Each one
 * converts to and from the decimal used by ParamSetting, adds and compares values to step through
 * a range, and parses and formats strings with Formatter.Provider. The nullable variants treat
 * null as 0 when converting to decimal, carry null through Add, and sort null below every value.
 */
using System;
using System.Collections.Generic;

namespace BMS.ViewModels
{
    class UshortParamType : IParamType<ushort>
    {
        /// <summary>
        /// Convert.ToUInt16 rounds to the nearest integer with ties to even, so 2.5 becomes 2 and
        /// 3.5 becomes 4. It throws OverflowException outside 0 to 65535, for example on a negative
        /// configured bound.
        /// </summary>
        ushort IParamType<ushort>.ConvertFrom(decimal value)
            => Convert.ToUInt16(value);

        decimal IParamType<ushort>.ConvertTo(ushort value)
            => Convert.ToDecimal(value);

        /// <summary>
        /// The sum is computed as int and cast back, so in an unchecked context 65000 + 1000
        /// becomes 464.
        /// </summary>
        ushort IParamType<ushort>.Add(ushort value1, ushort value2)
            => (ushort)(value1 + value2);

        int IParamType<ushort>.Compare(ushort value1, ushort value2)
            => Comparer<ushort>.Default.Compare(value1, value2);

        /// <summary>
        /// The untyped overload unboxes both arguments and throws InvalidCastException unless each
        /// is a boxed ushort.
        /// </summary>
        int IParamType.Compare(object value1, object value2)
            => Comparer<ushort>.Default.Compare((ushort)value1, (ushort)value2);

        /// <summary>
        /// Null or empty text gives null. Any other text must parse as a ushort, or ushort.Parse
        /// throws FormatException or OverflowException.
        /// </summary>
        object IParamType.FromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return ushort.Parse(str, Formatter.Provider);
            }
            return null;
        }

        string IParamType.ToString(object value)
        {
            if (value != null)
            {
                return ((ushort)value).ToString(Formatter.Provider);
            }
            return null;
        }
    }

    class NullableUshortParamType : IParamType<ushort?>
    {
        ushort? IParamType<ushort?>.ConvertFrom(decimal value)
            => Convert.ToUInt16(value);

        decimal IParamType<ushort?>.ConvertTo(ushort? value)
            => Convert.ToDecimal(value ?? 0);

        /// <summary>
        /// Lifted int arithmetic yields null when either operand is null, before the cast back to
        /// ushort?.
        /// </summary>
        ushort? IParamType<ushort?>.Add(ushort? value1, ushort? value2)
            => (ushort?)((int?)value1 + (int?)value2);

        int IParamType<ushort?>.Compare(ushort? value1, ushort? value2)
            => Comparer<ushort?>.Default.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
            => Comparer<ushort?>.Default.Compare((ushort?)value1, (ushort?)value2);

        object IParamType.FromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return ushort.Parse(str, Formatter.Provider);
            }
            return null;
        }

        string IParamType.ToString(object value)
        {
            if (value != null)
            {
                // A boxed non-null ushort? is a boxed ushort, so this unboxing cast works for the
                // values this type produces.
                return ((ushort)value).ToString(Formatter.Provider);
            }
            return null;
        }
    }

    class ShortParamType : IParamType<short>
    {
        /// <summary>
        /// Convert.ToInt16 rounds the same way and accepts -32768 to 32767, so negative bounds work
        /// here.
        /// </summary>
        short IParamType<short>.ConvertFrom(decimal value)
            => Convert.ToInt16(value);

        decimal IParamType<short>.ConvertTo(short value)
            => Convert.ToDecimal(value);

        /// <summary>
        /// As with ushort, the int sum is cast back and can wrap in an unchecked context; for
        /// example, 32000 + 1000 becomes -32536.
        /// </summary>
        short IParamType<short>.Add(short value1, short value2)
            => (short)(value1 + value2);

        int IParamType<short>.Compare(short value1, short value2)
            => Comparer<short>.Default.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
            => Comparer<short>.Default.Compare((short)value1, (short)value2);

        object IParamType.FromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return short.Parse(str, Formatter.Provider);
            }
            return null;
        }

        string IParamType.ToString(object value)
        {
            if (value != null)
            {
                return ((short)value).ToString(Formatter.Provider);
            }
            return null;
        }
    }

    class NullableShortParamType : IParamType<short?>
    {
        short? IParamType<short?>.ConvertFrom(decimal value)
            => Convert.ToInt16(value);

        decimal IParamType<short?>.ConvertTo(short? value)
            => Convert.ToDecimal(value ?? 0);

        short? IParamType<short?>.Add(short? value1, short? value2)
            => (short?)((int?)value1 + (int?)value2);

        /// <summary>
        /// Comparer&lt;short?&gt;.Default orders null before any value, so Compare(null, 0) is
        /// negative.
        /// </summary>
        int IParamType<short?>.Compare(short? value1, short? value2)
            => Comparer<short?>.Default.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
            => Comparer<short?>.Default.Compare((short?)value1, (short?)value2);

        object IParamType.FromString(string str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return short.Parse(str, Formatter.Provider);
            }
            return null;
        }

        string IParamType.ToString(object value)
        {
            if (value != null)
            {
                return ((short)value).ToString(Formatter.Provider);
            }
            return null;
        }
    }
}
