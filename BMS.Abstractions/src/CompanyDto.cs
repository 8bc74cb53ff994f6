/*
 * Company record with audit fields and validated business fields. The ValidateObject attribute
 * checks the nested address and contact as objects of their own, though this class does not derive
 * from the ValidateObject base.
 */
using System;
using Ixledex.Validation;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class CompanyDto
    {
        [JsonPropertyName("created")]
        public DateTimeOffset? Created { get; set; }

        [JsonPropertyName("creatorId")]
        public string CreatorId { get; set; }

        [JsonPropertyName("creator")]
        public string Creator { get; set; }

        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }

        [JsonPropertyName("companyName")]
        [Required]
        public string CompanyName { get; set; }

        [JsonPropertyName("address")]
        [ValidateObject]
        public AddressDto Address { get; set; }

        [JsonPropertyName("contact")]
        [ValidateObject]
        public ContactDto Contact { get; set; }

        /// <summary>
        /// Requires eight digits, a hyphen, a digit from 1 to 5, a hyphen and a two-digit code from
        /// the listed set; "12345678-2-41" matches, "12345678-2-45" does not.
        /// </summary>
        [JsonPropertyName("taxNumber")]
        [Required]
        [RegularExpression(@"^(\d{7})(\d)\-([1-5])\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$")]
        public string TaxNumber { get; set; }
    }
}
