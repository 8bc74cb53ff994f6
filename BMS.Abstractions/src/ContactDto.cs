/*
 * Contact person payload with required names, email and phone; Name is a computed, serialized join
 * of family name then given name.
 */
using Ixledex.Validation;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class ContactDto : ValidateObject
    {
        [JsonPropertyName("givenName")]
        [Required]
        public string GivenName { get; set; }

        [JsonPropertyName("familyName")]
        [Required]
        public string FamilyName { get; set; }

        [JsonPropertyName("email")]
        [Required, EmailAddress]
        public string Email { get; set; }

        /// <summary>
        /// Needs "+" or "00" and then 10 to 14 digits; "+36201234567" has 11 digits and passes,
        /// while spaces or dashes fail.
        /// </summary>
        [JsonPropertyName("phone")]
        [Required, RegularExpression("^([+]|00)[0-9]{1,5}[0-9]{9}$")]
        public string Phone { get; set; }

        [JsonPropertyName("name")]
        public string Name => (FamilyName + " " + GivenName).Trim();
    }
}
