using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Systems;
using Ixledex.TaxNumber;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model {

  public class Company : ResourceObject<Company>, IHistoryResource, IChildResource, IHashObject, IHash {
    protected override Company Self() => this;

    protected override ISet<string> VisibleResources() {
      return new HashSet<string>() {
        NameOf<Company>.All(c => c.Deleted),
        NameOf<Company>.All(c => c.Owner),
        NameOf<Company>.All(c => c.Fields.Name),
        NameOf<Company>.All(c => c.Fields.PrimeNumber),
        NameOf<Company>.All(c => c.Fields.TaxNumber),
        NameOf<Company>.All(c => c.Addresses, "Default"),
        NameOf<Company>.All(c => c.Hash),
      };
    }

    /// <summary>
    /// The id is a collision fingerprint. It means other system resource ids cannot contain underscore "_" character.
    /// - Root company: the prime number of the tax number, e.g. "36598772".
    /// - Company with owner (usually "service" company or any sub-company): "823F9B7E-6783-4480-8273-8FDCD63860D0_36598772"
    /// </summary>
    public string GenerateId() => Owner.Type switch {
      OwnerType.Root => TaxNumberHelper.PrimeNumber(Fields.TaxNumber),
      OwnerType.Company => Owner.Id + "_" + TaxNumberHelper.PrimeNumber(Fields.TaxNumber),
      _ => throw new ArgumentOutOfRangeException(nameof(OwnerType))
    };

    // deleted should be visbile because of undelete operation's getile request
    [JsonPropertyName("deleted")]
    public bool Deleted { get; set; }

    [Required]
    [JsonPropertyName("owner")]
    [ValidateObject]
    public Owner Owner { get; set; }

    [JsonPropertyName("created")]
    [ValidateObject]
    public Created Created { get; set; }

    [JsonPropertyName("addresses")]
    [ValidateObject]
    public EnumResourceList<Address, AddressType> Addresses { get; set; }

    [JsonPropertyName("contacts")]
    [ValidateObject]
    public EnumResourceList<Contact, ContactType> Contacts { get; set; }

    [JsonPropertyName("openHours")]
    [ValidateObject]
    public OpenHours OpenHours { get; set; }

    [Required]
    [JsonPropertyName("fields")]
    [ValidateObject]
    public CompanyFields Fields { get; set; }

    [JsonPropertyName("settings")]
    [ValidateObject]
    public CompanySettings Settings { get; set; }

    /// <summary>
    /// Marked ResourceIgnore so the stored hash does not feed into its own calculation.
    /// </summary>
    [JsonPropertyName("hash")]
    [ResourceIgnore]
    public string Hash { get; set; }

    /// <summary>
    /// Computes the hash from the current state, stores it in Hash, and returns it. Call it again
    /// after any change.
    /// </summary>
    public string SetHash() => Hash = ResourceObjectHelper.Hash(this);
  }
}
