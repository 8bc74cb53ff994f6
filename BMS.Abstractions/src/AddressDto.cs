/*
 * Address and coordinate payloads exchanged as JSON. AddressDto checks its parts with data
 * annotations, defaults Country to "HU", and builds display strings by joining parts with spaces
 * and trimming only the ends.
 */
using Ixledex.Validation;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class LocationDto
    {
        [JsonPropertyName("lat")]
        public double? Lat { get; set; }

        [JsonPropertyName("lon")]
        public double? Lon { get; set; }
    }

    public class AddressDto : ValidateObject
    {
        /// <summary>
        /// Only four to six ASCII digits pass, so "1111" matches while "H-1111" fails.
        /// </summary>
        public const string ZipCodePattern = @"^[0-9]{4,6}$";

        public AddressDto() => Country = "HU";

        [JsonPropertyName("foreign")]
        public bool Foreign => Country != "HU";

        [JsonPropertyName("country")]
        [StringLength(2, MinimumLength = 2)]
        public string Country { get; set; }

        [JsonPropertyName("zipCode")]
        [RegularExpression(ZipCodePattern)]
        [Required]
        public string ZipCode { get; set; }

        [JsonPropertyName("city")]
        [StringLength(100, MinimumLength = 2)]
        [Required]
        public string City { get; set; }

        [JsonPropertyName("district")]
        [StringLength(8)]
        public string District { get; set; }

        [JsonPropertyName("street")]
        [StringLength(100, MinimumLength = 2)]
        [Required]
        public string Street { get; set; }

        [JsonPropertyName("streetKind")]
        [Required]
        public string StreetKind { get; set; }

        [JsonPropertyName("number")]
        [Required]
        public string Number { get; set; }

        [JsonPropertyName("building")]
        public string Building { get; set; }

        [JsonPropertyName("location")]
        public LocationDto Location { get; set; }

        /// <summary>
        /// A null District leaves just City, because the trailing space is trimmed.
        /// </summary>
        [JsonIgnore]
        public string CityDistrict => (City + " " + District).Trim();

        [JsonIgnore]
        public string StreetName => (Street + " " + StreetKind).Trim();

        /// <summary>
        /// With HU, 1111, Budapest, no district, Main utca, number 5 and no building, this gives
        /// "HU1111 Budapest, Main utca 5"; country and zip code are joined with no separator.
        /// </summary>
        [JsonPropertyName("fullAddress")]
        public string FullAddress => (Country + ZipCode + " " + CityDistrict + ", " + StreetName + " " + Number + " " + Building).Trim();
    }
}
