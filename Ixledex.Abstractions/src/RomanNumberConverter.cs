/*
 * Converts a non-negative integer to Roman numerals. Convert takes the largest rule not above n,
 * writes its symbol and recurses on the remainder, so 1994 gives M, CM, XC, IV, which is
 * "MCMXCIV".
 */
using System;

namespace Ixledex.Abstractions
{
    public class RomanNumberConverter
    {
        private class Rule
        {
            public int N { get; set; }
            public string Symbol { get; set; }

            public Rule(int n, string symbol)
            {
                N = n;
                Symbol = symbol;
            }
        }

        /// <summary>
        /// The rules must stay in descending order so the first match is the largest. The
        /// subtractive pairs let this greedy choice produce forms like IV.
        /// </summary>
        private static Rule[] Rules = new[]
        {
            new Rule(1000, "M")
            , new Rule(900, "CM")
            , new Rule(500, "D")
            , new Rule(400, "CD")
            , new Rule(100, "C")
            , new Rule(90, "XC")
            , new Rule(50, "L")
            , new Rule(40, "XL")
            , new Rule(10, "X")
            , new Rule(9, "IX")
            , new Rule(5, "V")
            , new Rule(4, "IV")
            , new Rule(1, "I")
        };

        public static string Convert(int n)
        {
            if (n == 0)
            {
                return "";
            }

            foreach (var rule in Rules)
            {
                if (rule.N <= n)
                {
                    return rule.Symbol + Convert(n - rule.N);
                }
            }
            // This is reached only for negative n, since every rule is at least 1.
            throw new ArgumentOutOfRangeException("n must be greater than or equal to 0");
        }
    }
}
