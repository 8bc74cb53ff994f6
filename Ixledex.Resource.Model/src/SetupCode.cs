/*
 * Models a setup code resource that links a code to a company id and a premise id, with an
 * optional expiry and optional device join data. VisibleResources lists Deleted, the code data,
 * Join and Hash. Created is validated and serialized but is not listed.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public class SetupCode : ResourceObject<SetupCode>, IHistoryResource, IHashObject, IHash
    {
        protected override SetupCode Self() => this;

        protected override System.Collections.Generic.ISet<string> VisibleResources()
        {
            var visibleResources = new System.Collections.Generic.HashSet<string>();

            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.Deleted));

            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.Code));
            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.CompanyId));
            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.PremiseId));
            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.ValidTo));
            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.Join));

            visibleResources.Add(Systems.NameOf<SetupCode>.All(x => x.Hash));

            return visibleResources;
        }

        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }

        [JsonPropertyName("created")]
        [ValidateObject]
        public Created Created { get; set; }

        /// <summary>
        /// Code, CompanyId and PremiseId are Required, which by default rejects null, empty and
        /// whitespace-only strings.
        /// </summary>
        [Required]
        [JsonPropertyName("code")]
        public string Code { get; set; }

        [Required]
        [JsonPropertyName("companyId")]
        public string CompanyId { get; set; }

        [Required]
        [JsonPropertyName("premiseId")]
        public string PremiseId { get; set; }

        [JsonPropertyName("validTo")]
        public DateTimeOffset? ValidTo { get; set; }

        [JsonPropertyName("join")]
        [ValidateObject]
        public DeviceJoinInfo Join { get; set; }

        [JsonPropertyName("hash")]
        [ResourceIgnore]
        public string Hash { get; set; }

        /// <summary>
        /// Stores and returns the hash of the current object, so call it after all other changes.
        /// </summary>
        public string SetHash()
        {
            Hash = ResourceObjectHelper.Hash(this);
            return Hash;
        }
    }
}
