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
    /// Ресурс кода активации.
    /// </summary>
    public interface ISetupCodeResourceService : IResourceService<SetupCode>
    {
        /// <summary>
        /// Поиск кодов активации по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные коды активации.</returns>
        Task<IPagedList<ElasticDto<SetupCode>>> SearchAsync(SetupCodeSearchParams searchParams);

        /// <summary>
        /// Сгенерировать код активации.
        /// </summary>
        /// <param name="companyId">Идентификатор компании.</param>
        /// <param name="premiseId">Идентификатор помещения.</param>
        /// <param name="count">Количество.</param>
        /// <returns>Найденные сгенерированные коды активации.</returns>
        Task<IEnumerable<ElasticDto<SetupCode>>> GenerateSetupCodesAsync(string companyId, string premiseId, int count = 1);

        /// <summary>
        /// Создать код активации.
        /// </summary>
        /// <param name="dto">Код активации.</param>
        /// <returns>Созданный код активации.</returns>
        public Task<ElasticDto<SetupCode>> CreateAsync(SetupCode dto);

        /// <summary>
        /// Создать или обновить код активации.
        /// </summary>
        /// <param name="dto">Код активации.</param>
        /// <returns>Созданный или обновленный код активации.</returns>
        public Task<ElasticDto<SetupCode>> CreateOrUpdateAsync(SetupCode dto);

        /// <summary>
        /// Восстановить в системе удаленый код активации.
        /// </summary>
        /// <param name="id">Идентификатор кода активации.</param>
        /// <returns>Восстановленный код активации.</returns>
        public Task<ElasticDto<SetupCode>> UndeleteAsync(string id);

        /// <summary>
        /// Отметить код активации как исползованный.
        /// </summary>
        /// <param name="code">Код активации.</param>
        /// <param name="deviceType">Тип устройства.</param>
        /// <param name="deviceId">Идентификатор активированного устройства.</param>
        /// <returns>Обновленный код активации.</returns>
        public Task<ElasticDto<SetupCode>> UsedAsync(string code, DeviceType deviceType, string deviceId);

        /// <summary>
        /// Очистить информацию об активированном устройстве.
        /// </summary>
        /// <param name="code">Код активации.</param>
        /// <returns>Обновленный код активации.</returns>
        public Task<ElasticDto<SetupCode>> ClearAsync(string code);

        /// <summary>
        /// Поиск в истории.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденые записи истории.</returns>
        Task<IPagedList<HistoryDto<SetupCode>>> SearchHistoryAsync(HistorySearchParams searchParams);
    }
}
