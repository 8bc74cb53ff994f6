using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    /// <summary>
    /// Common read-only view of a device, so callers can handle different device kinds through one
    /// type.
    /// </summary>
    public interface IDevice
    {
        string Identity { get; }

        DeviceType Type { get; }

        bool Deleted { get; }

        Owner Owner { get; }

        Created Created { get; }

        string Hash { get; }
    }

    public interface IFeaturedDevice
    {
        /// <summary>
        /// Eszköz által támogatott funckciók
        /// </summary>
        [JsonIgnore]
        ICollection<DeviceFeature> Features { get; }

        /// <summary>
        /// Eszközön engedélyezett funckciók
        /// </summary>
        [JsonIgnore]
        ICollection<DeviceFeature> EnabledFeatures { get; }

        /// <summary>
        /// Eszeköz támogatja-e a funkciót
        /// </summary>
        /// <param name="feature">funkció</param>
        /// <returns>visszatérési érték igaz, ha az eszköz támogatja a funkciót.</returns>
        bool IsSupported(DeviceFeature feature);

        /// <summary>
        /// Eszeköz engedélyezve van-e a funkció
        /// </summary>
        /// <param name="feature">funkció</param>
        /// <returns>visszatérési érték igaz, ha az eszköz engedélyezve van a funkciót.</returns>
        bool IsEnabled(DeviceFeature feature);
    }


    public interface IOwnedDevice
    {
        /// <summary>
        /// Törzsszám
        /// </summary>
        string PrimeNumber { get; }

        /// <summary>
        /// Adóazonosító
        /// </summary>
        string TaxNumber { get; }

        /// <summary>
        /// Üzemeltető
        /// </summary>
        DeviceOwnerInfo Owner { get; }

        /// <summary>
        /// Telephely
        /// </summary>
        DeviceOwnerInfo Premise { get; }
    }

    /// <summary>
    /// Gives the time of the last remote contact; for Tcu this is null when Remote is null.
    /// </summary>
    public interface IRemoteDevice
    {
        /// <summary>
        /// Utolsó kapcsolat ideje
        /// </summary>
        [JsonPropertyName("remoteLastCommunication")]
        DateTimeOffset? RemoteLastCommunication { get; }
    }
}
