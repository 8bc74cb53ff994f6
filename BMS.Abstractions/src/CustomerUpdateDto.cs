/*
 * Customer payload whose name must be 5 to 200 characters, with address and contact both required
 * and validated as nested objects.
 */
using Ixledex.Validation;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class CustomerUpdateDto : ValidateObject
    {
        [JsonPropertyName("name")]
        [Required]
        [StringLength(200, MinimumLength = 5)]
        public string Name { get; set; }

        [JsonPropertyName("address")]
        [ValidateObject, Required]
        public AddressDto Address { get; set; }

        [JsonPropertyName("contact")]
        [ValidateObject, Required]
        public ContactDto Contact { get; set; }
    }
}
