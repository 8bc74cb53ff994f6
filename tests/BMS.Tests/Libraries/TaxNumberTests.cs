/*
 * Checks the tax, registration and AP number helpers against one valid value and a set of
 * malformed ones.
 */
using System;
using Ixledex.TaxNumber;
using Xunit;

namespace BMS.Tests.Libraries
{
    public class TaxNumberTests
    {
        [Fact]
        public void TaxNumberChecks()
        {
            TaxNumberHelper.CheckTaxNumber("12345678-2-41");
            // Eleven plain digits are regrouped with hyphens into groups of 8, 1 and 2 digits.
            Assert.Equal("12345678-2-41", TaxNumberHelper.ToFullTaxNumber("12345678241"));
            Assert.Equal("12345678", TaxNumberHelper.PrimeNumber("12345678-2-41"));
        }

        /// <summary>
        /// Each case differs from the valid number in a single segment, or in the length of the
        /// first segment.
        /// </summary>
        [Theory]
        [InlineData("12345678-6-41")]
        [InlineData("12345678-2-21")]
        [InlineData("12345678-2-45")]
        [InlineData("1234567-2-41")]
        public void InvalidTaxNumbersAreRefused(string taxNumber)
        {
            Assert.Throws<ArgumentException>(() => TaxNumberHelper.CheckTaxNumber(taxNumber));
            // TryFullTaxNumber hands an invalid number back unchanged instead of throwing.
            Assert.Equal(taxNumber, TaxNumberHelper.TryFullTaxNumber(taxNumber));
        }

        [Fact]
        public void RegistrationAndApNumberChecks()
        {
            Assert.Equal("01-09-123456", RegistrationNumberHelper.ToFullRegistrationNumber("0109123456"));
            Assert.Throws<ArgumentException>(() => RegistrationNumberHelper.ToFullRegistrationNumber("01091234AB"));
            // Fill pads a short number with zeros to the full 2-2-6 layout.
            Assert.Equal("00-00-012345", RegNumberHelper.Fill("12345"));
            // A null input yields false rather than an exception.
            Assert.False(RegNumberHelper.MatchRegNumber(null));
            ApNumberHelper.CheckApNumber("A12345678");
            Assert.Throws<ArgumentException>(() => ApNumberHelper.CheckApNumber("a12345678"));
        }
    }
}
