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
    /// Ресурс Tcu.
    /// </summary>
    public interface ITcuResourceService : IResourceService<Tcu>
    {
        /// <summary>
        /// Поиск tcu по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные tcu.</returns>
        Task<IPagedList<ElasticDto<Tcu>>> SearchAsync(TcuSearchParams searchParams);

        /// <summary>
        /// Создать tcu.
        /// </summary>
        /// <param name="dto">Tcu.</param>
        /// <returns>Созданный tcu.</returns>
        public Task<ElasticDto<Tcu>> CreateAsync(Tcu dto);

        /// <summary>
        /// Создать или обновить tcu.
        /// </summary>
        /// <param name="dto">Tcu.</param>
        /// <returns>Созданный или обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> CreateOrUpdateAsync(Tcu dto);

        /// <summary>
        /// Восстановить в системе удаленый tcu.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <returns>Восстановленный tcu.</returns>
        public Task<ElasticDto<Tcu>> UndeleteAsync(string id);

        /// <summary>
        /// Включить возможности.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> EnableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Отключить возможности.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> DisableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Привязать к компании.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <param name="companyId">Идентификатор компании.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> BindToCompanyAsync(string id, string companyId);

        /// <summary>
        /// Привязать к помещению.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <param name="premiseId">Идентификатор помещения.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> BindToPremiseAsync(string id, string premiseId);

        /// <summary>
        /// Отвязать от компании.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> UnbindFromCompanyAsync(string id);

        /// <summary>
        /// Отвязать от помещения.
        /// </summary>
        /// <param name="id">Идентификатор tcu.</param>
        /// <returns>Обновленный tcu.</returns>
        public Task<ElasticDto<Tcu>> UnbindFromPremiseAsync(string id);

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
        Task<IPagedList<HistoryDto<Tcu>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
