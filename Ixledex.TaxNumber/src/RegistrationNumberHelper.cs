/*
 * Converts a registration number to the hyphenated 2-2-6 form. Twelve-character input must already
 * match the pattern, ten-character input must be all numeric and gets hyphens inserted, and any
 * other length throws ArgumentException.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixledex.TaxNumber
{
    public static class RegistrationNumberHelper
    {
        public const string RegistrationNumberPattern = @"^(\d{2})\-(\d{2})\-(\d{6})$";
        public static string TryFullRegistrationNumber(string regNumber)
        {
            try
            {
                return ToFullRegistrationNumber(regNumber);
            }
            catch
            {
                // Any exception, including the format error, is swallowed and the input comes back
                // unchanged.
                return regNumber;
            }
        }
        public static string ToNumberFormat(string regNumber)
        {
            return System.Text.RegularExpressions.Regex.Replace(regNumber, @"[^0-9]", "");
        }
        public static string ToFullRegistrationNumber(string regNumber)
        {
            if (string.IsNullOrEmpty(regNumber))
            {
                // Null and empty pass through as they are instead of throwing.
                return regNumber;
            }
            if (regNumber.Length == 12)
            {
                return System.Text.RegularExpressions.Regex.IsMatch(regNumber, RegistrationNumberPattern)
                    ? regNumber
                    : throw new ArgumentException("Invalid registration number format");
            }
            if (regNumber.Length == 10)
            {
                if (regNumber.All(c => char.IsNumber(c)))
                {
                    // For example, "1234567890" becomes "12-34-567890".
                    return regNumber.Substring(0, 2) + "-" + regNumber.Substring(2, 2) + "-" + regNumber.Substring(4, 6);
                }
            }
            // Reached for a ten-character value containing a non-number as well as for every other
            // length.
            throw new ArgumentException("Invalid registration number format");
        }
    }
}
