namespace Ixledex.Device.Service.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Ixledex.ElasticSearch.Implementations;
    using Ixledex.Resource.Abstractions;
    using Ixledex.Resource.Abstractions.Interfaces;
    using Ixledex.Resource.Model;
    using Ixledex.WebApi.Abstractions.Collections;

    /// <summary>
    /// Ресурс BMS.
    /// </summary>
    public interface IBmsResourceService : IResourceService<Bms>
    {
        /// <summary>
        /// Поиск bms по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные bms.</returns>
        Task<IPagedList<ElasticDto<Bms>>> SearchAsync(BmsSearchParams searchParams);

        /// <summary>
        /// Создать bms.
        /// </summary>
        /// <param name="dto">Bms.</param>
        /// <returns>Созданный bms.</returns>
        public Task<ElasticDto<Bms>> CreateAsync(Bms dto);

        /// <summary>
        /// Создать или обновить bms.
        /// </summary>
        /// <param name="dto">Bms.</param>
        /// <returns>Созданный или обновленный bms.</returns>
        public Task<ElasticDto<Bms>> CreateOrUpdateAsync(Bms dto);

        /// <summary>
        /// Восстановить в системе удаленый bms.
        /// </summary>
        /// <param name="id">Идентификатор bms.</param>
        /// <returns>Восстановленный bms.</returns>
        public Task<ElasticDto<Bms>> UndeleteAsync(string id);

        /// <summary>
        /// Включить возможности.
        /// </summary>
        /// <param name="id">Идентификатор bms.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный bms.</returns>
        public Task<ElasticDto<Bms>> EnableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Отключить возможности.
        /// </summary>
        /// <param name="id">Идентификатор bms.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный bms.</returns>
        public Task<ElasticDto<Bms>> DisableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Привязать к собственнику.
        /// </summary>
        /// <param name="id">Идентификатор bms.</param>
        /// <param name="customerId">Идентификатор собственника.</param>
        /// <returns>Обновленный bms.</returns>
        public Task<ElasticDto<Bms>> BindToCustomerAsync(string id, string customerId);

        /// <summary>
        /// Отвязать от собственника.
        /// </summary>
        /// <param name="id">Идентификатор bms.</param>
        /// <returns>Обновленный bms.</returns>
        public Task<ElasticDto<Bms>> UnbindFromCustomerAsync(string id);

        /// <summary>
        /// Обновить состояние удаленного устройства.
        /// </summary>
        /// <param name="id">Идентификатор устройства.</param>
        /// <param name="status">Состояние устройства.</param>
        Task UpdateRemoteStatusPartialAsync(string id, DeviceRemoteStatus status);

        /// <summary>
        /// Поиск в истории.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденые записи истории.</returns>
        Task<IPagedList<HistoryDto<Bms>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
