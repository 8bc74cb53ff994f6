/*
 * Device operations: register a device for a customer with a public key, which returns serial
 * number, certificate and customer data, and search devices page by page; both take a cancellation
 * token.
 */
using Ixledex.Device.Service.Interfaces;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Collections;
using System.Threading;
using System.Threading.Tasks;

namespace BMS.Abstractions.Interfaces
{
    public interface IDeviceService
    {
        Task<RegistrationResponseDto> RegistrationAsync(string deviceId, string customerId, string publicKey, CancellationToken cancellationToken = default);
        Task<IPagedList<DeviceDto>> SearchAsync(BmsSearchParams searchParams, CancellationToken cancellationToken = default);
    }
}
