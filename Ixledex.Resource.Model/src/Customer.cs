/*
 * Models a customer that belongs to an Owner, with addresses and contacts keyed by enum, open
 * hours and fields. GenerateId builds a key prefixed by the owner's id. The rest of the key comes
 * from the tax number, or without one, from a hash of the name and default address. SetHash stores
 * a hash of the whole object in Hash. VisibleResources returns the property paths this type
 * overrides from ResourceObject.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Ixledex.Systems;
using Ixledex.TaxNumber;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public class Customer : ResourceObject<Customer>, IHistoryResource, IChildResource, IHashObject
    {
        protected override Customer Self() => this;

        /// <summary>
        /// Lists sixteen paths: Deleted, Created, three address types, four contact types,
        /// OpenHours, all five Fields members and Hash. Owner is absent.
        /// </summary>
        protected override ISet<string> VisibleResources()
        {
            var visibleResources = new HashSet<string>();
            visibleResources.Add(NameOf<Customer>.All(c => c.Deleted));
            visibleResources.Add(NameOf<Customer>.All(c => c.Created));
            visibleResources.Add(NameOf<Customer>.All(c => c.Addresses, nameof(AddressType.Default)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Addresses, nameof(AddressType.Billing)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Addresses, nameof(AddressType.Mailing)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Contacts, nameof(ContactType.Default)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Contacts, nameof(ContactType.Technical)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Contacts, nameof(ContactType.Billing)));
            visibleResources.Add(NameOf<Customer>.All(c => c.Contacts, nameof(ContactType.Mailing)));
            visibleResources.Add(NameOf<Customer>.All(c => c.OpenHours));
            visibleResources.Add(NameOf<Customer>.All(c => c.Fields.Name));
            visibleResources.Add(NameOf<Customer>.All(c => c.Fields.ShortName));
            visibleResources.Add(NameOf<Customer>.All(c => c.Fields.PrimeNumber));
            visibleResources.Add(NameOf<Customer>.All(c => c.Fields.TaxNumber));
            visibleResources.Add(NameOf<Customer>.All(c => c.Fields.LegalForm));
            visibleResources.Add(NameOf<Customer>.All(c => c.Hash));
            return visibleResources;
        }

        #region Id

        /// <summary>
        /// Upper-cases Fields.Name and the default address's FullAddress, joins them with "_" and
        /// passes the result to Sha256(). Case differences in either therefore don't change the id.
        /// Throws if Fields.Name or Addresses is null.
        /// </summary>
        private string IdBase()
            => (Fields.Name.ToUpper() + "_" + Addresses.Get(AddressType.Default).FullAddress.ToUpper()).Sha256();

        /// <summary>
        /// Example: Owner.Id "o1" with TaxNumber "12345678-2-41" gives "o1_" followed by that
        /// number's PrimeNumber(). With an empty TaxNumber the suffix is IdBase() instead.
        /// Customers of one owner who share a tax number therefore get the same id.
        /// </summary>
        public string GenerateId()
            => string.IsNullOrEmpty(Fields.TaxNumber)
                ? Owner.Id + "_" + IdBase()
                : Owner.Id + "_" + Fields.TaxNumber.PrimeNumber();

        #endregion Id
        
        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }

        [Required]
        [JsonPropertyName("owner")]
        [ValidateObject]
        public Owner Owner { get; set; }

        [JsonPropertyName("created")]
        [ValidateObject]
        public Created Created { get; set; }

        [JsonPropertyName("addresses")] [ValidateObject]
        public EnumResourceList<Address, AddressType>  Addresses { get; set; }

        [JsonPropertyName("contacts")]
        [ValidateObject]
        public EnumResourceList<Contact, ContactType> Contacts { get; set; }

        [JsonPropertyName("openHours")]
        [ValidateObject]
        public OpenHours OpenHours { get; set; }
        
        [Required]
        [JsonPropertyName("fields")]
        [ValidateObject]
        public CustomerFields Fields { get; set; }

        [JsonPropertyName("hash")]
        [ResourceIgnore]
        public string Hash { get; set; }

        /// <summary>
        /// Hash is assigned before it is returned, so the instance and the caller hold the same
        /// value.
        /// </summary>
        public string SetHash()
        {
            Hash = ResourceObjectHelper.Hash(this);
            return Hash;
        }
    }
}
