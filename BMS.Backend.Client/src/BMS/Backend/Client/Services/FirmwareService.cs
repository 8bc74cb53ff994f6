/*
 * Wraps firmware search, lookup, upload and deletion over the backend client. Upload turns the
 * DTO's raw bytes and fields into a multipart call. ApiKeyFirmwareService reuses every method over
 * the key-authenticated client.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using Refit;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.WebApi.Abstractions.Collections;

namespace BMS.Backend.Client.Services
{
    /// <summary> Обертка над api для работы с прошивками </summary>
    internal class FirmwareService : Abstractions.Interfaces.IFirmwareService
    {
        /// <summary>
        /// Set once in the constructor; it is the token-based or key-based client depending on the
        /// class built.
        /// </summary>
        private readonly IBMSBackendApi api;

        /// <summary> Ctr </summary>
        public FirmwareService(IBMSBackendApi api)
        {
            this.api = api;
        }

        /// <inheritdoc />
        async Task<IPagedList<ElasticDto<FirmwareDto>>> Abstractions.Interfaces.IFirmwareService.SearchAsync(FirmwareSearchParams searchParams)
        {
            return await api.FirmwareSearchAsync(searchParams);
        }

        /// <inheritdoc />
        Task<ElasticDto<FirmwareDto>> Abstractions.Interfaces.IFirmwareService.GetAsync(string id)
        {
            return api.FirmwareGetAsync(id);
        }

        /// <inheritdoc />
        async Task<ElasticDto<FirmwareDto>> Abstractions.Interfaces.IFirmwareService.CreateAsync(FirmwareCreateDto dto)
        {
            // The stream must outlive the upload, so the call is awaited inside the using block.
            // Returning the task directly would dispose the stream before the request body is
            // read. A null Raw makes the MemoryStream constructor throw.
            using (var ms = new MemoryStream(dto.Raw))
            {
                // Version goes through Convert.ToDecimal and follows its parsing and range rules.
                // Missing ValidFrom or ValidTo become MinValue or MaxValue, so an unset bound
                // means the firmware has no limit on that side. The part is sent with a null
                // content type, and CancellationToken.None means the upload cannot be cancelled
                // from here.
                return await api.FirmwareCreateAsync(Convert.ToDecimal(dto.Version), dto.ValidFrom ?? DateTimeOffset.MinValue,
                                                     dto.ValidTo ?? DateTimeOffset.MaxValue, new StreamPart(ms, dto.FileName, null), CancellationToken.None);
            }
        }

        /// <inheritdoc />
        Task<bool> Abstractions.Interfaces.IFirmwareService.DeleteAsync(string id)
        {
            return api.FirmwareDeleteAsync(id);
        }
    }

    /// <summary> Обертка над api для работы с прошивками c публичным токеном </summary>
    internal class ApiKeyFirmwareService : FirmwareService, IApiKeyFirmwareService
    {
        /// <inheritdoc />
        public ApiKeyFirmwareService(IApiKeyBMSBackendApi api) : base(api) 
        {
        }
    }
}
