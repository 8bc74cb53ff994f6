namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;

    /// <summary>
    /// Tcu. Input params for search.
    /// </summary>
    public class TcuSearchParams : DeviceBaseSearchParams
    {
        /// <summary>
        /// Получает или задает тип tcu.
        /// </summary>
        [JsonPropertyName("tcuType")]
        public TcuType? TcuType { get; set; }

        /// <summary>
        /// Получает или задает возможности.
        /// </summary>
        [JsonPropertyName("features")]
        public ICollection<DeviceFeature> Features { get; set; }

        /// <summary>
        /// Получает или задает возможности, которые должны быть включены.
        /// </summary>
        [JsonPropertyName("enabledFeatures")]
        public ICollection<DeviceFeature> EnabledFeatures { get; set; }
    }
}
