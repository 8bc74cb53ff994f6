/*
 * Gives each supported value type one object that parses and formats strings, compares boxed
 * values and, through the generic interface, converts to and from decimal and adds.
 * IParamType.Create picks the implementation from the TypeCode of the type, or of its underlying
 * type when it is Nullable<>, and throws NotImplementedException for any other type. The numeric
 * implementations parse and format through Formatter.Provider, which supplies en-US number rules,
 * so "1.5" reads the same whatever the current culture. StringParamType converts to and from
 * decimal with the current culture instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace BMS.ViewModels
{
    /// <summary>
    /// Non-generic surface for callers that hold values as object.
    /// </summary>
    internal interface IParamType
    {
        int Compare(object value1, object value2);

        object? FromString(string str);

        string? ToString(object? value);

        /// <summary>
        /// For typeof(int?), GetUnderlyingType gives int, so a NullableIntParamType is returned.
        /// For typeof(int) it gives null, and the type itself is used. String has no nullable
        /// variant, because it is never a Nullable&lt;&gt;.
        /// </summary>
        internal static IParamType Create(Type type)
        {
            var nullable = false;
            var underlyingType = Nullable.GetUnderlyingType(type);
            if (underlyingType != null)
            {
                nullable = true;
            }
            else
            {
                underlyingType = type;
            }

            // The cast on the second branch gives both arms of each conditional a common type.
            return Type.GetTypeCode(underlyingType) switch
            {
                TypeCode.Decimal => nullable ? new NullableDecimalParamType() : (IParamType)new DecimalParamType(),
                TypeCode.Int32 => nullable ? new NullableIntParamType() : (IParamType)new IntParamType(),
                TypeCode.Byte => nullable ? new NullableByteParamType() : (IParamType)new ByteParamType(),
                TypeCode.UInt16 => nullable ? new NullableUshortParamType() : (IParamType)new UshortParamType(),
                TypeCode.Int16 => nullable ? new NullableShortParamType() : (IParamType)new ShortParamType(),
                TypeCode.String => new StringParamType(),
                _ => throw new NotImplementedException(),
            };
        }
    }

    internal interface IParamType<T> : IParamType
    {
        T ConvertFrom(decimal value);

        decimal ConvertTo(T value);

        int Compare(T value1, T value2);

        T Add(T value1, T value2);

        /// <summary>
        /// For T = string?, typeof(T) is plain string, and the cast to IParamType&lt;string?&gt;
        /// succeeds because nullable annotations do not exist at run time.
        /// </summary>
        internal static IParamType<T> Create()
        {
            return (IParamType<T>)IParamType.Create(typeof(T));
        }
    }

    /// <summary>
    /// Only a NumberFormatInfo request is answered, with en-US rules; any other request gets null.
    /// </summary>
    internal class Formatter : IFormatProvider
    {
        private static readonly CultureInfo cultureEngInfo = new CultureInfo("en-US");

        internal static IFormatProvider Provider { get; set; } = new Formatter();

        object? IFormatProvider.GetFormat(Type? formatType)
        {
            if (formatType == typeof(NumberFormatInfo))
            {
                return cultureEngInfo.NumberFormat;
            }
            return null;
        }
    }

    /// <summary>
    /// Add concatenates, so "1" + "2" gives "12", and null counts as empty. ConvertTo throws on
    /// null or non-numeric text, and Compare is culture-sensitive with null sorting first.
    /// </summary>
    internal class StringParamType : IParamType<string?>
    {
        string? IParamType<string?>.ConvertFrom(decimal value)
        {
            return value.ToString();
        }

        decimal IParamType<string?>.ConvertTo(string? value)
        {
            return decimal.Parse(value!);
        }

        string? IParamType<string?>.Add(string? value1, string? value2)
        {
            return value1 + value2;
        }

        int IParamType<string?>.Compare(string? value1, string? value2) =>
            string.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
        {
            return string.Compare((string)value1, (string)value2);
        }

        /// <summary>
        /// Returns the text unchanged, including null and empty.
        /// </summary>
        object? IParamType.FromString(string? str)
        {
            return str;
        }

        string? IParamType.ToString(object? value)
        {
            return value?.ToString();
        }
    }

    /// <summary>
    /// FromString turns null or empty text into null even though the type is non-nullable; ToString
    /// of 1.5 gives "1.5".
    /// </summary>
    internal class DecimalParamType : IParamType<decimal>
    {
        decimal IParamType<decimal>.ConvertFrom(decimal value) => value;

        decimal IParamType<decimal>.ConvertTo(decimal value) => value;

        decimal IParamType<decimal>.Add(decimal value1, decimal value2) => value1 + value2;

        int IParamType<decimal>.Compare(decimal value1, decimal value2) =>
            Comparer<decimal>.Default.Compare(value1, value2);

        /// <summary>
        /// Unboxing requires a boxed decimal; a boxed int throws InvalidCastException.
        /// </summary>
        int IParamType.Compare(object value1, object value2)
        {
            return Comparer<decimal>.Default.Compare((decimal)value1, (decimal)value2);
        }

        object? IParamType.FromString(string? str)
        {
            return !string.IsNullOrEmpty(str) ? decimal.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((decimal)value).ToString(Formatter.Provider);
        }
    }

    /// <summary>
    /// ConvertTo maps null to 0; Add returns null when either side is null; Compare sorts null
    /// before any value.
    /// </summary>
    internal class NullableDecimalParamType : IParamType<decimal?>
    {
        decimal? IParamType<decimal?>.ConvertFrom(decimal value)
        {
            return value;
        }

        decimal IParamType<decimal?>.ConvertTo(decimal? value)
        {
            return value.GetValueOrDefault();
        }

        decimal? IParamType<decimal?>.Add(decimal? value1, decimal? value2)
        {
            return value1 + value2;
        }

        int IParamType<decimal?>.Compare(decimal? value1, decimal? value2)
        {
            return Nullable.Compare(value1, value2);
        }

        int IParamType.Compare(object value1, object value2)
        {
            return Nullable.Compare((decimal?)value1, (decimal?)value2);
        }

        object? IParamType.FromString(string str)
        {
            return !string.IsNullOrEmpty(str) ? decimal.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((decimal)value).ToString(Formatter.Provider);
        }
    }

    /// <summary>
    /// Convert.ToInt32 rounds half to even, so 2.5 gives 2 and 3.5 gives 4; values outside the int
    /// range throw OverflowException.
    /// </summary>
    internal class IntParamType : IParamType<int>
    {
        int IParamType<int>.ConvertFrom(decimal value) => Convert.ToInt32(value);

        decimal IParamType<int>.ConvertTo(int value) => Convert.ToDecimal(value);

        int IParamType<int>.Add(int value1, int value2) => value1 + value2;

        int IParamType<int>.Compare(int value1, int value2) =>
            Comparer<int>.Default.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
        {
            return Comparer<int>.Default.Compare((int)value1, (int)value2);
        }

        object? IParamType.FromString(string? str)
        {
            // int.Parse with its default style rejects group separators, so "1,000" throws
            // FormatException.
            return !string.IsNullOrEmpty(str) ? int.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((int)value).ToString(Formatter.Provider);
        }
    }

    /// <summary>
    /// ConvertFrom never yields null; a null input to ConvertTo becomes 0.
    /// </summary>
    internal class NullableIntParamType : IParamType<int?>
    {
        int? IParamType<int?>.ConvertFrom(decimal value)
        {
            return Convert.ToInt32(value);
        }

        decimal IParamType<int?>.ConvertTo(int? value)
        {
            return Convert.ToDecimal(value.GetValueOrDefault());
        }

        int? IParamType<int?>.Add(int? value1, int? value2)
        {
            return value1 + value2;
        }

        int IParamType<int?>.Compare(int? value1, int? value2) =>
            Nullable.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
        {
            return Nullable.Compare((int?)value1, (int?)value2);
        }

        object? IParamType.FromString(string str)
        {
            return !string.IsNullOrEmpty(str) ? int.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((int)value).ToString(Formatter.Provider);
        }
    }

    /// <summary>
    /// Convert.ToByte rounds first, so 255.6 becomes 256 and throws OverflowException. In Add, the
    /// int sum is narrowed by the cast: 200 + 100 = 300 becomes 44 when unchecked.
    /// </summary>
    internal class ByteParamType : IParamType<byte>
    {
        byte IParamType<byte>.ConvertFrom(decimal value) => Convert.ToByte(value);

        decimal IParamType<byte>.ConvertTo(byte value) => Convert.ToDecimal(value);

        byte IParamType<byte>.Add(byte value1, byte value2) => (byte)(value1 + value2);

        int IParamType<byte>.Compare(byte value1, byte value2) =>
            Comparer<byte>.Default.Compare(value1, value2);

        int IParamType.Compare(object value1, object value2)
        {
            return Comparer<byte>.Default.Compare((byte)value1, (byte)value2);
        }

        object? IParamType.FromString(string? str)
        {
            return !string.IsNullOrEmpty(str) ? byte.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((byte)value).ToString(Formatter.Provider);
        }
    }

    /// <summary>
    /// Add returns null when either side is null; otherwise it narrows the sum to byte, as in
    /// ByteParamType.
    /// </summary>
    internal class NullableByteParamType : IParamType<byte?>
    {
        byte? IParamType<byte?>.ConvertFrom(decimal value)
        {
            return Convert.ToByte(value);
        }

        decimal IParamType<byte?>.ConvertTo(byte? value)
        {
            return Convert.ToDecimal(value.GetValueOrDefault());
        }

        byte? IParamType<byte?>.Add(byte? value1, byte? value2)
        {
            return (byte?)(value1 + value2);
        }

        int IParamType<byte?>.Compare(byte? value1, byte? value2)
        {
            return Nullable.Compare(value1, value2);
        }

        int IParamType.Compare(object value1, object value2)
        {
            return Nullable.Compare((byte?)value1, (byte?)value2);
        }

        /// <summary>
        /// Same en-US byte parsing as ByteParamType; empty text gives null.
        /// </summary>
        object? IParamType.FromString(string? str)
        {
            return !string.IsNullOrEmpty(str) ? byte.Parse(str, Formatter.Provider) : null;
        }

        string? IParamType.ToString(object? value)
        {
            return value is null ? null : ((byte)value).ToString(Formatter.Provider);
        }
    }
}
