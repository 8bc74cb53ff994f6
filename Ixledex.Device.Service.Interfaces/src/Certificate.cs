namespace Ixledex.Device.Service.Interfaces
{
    using System.Text.Json.Serialization;

    /// <summary>
    /// Запрос сертификата.
    /// </summary>
    public class CertificateRequest
    {
        /// <summary>
        /// Получает или задает публичный ключ вида PKCS#1 в кодировке DER в Base64.
        /// </summary>
        [JsonPropertyName("publicKeyDer")]
        public string PublicKeyDer { get; set; }
    }

    /// <summary>
    /// Ответ с сертификатом.
    /// </summary>
    public class CertificateResponse
    {
        /// <summary>
        /// Получает или задает сертификат в кодировке X.509 DER в Base64, сконвертированный из формата PEM.
        /// </summary>
        [JsonPropertyName("certDer")]
        public string CertDer { get; set; }
    }
}
