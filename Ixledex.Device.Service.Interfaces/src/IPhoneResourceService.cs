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
    /// Ресурс телефона.
    /// </summary>
    public interface IPhoneResourceService : IResourceService<Phone>
    {
        /// <summary>
        /// Поиск телефонов по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные телефоны.</returns>
        Task<IPagedList<ElasticDto<Phone>>> SearchAsync(PhoneSearchParams searchParams);

        /// <summary>
        /// Создать телефон.
        /// </summary>
        /// <param name="dto">Телефон.</param>
        /// <returns>Созданный телефон.</returns>
        public Task<ElasticDto<Phone>> CreateAsync(Phone dto);

        /// <summary>
        /// Создать или обновить телефон.
        /// </summary>
        /// <param name="dto">Телефон.</param>
        /// <returns>Созданный или обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> CreateOrUpdateAsync(Phone dto);

        /// <summary>
        /// Восстановить в системе удаленый телефон.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <returns>Восстановленный телефон.</returns>
        public Task<ElasticDto<Phone>> UndeleteAsync(string id);

        /// <summary>
        /// Включить возможности.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> EnableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Отключить возможности.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <param name="features">Возможности.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> DisableFeaturesAsync(string id, ICollection<DeviceFeature> features);

        /// <summary>
        /// Привязать к компании.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <param name="companyId">Идентификатор компании.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> BindToCompanyAsync(string id, string companyId);

        /// <summary>
        /// Привязать к помещению.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <param name="premiseId">Идентификатор помещения.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> BindToPremiseAsync(string id, string premiseId);

        /// <summary>
        /// Отвязать от компании.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> UnbindFromCompanyAsync(string id);

        /// <summary>
        /// Отвязать от помещения.
        /// </summary>
        /// <param name="id">Идентификатор телефона.</param>
        /// <returns>Обновленный телефон.</returns>
        public Task<ElasticDto<Phone>> UnbindFromPremiseAsync(string id);

        /// <summary>
        /// Поиск в истории.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденые записи истории.</returns>
        Task<IPagedList<HistoryDto<Phone>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
