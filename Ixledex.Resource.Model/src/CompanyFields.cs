/*
 * Describes a company's identifying fields for JSON, with DataAnnotations rules on each. Self()
 * hands the generic base this same instance.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model;

public class CompanyFields : ResourceObject<CompanyFields>
{
    protected override CompanyFields Self() => this;

    [Required]
    [StringLength(200, MinimumLength = 5)]
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [StringLength(200, MinimumLength = 5)]
    [JsonPropertyName("shortName")]
    public string ShortName { get; set; }

    /// <summary>
    /// RegularExpressionAttribute requires the match to span the whole value, so this accepts
    /// exactly eight digits: "12345678" passes and "123456789" fails. A null or empty value passes.
    /// </summary>
    [RegularExpression("^(\\d{7})(\\d)")]
    [JsonPropertyName("primeNumber")]
    public string PrimeNumber { get; set; }

    /// <summary>
    /// Example: "12345678-2-41" passes, while a final group of 01, 21 or 45 to 50 fails.
    /// </summary>
    [RegularExpression("^(\\d{7})(\\d)\\-([1-5])\\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$")]
    [Required]
    [JsonPropertyName("taxNumber")]
    public string TaxNumber { get; set; }

    [RegularExpression("^(\\d{2})\\-(\\d{2})\\-(\\d{6})$")]
    [JsonPropertyName("registerNumber")]
    public string RegisterNumber { get; set; }

    [JsonPropertyName("webPages")]
    public ICollection<string> WebPages { get; set; }

    [JsonPropertyName("legalForm")]
    public LegalForm LegalForm { get; set; }
}
