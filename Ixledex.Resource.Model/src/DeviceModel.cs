/*
 * Models two device kinds, Automat and Bms, for JSON exchange and attribute-based validation. Each
 * device holds a required Fields object with identity, owner data, feature lists and links, and
 * maps the members of IFeaturedDevice, IOwnedDevice and, for Bms, IRemoteDevice onto Fields or its
 * status object through null propagation. VisibleResources names the member paths that stay
 * visible. Live status (Vema for Automat, Remote for Bms) is kept out of the resource data, and a
 * separate partial class carries it on its own. Automat settings hold a product configuration and
 * partner data, and stock reuses the same product line type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ixledex.Abstractions;
using Ixledex.Systems;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model {
  /// <summary>
  /// Every interface member is read through Fields or Vema with null propagation, so a device
  /// without Fields reports null or false instead of throwing.
  /// </summary>
  public class Automat: Device<Automat>, IFeaturedDevice, IOwnedDevice {
    protected override Automat Self() => this;

    /// <summary>
    /// Lists the members that stay visible. The Vema status is not in this list.
    /// </summary>
    protected override ISet<string> VisibleResources() {
      // Entries are built from lambda expressions rather than string literals, so renaming or
      // removing a listed property breaks the build here instead of leaving a stale name. Settings
      // and the remaining Properties members are not listed either.
      return new HashSet<string>() {
        NameOf<Automat>.All(t => t.Deleted),
        NameOf<Automat>.All(t => t.Owner),
        NameOf<Automat>.All(t => t.Fields.Identity),
        NameOf<Automat>.All(t => t.Fields.PrimeNumber),
        NameOf<Automat>.All(t => t.Fields.TaxNumber),
        NameOf<Automat>.All(t => t.Fields.Owner),
        NameOf<Automat>.All(t => t.Fields.Premise),
        NameOf<Automat>.All(t => t.Fields.Joins),
        NameOf<Automat>.All(t => t.Properties.MachineName),
        NameOf<Automat>.All(t => t.Properties.Manufacturer),
        NameOf<Automat>.All(t => t.Properties.ModelNumber),
        NameOf<Automat>.All(t => t.Properties.SerialNumber),
        NameOf<Automat>.All(t => t.Properties.YearOfManufacture),
        NameOf<Automat>.All(t => t.Properties.StartOfOperation),
        NameOf<Automat>.All(t => t.Hash),
      };
    }

    /// <summary>
    /// Fixed per class and not serialized, so the JSON never decides the device type.
    /// </summary>
    [JsonIgnore]
    public override DeviceType Type => DeviceType.Automat;

    /// <summary>
    /// Fields is the only required member of Automat; Settings, Properties and Vema may be absent.
    /// </summary>
    [Required]
    [JsonPropertyName("fields")]
    [ValidateObject]
    public AutomatFields Fields { get; set; }

    [JsonPropertyName("settings")]
    [ValidateObject]
    public AutomatSettings Settings { get; set; }

    [JsonPropertyName("properties")]
    [ValidateObject]
    public AutomatProperties Properties { get; set; }

    /// <summary>
    /// Marked ResourceIgnore, so the status travels outside the resource data.
    /// AutomatVemaStatusPartial carries it on its own.
    /// </summary>
    [JsonPropertyName("vema")]
    [ResourceIgnore]
    [ValidateObject]
    public AutomatVemaStatus Vema { get; set; }

    /// <summary>
    /// These explicit implementations are reachable only through an IFeaturedDevice reference, not
    /// on Automat directly.
    /// </summary>
    ICollection<DeviceFeature> IFeaturedDevice.Features => Fields?.Features;
    ICollection<DeviceFeature> IFeaturedDevice.EnabledFeatures => Fields?.EnabledFeatures;
    /// <summary>
    /// When Fields is null, no feature counts as supported or enabled.
    /// </summary>
    bool IFeaturedDevice.IsSupported(DeviceFeature feature) => Fields?.IsSupported(feature) ?? false;
    bool IFeaturedDevice.IsEnabled(DeviceFeature feature) => Fields?.IsEnabled(feature) ?? false;

    /// <summary>
    /// Null whenever Fields is null, so anything keyed on Identity has to handle a missing value.
    /// </summary>
    [JsonIgnore]
    public override string Identity => Fields?.Identity;
    /// <summary>
    /// Prime number, tax number, owner and premise all come straight from Fields, and each is null
    /// when Fields is null.
    /// </summary>
    string IOwnedDevice.PrimeNumber => Fields?.PrimeNumber;
    string IOwnedDevice.TaxNumber => Fields?.TaxNumber;
    DeviceOwnerInfo IOwnedDevice.Owner => Fields?.Owner;
    DeviceOwnerInfo IOwnedDevice.Premise => Fields?.Premise;
  }

  /// <summary>
  /// Holds only the Vema status, so that status can be sent or validated without the rest of the
  /// device.
  /// </summary>
  public class AutomatVemaStatusPartial {
    [JsonPropertyName("vema")]
    [ValidateObject]
    public AutomatVemaStatus Vema { get; set; }
  }

  /// <summary>
  /// IsSupported and IsEnabled here hold the feature rules that Automat exposes through
  /// IFeaturedDevice.
  /// </summary>
  public class AutomatFields : ResourceObject<AutomatFields> {
    protected override AutomatFields Self() => this;

    [Required]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    [JsonPropertyName("type")]
    public AutomatType Type { get; set; }

    /// <summary>
    /// Required, and Automat.Identity returns this value.
    /// </summary>
    [Required]
    [JsonPropertyName("identity")]
    public string Identity { get; set; }

    /// <summary>
    /// vvvvvvvv m
    /// </summary>
    [RegularExpression(@"^(\d{7})(\d)")]
    [JsonPropertyName("primeNumber")]
    public string PrimeNumber { get; set; }

    /// <summary>
    /// vvvvvvvv m - c - tt
    /// v: prímszám,
    /// m: ellenőrző szám (elsőszám + 7 számjegy), 
    /// c: szoftver változat (1-5), 
    /// tt: ÁNYK sorszám (02-20, 22-44, 51)
    /// </summary>
    [RegularExpression(@"^(\d{7})(\d)\-([1-5])\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$")]
    [JsonPropertyName("taxNumber")]
    public string TaxNumber { get; set; }

    /// <summary>
    /// Owner and premise are validated as nested objects when present; both are optional.
    /// </summary>
    [ValidateObject]
    [JsonPropertyName("owner")]
    public DeviceOwnerInfo Owner { get; set; }

    [ValidateObject]
    [JsonPropertyName("premise")]
    public DeviceOwnerInfo Premise { get; set; }

    /// <summary>
    /// A null Features makes every feature unsupported, and therefore also not enabled.
    /// </summary>
    [JsonPropertyName("features")]
    public ICollection<DeviceFeature> Features { get; set; }
    
    [JsonPropertyName("enabledFeatures")]
    public ICollection<DeviceFeature> EnabledFeatures { get; set; }

    /// <summary>
    /// TcuId scans these links for the first Tcu entry.
    /// </summary>
    [JsonPropertyName("joins")]
    public ICollection<DeviceJoinInfo> Joins { get; set; }
    /// <summary>
    /// ICollection.Contains decides membership, so the result depends on equality of DeviceFeature
    /// values.
    /// </summary>
    public bool IsSupported(DeviceFeature feature) => Features?.Contains(feature) ?? false;
    /// <summary>
    /// A feature listed as enabled but missing from Features still reads as not enabled.
    /// </summary>
    public bool IsEnabled(DeviceFeature feature) => IsSupported(feature) && (EnabledFeatures?.Contains(feature) ?? false);

    //... segédfüggvények

    public string TcuId() {
      // Returns the id of the first Tcu join, or null when there are no joins or no Tcu join.
      return Joins?.FirstOrDefault(i => i.DeviceType == DeviceType.Tcu)?.DeviceId;      
    }
  }

  /// <summary>
  /// All members are optional; year and start of operation are nullable, so a missing value stays
  /// null rather than zero.
  /// </summary>
  public class AutomatProperties : ResourceObject<AutomatProperties> {
    protected override AutomatProperties Self() => this;

    [JsonPropertyName("machineName")]
    public string MachineName { get; set; }

    [JsonPropertyName("manufacturer")]
    public string Manufacturer { get; set; }

    [JsonPropertyName("modelNumber")]
    public string ModelNumber { get; set; }

    [JsonPropertyName("serialNumber")]
    public string SerialNumber { get; set; }

    [JsonPropertyName("yearOfManufacture")]
    public int? YearOfManufacture { get; set; }

    [JsonPropertyName("startOfOperation")]
    public DateTimeOffset? StartOfOperation { get; set; }
  }

  /// <summary>
  /// Both parts are optional and validated as nested objects only when present.
  /// </summary>
  public class AutomatSettings : ResourceObject<AutomatSettings> {
    protected override AutomatSettings Self() => this;

    [JsonPropertyName("productConfig")]
    [ValidateObject]
    public ProductConfig ProductConfig { get; set; }

    [JsonPropertyName("partner")]
    [ValidateObject]
    public AutomatPartner Partner { get; set; }
  }

  /// <summary>
  /// Inherits the Tcu status members and adds the current product stock.
  /// </summary>
  public class AutomatVemaStatus : TcuVemaStatus {
    [JsonPropertyName("productStock")]
    [ValidateObject]
    public ProductStock ProductStock { get; set; }
  }

  /// <summary>
  /// Date is not nullable, so JSON without "date" deserializes to the default DateTimeOffset value
  /// rather than null.
  /// </summary>
  public class ProductConfig : ValidateObject {
    [JsonPropertyName("date")]
    public DateTimeOffset Date { get; set; }

    [JsonPropertyName("configId")]
    public string ConfigId { get; set; }

    [JsonPropertyName("configName")]
    public string ConfigName { get; set; }

    [JsonPropertyName("configHash")]
    public string ConfigHash { get; set; }

    /// <summary>
    /// May be null or empty; nothing here requires at least one product.
    /// </summary>
    [JsonPropertyName("products")]
    public ICollection<ProductConfigProduct> Products { get; set; }
  }

  /// <summary>
  /// Serves both as a configured product and, inside ProductStock, as a stock line.
  /// </summary>
  public class ProductConfigProduct : ValidateObject {
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("productNumber")]
    public string ProductNumber { get; set; }

    [JsonPropertyName("unit")]
    public string Unit { get; set; }

    /// <summary>
    /// Nullable, so a product line without a quantity is distinct from a quantity of zero.
    /// </summary>
    [JsonPropertyName("quantity")]
    public decimal? Quantity { get; set; }

    [JsonPropertyName("productHash")]
    public string ProductHash { get; set; }
  }

  /// <summary>
  /// Date and Stock follow the same shape as ProductConfig, with Date defaulting when absent from
  /// the JSON.
  /// </summary>
  public class ProductStock {
    [JsonPropertyName("date")]
    public DateTimeOffset Date { get; set; }
    
    [JsonPropertyName("stock")]
    public ICollection<ProductConfigProduct> Stock { get; set; }
  }

  /// <summary>
  /// None of these members carries a validation attribute, so partner data is accepted as given.
  /// </summary>
  public class AutomatPartner {
    [JsonPropertyName("partnerPrimeNumber")]
    public string PartnerPrimeNumber { get; set; }

    [JsonPropertyName("partnerTaxNumber")]
    public string PartnerTaxNumber { get; set; }

    [JsonPropertyName("partner")]
    public DeviceOwnerInfo Partner { get; set; }

    [JsonPropertyName("partnerPremise")]
    public DeviceOwnerInfo PartnerPremise { get; set; }

    [JsonPropertyName("partnerOpenHours")]
    public OpenHours PartnerOpenHours { get; set; }
  }

  /// <summary>
  /// Exposes no prime number, tax number or premise through IOwnedDevice. Only the owner comes from
  /// Fields.
  /// </summary>
  public class Bms : Device<Bms>, IFeaturedDevice, IOwnedDevice, IRemoteDevice {
    protected override Bms Self() => this;

    /// <summary>
    /// Only deletion, owner, identity, owner within Fields and hash stay visible for a Bms.
    /// </summary>
    protected override ISet<string> VisibleResources() {
      return new HashSet<string>() {
        NameOf<Bms>.All(t => t.Deleted),
        NameOf<Bms>.All(t => t.Owner),
        NameOf<Bms>.All(t => t.Fields.Identity),
        NameOf<Bms>.All(t => t.Fields.Owner),
        NameOf<Bms>.All(t => t.Hash),
      };
    }

    [JsonIgnore]
    public override DeviceType Type => DeviceType.Bms;

    /// <summary>
    /// The only required member; Remote may be absent.
    /// </summary>
    [Required]
    [JsonPropertyName("fields")]
    [ValidateObject]
    public BmsFields Fields { get; set; }

    [JsonIgnore]
    public override string Identity => Fields?.Identity;

    /// <summary>
    /// Kept out of the resource data, and sent on its own through BmsRemoteStatusPartial.
    /// </summary>
    [JsonPropertyName("remote")]
    [ResourceIgnore]
    [ValidateObject]
    public DeviceRemoteStatus Remote { get; set; }

    /// <summary>
    /// Same null handling as Automat: without Fields, lists are null and every check returns false.
    /// </summary>
    ICollection<DeviceFeature> IFeaturedDevice.Features => Fields?.Features;
    ICollection<DeviceFeature> IFeaturedDevice.EnabledFeatures => Fields?.EnabledFeatures;
    bool IFeaturedDevice.IsSupported(DeviceFeature feature) => Fields?.IsSupported(feature) ?? false;
    bool IFeaturedDevice.IsEnabled(DeviceFeature feature) => Fields?.IsEnabled(feature) ?? false;

    string IOwnedDevice.PrimeNumber => null;
    string IOwnedDevice.TaxNumber => null;
    DeviceOwnerInfo IOwnedDevice.Owner => Fields?.Owner;
    DeviceOwnerInfo IOwnedDevice.Premise => null;

    /// <summary>
    /// Null when no remote status has been set.
    /// </summary>
    DateTimeOffset? IRemoteDevice.RemoteLastCommunication => Remote?.LastCommunication;
  }

  /// <summary>
  /// Carries only the remote status, kept apart from the resource data of Bms.
  /// </summary>
  public class BmsRemoteStatusPartial {
    [JsonPropertyName("remote")]
    [ValidateObject]
    public DeviceRemoteStatus Remote { get; set; }
  }

  /// <summary>
  /// Owner is a CustomerDeviceOwnerInfo, which must be usable as a DeviceOwnerInfo because Bms
  /// returns it as the IOwnedDevice owner.
  /// </summary>
  public class BmsFields : ResourceObject<BmsFields> {
    protected override BmsFields Self() => this;

    [Required]
    [JsonPropertyName("identity")]
    public string Identity { get; set; }

    [ValidateObject]
    [JsonPropertyName("owner")]
    public CustomerDeviceOwnerInfo Owner { get; set; }

    [JsonPropertyName("features")]
    public ICollection<DeviceFeature> Features { get; set; }

    [JsonPropertyName("enabledFeatures")]
    public ICollection<DeviceFeature> EnabledFeatures { get; set; }

    /// <summary>
    /// Same rule as AutomatFields: a feature must be in Features before EnabledFeatures can turn it
    /// on.
    /// </summary>
    public bool IsSupported(DeviceFeature feature) => Features?.Contains(feature) ?? false;
    public bool IsEnabled(DeviceFeature feature) => IsSupported(feature) && (EnabledFeatures?.Contains(feature) ?? false);
  }
}
