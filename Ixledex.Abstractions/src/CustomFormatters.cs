/*
 * Keeps shared settings for turning dates and numbers into strings and back. The holder's helpers
 * pass FormatProvider to ToString and TryParseExact. The framework then calls GetFormat, which
 * returns the holder's DateFormatInfo for dates and the hu-HU number format for numbers.
 * DateFormatInfo is built once, from the pattern properties, during static initialization, so
 * later changes to those patterns do not reach it.
 */
using System;
using System.Globalization;

namespace Ixledex.Abstractions
{
    public static class CustomFormatterHolder
    {
        /// <summary>
        /// Instance reads FormatProvider on every access, so replacing FormatProvider also changes
        /// what Instance returns.
        /// </summary>
        public static IFormatProvider Instance => FormatProvider;
        public static IFormatProvider FormatProvider { get; set; }
            = new IxledexCustomFormatter();

        public static string CompactedDateFormat { get; set; } = "yyyyMMddHHmmss";
        public static string DateFormatPattern { get; set; } = "yyyy-MM-dd";
        public static string TimeFormatPattern { get; set; } = "THH:mm:sszzz";

        /// <summary>
        /// These standard specifiers are resolved through DateFormatInfo: with the default
        /// provider, "F" uses "yyyy-MM-ddTHH:mm:sszzz" and "d" uses "yyyy-MM-dd".
        /// </summary>
        public static string FullDate { get; set; } = "F";
        public static string ShortDate { get; set; } = "d";

        public static CultureInfo CultureInfo { get; set; } = new CultureInfo("hu-HU");

        public static CultureInfo CultureEngInfo { get; set; } = new CultureInfo("en-US");

        /// <summary>
        /// Static properties initialize in textual order, so the patterns above already hold their
        /// values here; the 'T' joining date and time is not a specifier and is written literally.
        /// </summary>
        public static DateTimeFormatInfo DateFormatInfo { get; set; } = new DateTimeFormatInfo
        {
            LongDatePattern = DateFormatPattern,
            ShortDatePattern = DateFormatPattern,
            ShortTimePattern = TimeFormatPattern,
            LongTimePattern = TimeFormatPattern,
            FullDateTimePattern = DateFormatPattern + TimeFormatPattern
        };

        public static bool TryParseDate(string str, string format, out DateTimeOffset dateDate)
        {
            // Parsing must match the given pattern exactly, under the shared provider, so "d"
            // means "yyyy-MM-dd" here; on failure dateDate is default and false is returned.
            return DateTimeOffset.TryParseExact(str, format, FormatProvider, DateTimeStyles.None, out dateDate);
        }

        public static string DecimalTruncateStr(decimal? value)
        {
            if (!value.HasValue)
            {
                return string.Empty;
            }

            return DecimalTruncateStr(value.Value);
        }

        public static string DecimalTruncateStr(decimal value)
        {
            // Truncate drops the fraction toward zero, so 12.9 gives "12" and -12.9 gives "-12".
            return Decimal.Truncate(value).ToString(FormatProvider);
        }

        public static string DateTimeOffsetStr(DateTimeOffset value)
        {
            return value.ToString(DateFormatInfo.FullDateTimePattern, FormatProvider);
        }

        public static string DateTimeOffsetStr(DateTimeOffset value, string pattern)
        {
            return value.ToString(pattern, FormatProvider);
        }
    }

    public class IxledexCustomFormatter : IFormatProvider, ICustomFormatter
    {
        object IFormatProvider.GetFormat(Type formatType)
        {
            if (formatType == typeof(DateTimeFormatInfo))
            {
                return CustomFormatterHolder.DateFormatInfo;
            }
            else if (formatType == typeof(NumberFormatInfo))
            {
                return CustomFormatterHolder.CultureInfo.NumberFormat;
            }
            else if (formatType == typeof(ICustomFormatter))
            {
                return this;
            }
            else return null;
        }

        string ICustomFormatter.Format(string format, object arg, IFormatProvider formatProvider)
        {
            // Equals is the inherited reference comparison, so this formatter only handles calls
            // made with this same instance as the provider.
            if (!Equals(formatProvider))
            {
                return null;
            }

            // A format specifier such as a number or date pattern is applied with this provider.
            return (arg as IFormattable)?.ToString(format, this) ?? arg?.ToString();
        }
    }

}
