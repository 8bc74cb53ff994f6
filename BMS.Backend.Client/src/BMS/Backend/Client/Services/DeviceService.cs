/*
 * Forwards device registration and device search to the backend client, passing cancellation
 * tokens through. ApiKeyDeviceService reuses this logic by handing the key-authenticated client to
 * the base constructor. Which authentication a call uses depends only on the injected client.
 */
using System.Threading;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using Ixledex.Device.Service.Interfaces;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Collections;

namespace BMS.Backend.Client.Services
{
    /// <summary> Обертка над api для работы с приборами </summary>
    internal class DeviceService : Abstractions.Interfaces.IDeviceService
    {
        /// <summary>
        /// Shared by both classes below. The subclass fills it with the key-authenticated client.
        /// </summary>
        private readonly IBMSBackendApi api;

        /// <summary> Ctr </summary>
        public DeviceService(IBMSBackendApi api)
        {
            this.api = api;
        }
        
        /// <inheritdoc />
        Task<RegistrationResponseDto> Abstractions.Interfaces.IDeviceService.RegistrationAsync(string deviceId, string customerId, string publicKey,
                                                                                               CancellationToken cancellationToken)
        {
            // The device id goes to the backend as its own argument, while the customer id and
            // public key travel together in the request body DTO.
            return api.DeviceRegistrationAsync(deviceId,
                                               new RegistrationRequestDto
                                               {
                                                   CustomerId = customerId,
                                                   PublicKey  = publicKey
                                               }, cancellationToken);
        }

        /// <inheritdoc />
        async Task<IPagedList<DeviceDto>> Abstractions.Interfaces.IDeviceService.SearchAsync(BmsSearchParams searchParams, CancellationToken cancellationToken)
        {
            // Search parameters and the cancellation token are passed through without checks.
            // Paging and filtering are decided by BmsSearchParams and the backend.
            return await api.DeviceSearchAsync(searchParams, cancellationToken);
        }
    }

    /// <summary> Обертка над api для работы с приборами c публичным токеном </summary>
    internal class ApiKeyDeviceService : DeviceService, IApiKeyDeviceService
    {
        /// <inheritdoc />
        public ApiKeyDeviceService(IApiKeyBMSBackendApi api) : base(api) 
        {
        }
    }
}
