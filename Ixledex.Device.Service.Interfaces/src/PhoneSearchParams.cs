namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;

    /// <summary>
    /// Телефон. Input params for search.
    /// </summary>
    public class PhoneSearchParams : DeviceBaseSearchParams
    {
        /// <summary>
        /// Получает или задает тип телефона.
        /// </summary>
        [JsonPropertyName("phoneType")]
        public PhoneType? PhoneType { get; set; }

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
