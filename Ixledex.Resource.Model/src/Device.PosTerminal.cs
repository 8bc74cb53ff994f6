/*
 * Point-of-sale terminal device: Identity comes from the required Fields, and provider data sits
 * in the optional Settings. Type is fixed to DeviceType.PosTerminal and is not serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using Ixledex.Systems;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public class PosTerminal : Device<PosTerminal>
    {
        protected override PosTerminal Self() => this;

        protected override ISet<string> VisibleResources()
        {
            // A smaller set than Phone's: the field Type, PremiseId and Settings are not among
            // these paths.
            var result = new HashSet<string>
            {
                NameOf<PosTerminal>.All(p => p.Deleted),
                NameOf<PosTerminal>.All(p => p.Owner),
                NameOf<PosTerminal>.All(p => p.Fields.Identity),
                NameOf<PosTerminal>.All(p => p.Hash)
            };

            return result;
        }
        
        [JsonIgnore]
        public override DeviceType Type => DeviceType.PosTerminal;
        
        [JsonIgnore] 
        public override string Identity => Fields?.Identity;
        
        [Required] 
        [ValidateObject] 
        [JsonPropertyName("fields")] 
        public PosTerminalFields Fields { get; set; }
        
        [ValidateObject] 
        [JsonPropertyName("settings")] 
        public PosTerminalSettings Settings { get; set; }
    }
    
}
