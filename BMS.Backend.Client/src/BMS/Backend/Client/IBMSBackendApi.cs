using System;
using System.Threading;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using Refit;
using Ixledex.Company.Service.Interfaces;
using Ixledex.Device.Service.Interfaces;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.Resource.Abstractions;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Collections;

namespace BMS.Backend.Client;

/// <summary>
/// BMS.Backend API interfaces.
/// </summary>
public interface IBMSBackendApi
{
    /// <summary>
    ///     Vyhľadá Customerov s využitím Elastic search
    ///     </summary>
    /// <param name="body"> Vyhľadávací query</param>
    /// <returns> Result is Ok(DataDto{PagedSearchDto{CustomerDto}})</returns>
    [Post("/api/Customer/Search")]
    Task<PagedList<ElasticDto<CustomerDto>>> CustomerSearchAsync([Body] CustomerSearchParams body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vyhľadá Customera podľa zadaného id
    ///     </summary>
    /// <param name="id"> priame Id Customera</param>
    /// <returns> Result is Ok(DataDto{CustomerDto})</returns>
    [Get("/api/Customer/Get")]
    Task<ElasticDto<CustomerDto>> CustomerGetAsync([Query] string? id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vytvorenie nového Customera<para>Implicitne nastaví active na true</para>
    /// </summary>
    /// <param name="body"> almost all properties are required</param>
    [Put("/api/Customer/Create")]
    Task<ElasticDto<CustomerDto>> CustomerCreateAsync([Body] CustomerCreateDto body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Upravuje Customera na zaklade zadaneho id
    /// </summary>
    /// <param name="id"> priame id Customera</param>
    /// <param name="body"> CustomerUpdateDto</param>
    [Put("/api/Customer/Update")]
    Task<ElasticDto<CustomerDto>> CustomerUpdateAsync([Query] string id, [Body] CustomerUpdateDto body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Create if Id is missing or update if exists<para>
    ///     Implicitne nastaví active na true</para>
    /// </summary>
    /// <param name="body"> CustomerUpdateDto</param>
    [Put("/api/Customer/CreateOrUpdate")]
    Task<ElasticDto<CustomerDto>> CustomerCreateOrUpdateAsync([Body] CustomerUpdateDto body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Nastaví Customera active na false podľa zadaného id
    /// </summary>
    /// <param name="id"> priame id Customera</param>
    /// <returns> Result is Ok(DataDto{bool})</returns>
    [Delete("/api/Customer/Delete")]
    Task<bool> CustomerDeleteAsync([Query] string id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Nastaví Customera do predchadzajuceho stavu
    ///     </summary>
    /// <param name="id"> priame Id Customera</param>
    /// <returns> Result is Ok(DataDto{CustomerDto})</returns>
    [Put("/api/Customer/Undelete")]
    Task<ElasticDto<CustomerDto>> CustomerUndeleteAsync([Query] string id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vyhľadá položky v historii
    ///     </summary>
    /// <param name="body"> Vyhľadávací query</param>
    /// <returns> Result is Ok(DataDto{PagedSearchDto{CustomerDto}})</returns>
    [Post("/api/Customer/SearchHistory")]
    Task<PagedList<HistoryDto<CustomerDto>>> CustomerSearchHistoryAsync([Body] HistorySearchParams body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Novovytvorené/upravené zariadenia sa registrujú.
    /// </summary>
    /// <param name="id">Guid bms zariadenia.</param>
    /// <param name="body">Model</param>
    /// <returns>Výsledok registrácie</returns>
    [Put("/api/Device/Registration")]
    Task<RegistrationResponseDto> DeviceRegistrationAsync([Query] string id, [Body] RegistrationRequestDto body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vyhľadá Device-y s využitím Elastic search
    ///     </summary>
    /// <param name="body">Vyhľadávací query</param>
    [Post("/api/Device/Search")]
    Task<PagedList<DeviceDto>> DeviceSearchAsync([Body] BmsSearchParams body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vyhľadá Firmware-y s využitím Elastic search
    ///     </summary>
    /// <param name="body">Vyhľadávací query</param>
    [Post("/api/Firmware/Search")]
    Task<PagedList<ElasticDto<FirmwareDto>>> FirmwareSearchAsync([Body] FirmwareSearchParams body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vyhľadá Firmware podľa zadaného id
    ///     </summary>
    /// <param name="id">priame Id</param>
    [Get("/api/Firmware/Get")]
    Task<ElasticDto<FirmwareDto>> FirmwareGetAsync([Query] string? id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Uploads new firmware and saves to database
    ///     </summary>
    /// <param name="version">Version of firmware</param>
    /// <param name="validFrom">From when the version is valid?</param>
    /// <param name="validTo">To when the version is valid?</param>
    /// <param name="file">binary file of firmware.</param>
    [Multipart("----MyGreatBoundary")]
    [Post("/api/Firmware/Create")]
    Task<ElasticDto<FirmwareDto>> FirmwareCreateAsync([Query] decimal version, [Query] DateTimeOffset validFrom, [Query] DateTimeOffset validTo, StreamPart file, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Vymaže firmware zo záznamu v databáze a z fyzického uložiska bms systému
    ///     </summary>
    /// <param name="id">ID of firmware to be deleted.</param>
    [Delete("/api/Firmware/Delete")]
    Task<bool> FirmwareDeleteAsync([Query] string id, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Creates a new remote connection and waits for a response from the device.
    ///     </summary>
    /// <param name="deviceId">System id of target device.</param>
    [Post("/api/Remote/Connect")]
    Task RemoteConnectAsync([Query] string deviceId, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Tell if device with sys_id <code>deviceId</code> is connected (online).
    ///     </summary>
    /// <param name="deviceId">System id of target device.</param>
    [Get("/api/Remote/IsConnected")]
    Task<bool> RemoteIsConnectedAsync([Query] string deviceId, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Disconnects the device from the remote control and all sessions are cancelled.
    ///     </summary>
    /// <param name="deviceId">System id of target device.</param>
    [Post("/api/Remote/Disconnect")]
    Task RemoteDisconnectAsync([Query] string deviceId, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Creates a new session and sends a command to the device to fetch data.
    ///     </summary>
    /// <param name="deviceId">System id of target device.</param>
    /// <param name="body">Message (payload) to be send to device.</param>
    /// <returns>Information about opened session.</returns>
    [Post("/api/Remote/Send")]
    Task<SessionInfo> RemoteSendAsync([Query] string deviceId, [Body] byte[] body, CancellationToken cancellationToken = default);

    /// <summary>
    ///     Returns information about session - status and optionally result.
    ///     </summary>
    /// <param name="deviceId">System id of target device.</param>
    /// <param name="sessionId">Id of session.</param>
    /// <returns>Session info with status and result if done.</returns>
    [Get("/api/Remote/Get")]
    Task<SessionInfo> RemoteGetAsync([Query] string deviceId, [Query] string sessionId, CancellationToken cancellationToken = default);
}
