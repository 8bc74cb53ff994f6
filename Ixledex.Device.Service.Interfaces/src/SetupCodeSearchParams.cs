namespace Ixledex.Device.Service.Interfaces
{
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;
    using Ixledex.WebApi.Abstractions.Search;

    /// <summary>
    /// Код активации. Input params for search.
    /// </summary>
    public class SetupCodeSearchParams : SortPagedSearchParams
    {
        /// <summary>
        /// Получает или задает признак того что нужно искать в удаленных.
        /// </summary>
        [JsonPropertyName("deletedToo")]
        public bool DeletedToo { get; set; }

        /// <summary>
        /// Получает или задает идентификатор компании.
        /// </summary>
        [JsonPropertyName("companyId")]
        public string CompanyId { get; set; }

        /// <summary>
        /// Получает или задает идентификатор помещения.
        /// </summary>
        [JsonPropertyName("premiseId")]
        public string PremiseId { get; set; }

        /// <summary>
        /// Получает или задает тип устройства.
        /// </summary>
        [JsonPropertyName("deviceType")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public DeviceType? DeviceType { get; set; }

        /// <summary>
        /// Получает или задает идентификатор устройства.
        /// </summary>
        [JsonPropertyName("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Получает или задает признак того что код активации еще не использованый.
        /// </summary>
        [JsonPropertyName("notUsed")]
        public bool? NotUsed { get; set; }
    }
}
