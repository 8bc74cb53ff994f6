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
    /// Ресурс автомата.
    /// </summary>
    public interface IAutomatResourceService : IResourceService<Automat>
    {
        /// <summary>
        /// Поиск автоматов по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные автоматы.</returns>
        Task<IPagedList<ElasticDto<Automat>>> SearchAsync(AutomatSearchParams searchParams);

        /// <summary>
        /// Создать автомат.
        /// </summary>
        /// <param name="dto">Автомат.</param>
        /// <returns>Созданный автомат.</returns>
        public Task<ElasticDto<Automat>> CreateAsync(Automat dto);

        /// <summary>
        /// Создать или обновить автомат.
        /// </summary>
        /// <param name="dto">Автомат.</param>
        /// <returns>Созданный или обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> CreateOrUpdateAsync(Automat dto);

        /// <summary>
        /// Восстановить в системе удаленый автомат.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <returns>Восстановленный автомат.</returns>
        public Task<ElasticDto<Automat>> UndeleteAsync(string id);

        /// <summary>
        /// Включить возможности.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> EnableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Отключить возможности.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> DisableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Привязать к компании.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <param name="companyId">Идентификатор компании.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> BindToCompanyAsync(string id, string companyId);

        /// <summary>
        /// Привязать к помещению.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <param name="premiseId">Идентификатор помещения.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> BindToPremiseAsync(string id, string premiseId);

        /// <summary>
        /// Привязать к tcu.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <param name="tcuId">Идентификатор tcu.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> BindToTcuAsync(string id, string tcuId);

        /// <summary>
        /// Отвязать от компании.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> UnbindFromCompanyAsync(string id);

        /// <summary>
        /// Отвязать от помещения.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> UnbindFromPremiseAsync(string id);

        /// <summary>
        /// Отвязать от tcu.
        /// </summary>
        /// <param name="id">Идентификатор автомата.</param>
        /// <returns>Обновленный автомат.</returns>
        public Task<ElasticDto<Automat>> UnbindFromTcuAsync(string id);

        /// <summary>
        /// Поиск в истории.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденые записи истории.</returns>
        Task<IPagedList<HistoryDto<Automat>>> SearchHistoryAsync(HistorySearchParams searchParams);

        /// <summary>
        /// Обновить статус VEMA.
        /// </summary>
        /// <param name="automatId">Идентификатор автомата.</param>
        /// <param name="tcuId">Идентификатор tcu.</param>
        /// <param name="status">Статус VEMA.</param>
        Task UpdateVemaStatusPartialAsync(string automatId, string tcuId, AutomatVemaStatus status);
    }
}
