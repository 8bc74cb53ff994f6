/*
 * Holds a customer's name fields. Unlike CompanyFields, PrimeNumber and TaxNumber carry no format
 * or required checks, so TaxNumber may be empty. Customer.GenerateId treats an empty TaxNumber as
 * the case for hashing the name and address.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.TaxNumber;

namespace Ixledex.Resource.Model;

public class CustomerFields : ResourceObject<CustomerFields>
{
    protected override CustomerFields Self() => this;

    [Required]
    [StringLength(200, MinimumLength = 5)]
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [StringLength(200, MinimumLength = 5)]
    [JsonPropertyName("shortName")]
    public string ShortName { get; set; }

    [JsonPropertyName("primeNumber")]
    public string PrimeNumber { get; set; }

    [JsonPropertyName("taxNumber")]
    public string TaxNumber { get; set; }

    [JsonPropertyName("legalForm")]
    public LegalForm LegalForm { get; set; }
}
