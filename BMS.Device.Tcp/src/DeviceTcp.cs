using System.Text.Json.Serialization;


namespace BMS.Device.Tcp
{
    /// <summary>
    /// Nastavení TCP klienta
    /// </summary>
    public class DeviceTcp
    {
        /// <summary>
        /// IP adresa TCP serveru
        /// </summary>
        [JsonPropertyName("host")]
        public string Host { get; set; } = "192.168.7.1";

        /// <summary>
        /// Port TCP serveru
        /// </summary>
        [JsonPropertyName("port")]
        public int Port { get; set; } = 5470;

        /// <summary>
        /// Klientský certifikát
        /// </summary>
        [JsonPropertyName("cert")]
        public string Cert { get; set; } = "<client-certificate-pfx-base64>";
    }
}
