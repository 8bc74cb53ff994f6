/*
 * Validates and normalises numbers in the hyphenated form two digits, two digits, six digits. Fill
 * rebuilds that form from any input by keeping only its digits.
 */
using System;

namespace Ixledex.TaxNumber
{
    public static class RegNumberHelper
    {
        public const string RegNumberPattern = @"^(\d{2})\-(\d{2})\-(\d{6})$";
        public static void CheckRegNumber(string regNumber)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(regNumber, RegNumberPattern))
            {
                throw new ArgumentException("Invalid apnumber format");
            }
        }
        public static bool MatchRegNumber(string regNumber)
        {
            // Null is treated as empty, so this returns false instead of throwing.
            return System.Text.RegularExpressions.Regex.IsMatch(regNumber ?? string.Empty, RegNumberPattern);
        }
        public static string ToNumberFormat(string regNumber)
        {
            return System.Text.RegularExpressions.Regex.Replace(regNumber, @"[^0-9]", "");
        }
        public static string Fill(string registrationNum)
        {
            if (string.IsNullOrEmpty(registrationNum))
            {
                registrationNum = "0000000000";
            }
            // Short inputs gain leading zeros: "12345" becomes "0000012345", then "00-00-012345".
            // Digits beyond the tenth are dropped by the substrings.
            string normalized = ToNumberFormat(registrationNum).PadLeft(10, '0');
            return normalized.Substring(0, 2) + "-" + normalized.Substring(2, 2) + "-" + normalized.Substring(4, 6);
        }
    }

}
