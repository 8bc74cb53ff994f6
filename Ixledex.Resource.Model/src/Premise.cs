/*
 * Premise resource: an owned place with a Deleted flag, addresses, contacts, opening hours, fields
 * and provider settings. Owner and Fields are required; the other parts are validated as nested
 * objects. GenerateId builds an id from the owner, and SetHash stores in Hash a hash that
 * ResourceObjectHelper computes from the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Systems;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public class Premise : ResourceObject<Premise>, IHistoryResource, IChildResource, IHashObject, IHash
    {
        protected override Premise Self() => this;

        protected override ISet<string> VisibleResources()
        {
            return new HashSet<string>
            {
                NameOf<Premise>.All(p => p.Deleted),
                NameOf<Premise>.All(p => p.Owner),
                NameOf<Premise>.All(p => p.Fields.Name),
                NameOf<Premise>.All(p => p.Addresses, "Default"),
                NameOf<Premise>.All(c => c.Hash)
            };
        }

        public string GenerateId()
        {
            // Only company owners are accepted: Owner.Id "42" gives "42_" followed by 32 hex
            // digits of a new Guid, so every call returns a different id. Any other type throws
            // ArgumentOutOfRangeException, and Owner must be set.
            return Owner.Type switch
            {
                OwnerType.Company => $"{Owner.Id}_{Guid.NewGuid():N}",
                _ => throw new ArgumentOutOfRangeException(nameof(OwnerType))
            };
        }
        
        [JsonPropertyName("deleted")] 
         public bool Deleted { get; set; }
        
        [Required] 
        [ValidateObject] 
        [JsonPropertyName("owner")] 
        public Owner Owner { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("created")] 
        public Created Created { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("addresses")] 
        public EnumResourceList<Address, AddressType> Addresses { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("contacts")] 
        public EnumResourceList<Contact, ContactType> Contacts { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("openHours")] 
        public OpenHours OpenHours { get; set; }
        
        [Required] 
        [ValidateObject] 
        [JsonPropertyName("fields")] 
        public PremiseFields Fields { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("settings")] 
        public PremiseSettings Settings { get; set; }

        
        [ResourceIgnore]
        [JsonPropertyName("hash")]
        public string Hash { get; set; }
        /// <summary>
        /// Recomputes, stores and returns the hash; call it again after changes that should change
        /// the hash.
        /// </summary>
        public string SetHash()
        {
            Hash = ResourceObjectHelper.Hash(this);
            return Hash;
        }
    }
}
