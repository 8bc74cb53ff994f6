/*
 * Validates and formats tax numbers made of eight digits, a digit from 1 to 5 and a two-digit
 * code, separated by hyphens, and extracts their first eight digits. ToFullTaxNumber accepts
 * either the thirteen-character hyphenated form, which it checks against the pattern, or eleven
 * bare numeric characters, which it hyphenates. TryFullTaxNumber returns the input unchanged when
 * that conversion throws.
 */
using System;
using System.Linq;

namespace Ixledex.TaxNumber
{
    public static class TaxNumberHelper
    {
        /// <summary>
        /// The final group accepts only 02–09, 10–19, 20, 22–29, 30–39, 40–44 and 51.
        /// </summary>
        public const string TaxNumberPattern = @"^(\d{7})(\d)\-([1-5])\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$";
        /// <summary>
        /// Not anchored at the end, so any string starting with eight digits passes, whatever
        /// follows.
        /// </summary>
        public const string PrimeNumberPattern = @"^(\d{7})(\d)";
        public static void CheckTaxNumber(string taxNumber)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(taxNumber, TaxNumberPattern))
            {
                throw new ArgumentException("Invalid taxnumber format: " + taxNumber);
            }
        }
        public static void CheckPrimeNumber(string primeNumber)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(primeNumber, PrimeNumberPattern))
            {
                throw new ArgumentException("Invalid primeNumber format: " + primeNumber);
            }
        }
        public static string TryFullTaxNumber(string taxNumber)
        {
            try
            {
                return ToFullTaxNumber(taxNumber);
            }
            catch
            {
                return taxNumber;
            }
        }
        public static string ToNumberFormat(string taxNumber)
        {
            return System.Text.RegularExpressions.Regex.Replace(taxNumber, @"[^0-9]", "");
        }
        public static string ToFullTaxNumber(string taxNumber)
        {
            if (string.IsNullOrEmpty(taxNumber))
            {
                return taxNumber;
            }
            if (taxNumber.Length == 13)
            {
                CheckTaxNumber(taxNumber);
                return taxNumber;
            }
            else if (taxNumber.Length == 11)
            {
                if (taxNumber.All(c => char.IsNumber(c)))
                {
                    // For example, "12345678123" becomes "12345678-1-23". This result is not run
                    // through CheckTaxNumber, so the digit ranges go unchecked here.
                    return taxNumber.Substring(0, 8) + "-" + taxNumber.Substring(8, 1) + "-" + taxNumber.Substring(9, 2);
                }
            }
            throw new ArgumentException("Invalid taxnumber format: " + taxNumber);
        }
        /// <summary>
        /// Extension method: null or empty yields an empty string. Otherwise it returns the first
        /// eight digits, so "12345678-1-23" gives "12345678".
        /// </summary>
        public static string PrimeNumber(this string taxNumber)
        {
            if (string.IsNullOrEmpty(taxNumber))
                return string.Empty;
            CheckPrimeNumber(taxNumber);
            return taxNumber.Substring(0, 8);
        }
    }
    public enum TaxNumberFieldType
    {
        PrimeNumber,
        TaxNumber
    }
}
