using BMS.Abstractions.Interfaces;

namespace BMS.Backend.Client
{
    /// <summary>
    /// The backend API reached with the fixed API key instead of user tokens.
    /// </summary>
    public interface IApiKeyBMSBackendApi : IBMSBackendApi
    {
    }

    public interface IApiKeyCustomerService : ICustomerService
    {
    }

    public interface IApiKeyDeviceService : IDeviceService
    {
    }

    public interface IApiKeyRemoteService : IRemoteService
    {
    }

    public interface IApiKeyFirmwareService : IFirmwareService
    {
    }
}
