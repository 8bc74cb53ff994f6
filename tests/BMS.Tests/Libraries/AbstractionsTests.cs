/*
 * Checks number-to-words conversion, Roman numerals, and the shared formatters and date parsing
 * against fixed inputs.
 */
using System;
using Ixledex.Abstractions;
using Xunit;

namespace BMS.Tests.Libraries
{
    public class AbstractionsTests
    {
        [Fact]
        public void NumberToHungarianWords()
        {
            Assert.Equal("tizenkettő", NumberToHUNStringConverter.MoneyToString(12));
            Assert.Equal("mínusz huszonöt", NumberToHUNStringConverter.MoneyToString(-25));
            Assert.Equal("nulla", NumberToHUNStringConverter.MoneyToString(0));
            Assert.Equal("kétszázhuszonkettő", NumberToHUNStringConverter.MoneyToString(222));
            Assert.Equal("kétezer-egy", NumberToHUNStringConverter.MoneyToString(2001));
            Assert.Equal("tizenkétezer", NumberToHUNStringConverter.MoneyToString(12000));
            Assert.Equal("kétmillió", NumberToHUNStringConverter.MoneyToString(2000000));
            // A ten-digit input gets back a message instead of words, and only that message's
            // ending is checked.
            Assert.EndsWith("9 számjegyig működik!", NumberToHUNStringConverter.MoneyToString(1234567890));
        }

        [Fact]
        public void RomanNumerals()
        {
            // 1994 is M (1000) + CM (900) + XC (90) + IV (4); a negative input throws.
            Assert.Equal("MCMXCIV", RomanNumberConverter.Convert(1994));
            Assert.Throws<ArgumentOutOfRangeException>(() => RomanNumberConverter.Convert(-1));
        }

        [Fact]
        public void CustomFormatters()
        {
            var date = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.FromHours(2));
            // The +02:00 offset is kept in the text rather than converted to UTC.
            Assert.Equal("2024-05-06T07:08:09+02:00", CustomFormatterHolder.DateTimeOffsetStr(date));
            // Truncation goes toward zero, so -3.9 gives -3 rather than -4, and a null decimal
            // gives an empty string.
            Assert.Equal("-3", CustomFormatterHolder.DecimalTruncateStr(-3.9m));
            Assert.Equal(string.Empty, CustomFormatterHolder.DecimalTruncateStr((decimal?)null));
            // The 14 digits are read as year, month, day, hour, minute and second.
            Assert.True(CustomFormatterHolder.TryParseDate("20240506070809", CustomFormatterHolder.CompactedDateFormat, out var parsed));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), parsed.DateTime);
        }
    }
}
