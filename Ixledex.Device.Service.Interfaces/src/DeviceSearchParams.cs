namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;

    /// <summary>
    /// Устройство. Input params for search.
    /// </summary>
    public class DeviceSearchParams : DeviceBaseSearchParams
    {
        /// <summary>
        /// Получает или задает типы.
        /// </summary>
        [JsonPropertyName("types")]
        public ICollection<DeviceType> Types { get; set; }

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
