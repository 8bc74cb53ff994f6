namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;

    /// <summary>
    /// Автомат. Input params for search.
    /// </summary>
    public class AutomatSearchParams : DeviceBaseSearchParams
    {
        /// <summary>
        /// Получает или задает тип автомата.
        /// </summary>
        [JsonPropertyName("automatType")]
        public AutomatType? AutomatType { get; set; }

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

        /// <summary>
        /// Получает или задает конфигурацию.
        /// </summary>
        [JsonPropertyName("configId")]
        public string ConfigId { get; set; }
    }
}
