/*
 * Models postal addresses with validation attributes and JSON names, plus helpers that parse a
 * free-text address line and derive a Budapest district from a zip code. CreateFromString splits
 * the text into tokens, then calls GetBudapestDistrict, which hands the second and third zip
 * digits to RomanNumberConverter. Validation combines attribute checks with ZipCodeValidate, which
 * reads the whole instance so the zip rule can depend on Country.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using Ixledex.Abstractions;
using Ixledex.Validation;

namespace Ixledex.Resource.Model {
  public static class AddressCustomValidation {
    /// <summary>
    /// Reads Country from the validated instance, so only HU addresses whose non-empty zip code is
    /// not four characters fail. Any exception, such as the instance not being a BaseAddress,
    /// becomes a failed result carrying the exception text.
    /// </summary>
    public static ValidationResult ZipCodeValidate(object obj, ValidationContext context) {
      try {
        var baseAddress = (BaseAddress) context.ObjectInstance;
        if (baseAddress.Country == BaseAddress.HU && !string.IsNullOrEmpty(baseAddress.ZipCode) && baseAddress.ZipCode.Length != 4) {
          return new ValidationResult("Magyarországon az irányítószám 4 számjegyből áll!", new [] { nameof(BaseAddress.ZipCode) });
        }
        return ValidationResult.Success;
      }
      catch (Exception ex) {
        return new ValidationResult($"Error {ex}");
      }
    }
  }

  public class GeoPoint {
    [JsonPropertyName("lat")]
    public double? Lat { get; set; }

    [JsonPropertyName("lon")]
    public double? Lon { get; set; }

    public override string ToString() => $"{Lat}, {Lon}";

    /// <summary>
    /// Parses the ToString form by splitting on ", " exactly. Text without that separator returns
    /// null, and parts past the second are ignored.
    /// </summary>
    public static GeoPoint FromString(string str) {
      if (string.IsNullOrEmpty(str)) return null;
      var parts = str.Split(", ", StringSplitOptions.RemoveEmptyEntries);
      if (parts.Length < 2) return null;

      return new GeoPoint() {
        Lat = double.Parse(parts[0]),
        Lon = double.Parse(parts[1])
      };
    }
  }

  public class BaseAddress : ValidateObject {
    public const string HU = "HU";
    public const string BUDAPEST = "BUDAPEST";
    public const string ZipCodePattern = @"^[0-9]{4,6}$";
    public const string HouseNumberPattern = @"^(?<hn>[0-9]{0,8})";

    public static BaseAddress CreateFromString(string address) {
      if (string.IsNullOrEmpty(address)) return null;
      string zipCode = string.Empty;
      string city = address;
      string street = string.Empty;
      string streetKind = string.Empty;
      string number = string.Empty;
      string building = string.Empty;
      // The first token is taken as the zip code and the second as the city; with two tokens or
      // fewer, the whole input stays in City.
      var parts = address.Split(new [] { ' ', ',' }).Select(i => i.Trim()).Where(i => !string.IsNullOrEmpty(i)).ToList();
      if (parts.Count > 2) {
        zipCode = parts[0];
        city = parts[1];
        // Example "1051 Budapest Nádor utca 7 A": at i=3 "utca" adds "Nádor" to the street; at i=4
        // "7" sets Number to 7 and StreetKind to "utca", and "A" becomes the building text.
        for (var i = 3; i < parts.Count; i++) {
          if (char.IsNumber(parts[i][0])) {
            number = parts[i];
            streetKind = parts[i - 1];
            if (i != parts.Count - 1) {
              building = string.Join(" ", Enumerable.Range(i + 1, parts.Count - (i + 1)).Select(j => parts[j]));
            }
            break;
          }
          else {
            street += parts[i - 1] + " ";
            // Without a house number the last token is the street kind.
            if (i == parts.Count - 1) streetKind = parts[i];
          }
        }
      }


      return new BaseAddress() {
        ZipCode = zipCode,
        City = city,
        District = GetBudapestDistrict(zipCode, city),
        Street = street.Trim(),
        StreetKind = streetKind.Trim(),
        Number = (number.Trim() + " " + building.Trim()).Trim()
      };
    }

    public static bool ZipCodeIsBudapest(string zipCode) => !string.IsNullOrEmpty(zipCode) && zipCode.StartsWith("1");

    public static bool CityIsBudapest(string city) => string.Equals(BUDAPEST, city, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Treats a leading "1" as Budapest. For "1117" the substring "11" gives 11, which goes to
    /// RomanNumberConverter; any other input returns null.
    /// </summary>
    public static string GetBudapestDistrict(string zipCode) => (
        !string.IsNullOrEmpty(zipCode) 
        && zipCode.Length == 4 
        && ZipCodeIsBudapest(zipCode) 
        && Regex.IsMatch(zipCode, ZipCodePattern)
      ) ? RomanNumberConverter.Convert(int.Parse(zipCode.Substring(1, 2))) : null;

    /// <summary>
    /// Same conversion, but Budapest is decided by a case-insensitive city-name match instead of
    /// the zip prefix.
    /// </summary>
    public static string GetBudapestDistrict(string zipCode, string city) => (
        !string.IsNullOrEmpty(zipCode) 
        && zipCode.Length == 4 
        && CityIsBudapest(city) 
        && Regex.IsMatch(zipCode, ZipCodePattern)
      ) ? RomanNumberConverter.Convert(int.Parse(zipCode.Substring(1, 2))) : null;

    [Required]
    [JsonPropertyName("foreign")]
    public bool Foreign { get; set; }

    /// <summary>
    /// ZipCodePattern allows four to six digits, and ZipCodeValidate narrows HU addresses to
    /// exactly four.
    /// </summary>
    [CustomValidation(typeof(AddressCustomValidation), nameof(AddressCustomValidation.ZipCodeValidate))]
    [RegularExpression(ZipCodePattern)]
    [Required]
    [StringLength(10)]
    [JsonPropertyName("zipCode")]
    public string ZipCode { get; set; }

    [Required]
    [StringLength(100, MinimumLength = 2)]
    [JsonPropertyName("city")]
    public string City { get; set; }

    [StringLength(8)]
    [JsonPropertyName("district")]
    public string District { get; set; }

    [Required]
    [StringLength(30)]
    [JsonPropertyName("street")]
    public string Street { get; set; }
    
    [Required]
    [JsonPropertyName("streetKind")]
    public string StreetKind { get; set; }

    [Required]
    [JsonPropertyName("number")]
    public string Number { get; set; }

    [JsonPropertyName("building")]
    public string Building { get; set; }

    [JsonPropertyName("location")]
    public GeoPoint Location { get; set; }

    /// <summary>
    /// The HU default means the four-character zip rule applies unless Country is changed.
    /// </summary>
    [Required]
    [StringLength(2, MinimumLength = 2)]
    [JsonPropertyName("country")]
    public string Country { get; set; } = HU;

    [JsonIgnore]
    public string CityDistrict => (City + " " + District).Trim();

    [JsonIgnore]
    public string StreetName => (Street + " " + StreetKind).Trim();

    [JsonIgnore]
    public string FullStreeName => (StreetName + " " + Number).Trim();

    /// <summary>
    /// Country and zip code are joined without a space, as in "HU1051 Budapest". The result is
    /// empty when the zip code, city or street is missing.
    /// </summary>
    [JsonPropertyName("fullAddress")]
    public string FullAddress => (string.IsNullOrEmpty(ZipCode) || string.IsNullOrEmpty(City) || string.IsNullOrEmpty(Street))
      ? string.Empty
      : (Country + ZipCode + " " + CityDistrict + ", " + StreetName + " " + Number + " " + Building).Trim();

    public override string ToString() => FullAddress;
  }

  /// <summary>
  /// Type is written to JSON as the enum member name.
  /// </summary>
  public class Address<T> : BaseAddress, IEnumObject<T> where T : struct, Enum {
    [Required]
    [JsonPropertyName("type")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public T Type { get; set; }
  }

  public class Address : Address<AddressType> { }
}
