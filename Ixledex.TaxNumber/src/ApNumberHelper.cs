/*
 * Checks that a value is one uppercase letter followed by exactly eight digits, throwing
 * ArgumentException otherwise.
 */
using System;
using System.Text.RegularExpressions;

namespace Ixledex.TaxNumber
{
    public static class ApNumberHelper
    {
        public const string ApNumberPattern = @"^[A-Z](\d{8})$";
        public static void CheckApNumber(string apNumber)
        {
            if (!System.Text.RegularExpressions.Regex.IsMatch(apNumber, ApNumberPattern))
            {
                throw new ArgumentException("Invalid apnumber format");
            }
        }
    }
}
