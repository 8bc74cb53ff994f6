/*
 * Editable subset of company fields; contact is required here while address may be left out, and
 * either is validated as a nested object when present.
 */
using Ixledex.Validation;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class CompanyUpdateDto : ValidateObject
    {
        [JsonPropertyName("companyName")]
        [Required]
        public string CompanyName { get; set; }

        [JsonPropertyName("address")]
        [ValidateObject]
        public AddressDto Address { get; set; }

        [JsonPropertyName("contact")]
        [ValidateObject, Required]
        public ContactDto Contact { get; set; }
    }
}
