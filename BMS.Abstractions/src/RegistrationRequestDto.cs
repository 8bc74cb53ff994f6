using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    /// <summary>
    /// Registers a device for a customer; PublicKey is the key the board generated.
    /// </summary>
    public class RegistrationRequestDto
    {
        [JsonPropertyName("customerId")]
        public string CustomerId { get; set; }

        [JsonPropertyName("publicKey")]
        public string PublicKey { get; set; }
    }
}
