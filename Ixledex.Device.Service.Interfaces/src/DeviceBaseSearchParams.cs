namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Text.Json.Serialization;
    using Ixledex.WebApi.Abstractions.Search;

    /// <summary>
    /// Устройство. Input params for search.
    /// </summary>
    public class DeviceBaseSearchParams : SortPagedSearchParams
    {
        /// <summary>
        /// Получает или задает признак того что нужно искать в удаленных.
        /// </summary>
        [JsonPropertyName("deletedToo")]
        public bool DeletedToo { get; set; }

        /// <summary>
        /// Получает или задает идентификаторы.
        /// </summary>
        [JsonPropertyName("ids")]
        public ICollection<string> Ids { get; set; }
    }
}
