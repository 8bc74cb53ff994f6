/*
 * Holds authentication settings read from JSON, each property mapped to a camelCase key; a key
 * missing from the JSON keeps the default set here.
 */
using System.Text.Json.Serialization;

namespace BMS.MVVM
{
    public class AuthOptions
    {
        [JsonPropertyName("endpoint")]
        public string Endpoint { get; set; }

        [JsonPropertyName("userEndpoint")]
        public string UserEndpoint { get; set; }

        /// <summary>
        /// Falls back to the resource-owner password grant when the JSON has no grantType.
        /// </summary>
        [JsonPropertyName("grantType")]
        public string GrantType { get; set; } = "password";

        [JsonPropertyName("clientId")]
        public string ClientId { get; set; } = "YOUR_CLIENT_ID";

        [JsonPropertyName("clientSecret")]
        public string ClientSecret { get; set; } = "YOUR_CLIENT_SECRET";
    }
}
