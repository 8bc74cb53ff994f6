/*
 * Phone device model: the required Fields hold type, identity, name, registration numbers, owner
 * and premise, and the optional Settings hold provider configuration. Identity and the explicit
 * IFeaturedDevice and IOwnedDevice members all read from Fields, giving null or false instead of
 * throwing when Fields is null. Type is fixed to DeviceType.Phone and left out of JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Systems;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class Phone : Device<Phone>, IFeaturedDevice, IOwnedDevice
    {
        protected override Phone Self() => this;
        
        protected override ISet<string> VisibleResources()
        {
            // Settings and the two feature lists are not among these paths.
            var result = new HashSet<string>
            {
                NameOf<Phone>.All(p => p.Deleted),
                NameOf<Phone>.All(p => p.Owner),
                NameOf<Phone>.All(p => p.Fields.Type),
                NameOf<Phone>.All(p => p.Fields.Identity),
                NameOf<Phone>.All(p => p.Fields.Name),
                NameOf<Phone>.All(p => p.Fields.PrimeNumber),
                NameOf<Phone>.All(p => p.Fields.TaxNumber),
                NameOf<Phone>.All(p => p.Fields.Owner),
                NameOf<Phone>.All(p => p.Fields.Premise),
                NameOf<Phone>.All(p => p.Hash)
            };

            return result;
        }

        [JsonIgnore] 
        public override DeviceType Type => DeviceType.Phone;
        
        [Required] 
        [ValidateObject] 
        [JsonPropertyName("fields")] 
        public PhoneFields Fields { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("settings")] 
        public PhoneSettings Settings { get; set; }

        ICollection<DeviceFeature> IFeaturedDevice.Features => Fields?.Features;
        ICollection<DeviceFeature> IFeaturedDevice.EnabledFeatures => Fields?.EnabledFeatures;

        /// <summary>
        /// A phone without Fields supports no feature; IsEnabled below follows the same rule.
        /// </summary>
        bool IFeaturedDevice.IsSupported(DeviceFeature feature) => Fields?.IsSupported(feature) ?? false;

        bool IFeaturedDevice.IsEnabled(DeviceFeature feature) => Fields?.IsEnabled(feature) ?? false;

        [JsonIgnore] 
        public override string Identity => Fields?.Identity;

        string IOwnedDevice.PrimeNumber => Fields?.PrimeNumber;
        string IOwnedDevice.TaxNumber => Fields?.TaxNumber;
        DeviceOwnerInfo IOwnedDevice.Owner => Fields?.Owner;
        DeviceOwnerInfo IOwnedDevice.Premise => Fields?.Premise;
    }
}
