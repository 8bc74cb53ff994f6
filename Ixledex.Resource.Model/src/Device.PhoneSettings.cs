/*
 * Phone settings grouped under a provider key; the "ixledex" block carries one Secret-tagged
 * string and is validated as a nested object.
 */
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class PhoneSettings : ResourceObject<PhoneSettings>
    {
        protected override PhoneSettings Self() => this;

        [JsonPropertyName("ixledex")]
        [ValidateObject] 
        public IxledexPhoneSettings Ixledex { get; set; }
    }
    
    public class IxledexPhoneSettings : ResourceObject<IxledexPhoneSettings>
    {
        protected override IxledexPhoneSettings Self() => this;

        /// <summary>
        /// Provider credential kept under the "ixledex" key and tagged Secret.
        /// </summary>
        [Secret, JsonPropertyName("secret")]
        public string Secret { get; set; }
    }
}
