namespace Ixledex.Device.Service.Interfaces
{
    using System.Threading.Tasks;
    using Ixledex.ElasticSearch.Implementations;
    using Ixledex.Resource.Model;
    using Ixledex.WebApi.Abstractions.Collections;

    /// <summary>
    /// Service device's methods.
    /// </summary>
    public interface IDeviceResourceService
    {
        /// <summary>
        /// Поиск устройств по параметрам.
        /// </summary>
        /// <param name="searchParams">Параметры поиска.</param>
        /// <returns>Найденные устройства.</returns>
        Task<IPagedList<ElasticDto<DeviceDto>>> SearchAsync(DeviceSearchParams searchParams);

        /// <summary>
        /// Получить устройство по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор устройства.</param>
        /// <returns>Найденное устройство.</returns>
        Task<ElasticDto<DeviceDto>> GetAsync(string id);

        /// <summary>
        /// Получить устройство по идентификатору и типу.
        /// </summary>
        /// <param name="id">Идентификатор устройства.</param>
        /// <param name="deviceType">Тип устройства.</param>
        /// <returns>Найденное устройство.</returns>
        Task<ElasticDto<DeviceDto>> GetAsync(string id, DeviceType deviceType);

        /// <summary>
        /// Обновить состояние удаленного устройства.
        /// </summary>
        /// <param name="id">Идентификатор устройства.</param>
        /// <param name="deviceType">Тип устройства.</param>
        /// <param name="status">Состояние устройства.</param>
        Task UpdateRemoteStatusPartialAsync(string id, DeviceType deviceType, DeviceRemoteStatus status);

        /// <summary>
        /// Сгенерировать сертификат устройству.
        /// </summary>
        /// <param name="deviceId">Идентификатор устройства.</param>
        /// <param name="deviceType">Тип устройства.</param>
        /// <param name="certificateRequest">Запрос сертификата.</param>
        /// <returns>Сертификат.</returns>
        Task<CertificateResponse> GenerateCertificateAsync(string deviceId, DeviceType deviceType, CertificateRequest certificateRequest);
    }
}
