/*
 * Holds per-company settings in two named groups, each a ResourceObject whose Self() returns this.
 * CompanySettings combines both groups and carries [ValidateObject] on each. Properties marked
 * [Secret] get IsSecret set when ResourceInfo.Create describes them.
 */
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model;

public class SimplePaySettings(): ResourceObject<SimplePaySettings>()
{
    protected override SimplePaySettings Self() => this;

    [JsonPropertyName("merchant")]
    public string Merchant { get; set; }
    
    /// <summary>
    /// Only SecretKey is marked secret here. Merchant is left unflagged.
    /// </summary>
    [Secret]
    [JsonPropertyName("secretKey")]
    public string SecretKey { get; set; }
}

/// <summary>
/// Every CircleBlue property carries [Secret], so each one is flagged when it is described as a
/// ResourceInfo.
/// </summary>
public class CircleBlueSettings(): ResourceObject<CircleBlueSettings>()
{
    protected override CircleBlueSettings Self() => this;

    [Secret]
    [JsonPropertyName("merchantId")]
    public string MerchantId { get; set; }

    [Secret]
    [JsonPropertyName("gpeId")]
    public string GpeId { get; set; }

    [Secret]
    [JsonPropertyName("addMerchantResponse")]
    public string AddMerchantResponse { get; set; }

    [Secret]
    [JsonPropertyName("contractId")]
    public string ContractId { get; set; }
        
    [Secret]
    [JsonPropertyName("contractStatus")]
    public string ContractStatus { get; set; }

    [Secret]
    [JsonPropertyName("updateContractId")]
    public string UpdateContractId { get; set; }
        
    [Secret]
    [JsonPropertyName("updateContractStatus")]
    public string UpdateContractStatus { get; set; }

    [Secret]
    [JsonPropertyName("data")]
    public string Data { get; set; }
}

/// <summary>
/// Neither group is [Required], so either may be null.
/// </summary>
public class CompanySettings(): ResourceObject<CompanySettings>()
{
    protected override CompanySettings Self() => this;

    [JsonPropertyName("simplePay")]
    [ValidateObject]
    public SimplePaySettings SimplePay { get; set; }
    
    [JsonPropertyName("circleBlue")]
    [ValidateObject]
    public CircleBlueSettings CircleBlue { get; set; }
}
