/*
 * Defines Device<T>, an abstract base for devices, and DeviceDto, a flat copy that any IDevice can
 * be poured into. CopyFrom first reads the common IDevice members. It then reads the owned,
 * featured and remote members only when the device implements those interfaces. Deserialize picks
 * the concrete class from a DeviceType, parses the JSON into it and converts the result to a
 * DeviceDto.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using System.Text.Json.Serialization;
using Ixledex.TaxNumber;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model;

public class DeviceDto : IFeaturedDevice, IOwnedDevice, IRemoteDevice
{
    public DeviceDto() {}

    public DeviceDto(IDevice device)
    {
        CopyFrom(device);
    }

    /// <summary>
    /// Copies references, so Owner, Created, Features, EnabledFeatures and both info objects are
    /// shared with the source DTO.
    /// </summary>
    public DeviceDto(DeviceDto dto)
    {
        Deleted = dto.Deleted;
        Owner = dto.Owner;
        Created = dto.Created;
        DeviceType = dto.DeviceType;
        DeviceId = dto.DeviceId;
        Features = dto.Features;
        EnabledFeatures = dto.EnabledFeatures;
        PrimeNumber = dto.PrimeNumber;
        TaxNumber = dto.TaxNumber;
        OwnerInfo = dto.OwnerInfo;
        PremiseInfo = dto.PremiseInfo;
        Hash = dto.Hash;
        RemoteLastCommunication = dto.RemoteLastCommunication;
    }

    [JsonPropertyName("deleted")]
    public bool Deleted { get; set; }
    
    [JsonPropertyName("owner")]
    public Owner Owner { get; set; }

    [JsonPropertyName("created")]
    public Created Created { get; set; }

    [JsonPropertyName("deviceType")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public DeviceType DeviceType { get; set; }

    [JsonPropertyName("deviceId")]
    public string DeviceId { get; set; }

    [JsonPropertyName("features")]
    public ICollection<DeviceFeature> Features { get; set; }

    [JsonPropertyName("enabledFeatures")]
    public ICollection<DeviceFeature> EnabledFeatures { get; set; }

    [JsonPropertyName("primeNumber")]
    public string PrimeNumber { get; set; }
        
    [JsonPropertyName("taxNumber")]
    public string TaxNumber { get; set; }

    [JsonPropertyName("ownerInfo")]
    public DeviceOwnerInfo OwnerInfo { get; set; }

    [JsonPropertyName("premiseInfo")]
    public DeviceOwnerInfo PremiseInfo { get; set; }
        
    [JsonPropertyName("hash")]
    public string Hash { get; set; }
        
    [JsonPropertyName("remoteLastCommunication")]
    public DateTimeOffset? RemoteLastCommunication { get; set; }

    /// <summary>
    /// Explicit implementations map the interface members onto differently named properties.
    /// DeviceDto.Owner already holds an Owner rather than a DeviceOwnerInfo.
    /// </summary>
    string IOwnedDevice.PrimeNumber => PrimeNumber;
    string IOwnedDevice.TaxNumber => TaxNumber;
    DeviceOwnerInfo IOwnedDevice.Owner => OwnerInfo;
    DeviceOwnerInfo IOwnedDevice.Premise => PremiseInfo;

    DateTimeOffset? IRemoteDevice.RemoteLastCommunication => RemoteLastCommunication;

    /// <summary>
    /// A null Features list counts as supporting nothing.
    /// </summary>
    public bool IsSupported(DeviceFeature feature) => Features?.Contains(feature) ?? false;

    /// <summary>
    /// A feature listed in EnabledFeatures but missing from Features still reports false.
    /// </summary>
    public bool IsEnabled(DeviceFeature feature) => IsSupported(feature) && EnabledFeatures?.Contains(feature) == true;

    /// <summary>
    /// Interface groups the device doesn't implement are left untouched. Calling this on a DTO that
    /// is already filled keeps their earlier values.
    /// </summary>
    public virtual void CopyFrom(IDevice device)
    {
        DeviceId = device.Identity;
        Deleted = device.Deleted;
        Owner = device.Owner;
        Created = device.Created;
        DeviceType = device.Type;
        Hash = device.Hash;

        if (device is IOwnedDevice ownedDevice)
        {
            PrimeNumber = ownedDevice.PrimeNumber;
            TaxNumber = ownedDevice.TaxNumber;
            OwnerInfo = ownedDevice.Owner;
            PremiseInfo = ownedDevice.Premise;
        }
        
        if (device is IFeaturedDevice featured)
        {
            Features = featured.Features;
            EnabledFeatures = featured.EnabledFeatures;
        }

        if (device is IRemoteDevice remoteDevice)
        {
            RemoteLastCommunication = remoteDevice.RemoteLastCommunication;
        }
    }
    
    /// <summary>
    /// Example: DeviceType.Phone parses json as Phone and copies it. Any type outside the five
    /// listed throws ArgumentOutOfRangeException. A json of "null" yields a null device, and
    /// CopyFrom then throws on it.
    /// </summary>
    public static DeviceDto Deserialize(string json, DeviceType deviceType)
        => deviceType switch
        {
            DeviceType.Tcu => ToDeviceDto(JsonSerializer.Deserialize<Tcu>(json)),
            DeviceType.PosTerminal => ToDeviceDto(JsonSerializer.Deserialize<PosTerminal>(json)),
            DeviceType.Phone => ToDeviceDto(JsonSerializer.Deserialize<Phone>(json)),
            DeviceType.Automat => ToDeviceDto(JsonSerializer.Deserialize<Automat>(json)),
            DeviceType.Bms => ToDeviceDto(JsonSerializer.Deserialize<Bms>(json)),
            _ => throw new ArgumentOutOfRangeException(deviceType.ToString())
        };
    
    /// <summary>
    /// Deserialize routes each parsed device through this, so all of them take the same CopyFrom
    /// path.
    /// </summary>
    private static DeviceDto ToDeviceDto(IDevice device)
    {
        var deviceDto = new DeviceDto();
        deviceDto.CopyFrom(device);
        return deviceDto;
    }
}

public abstract class Device<T>: ResourceObject<T>, IDevice where T: class, IResourceObject
{
    /// <summary>
    /// Subclasses compute Type and Identity, and [JsonIgnore] keeps both out of JSON.
    /// DeviceDto.CopyFrom stores them as DeviceType and DeviceId.
    /// </summary>
    [JsonIgnore]
    public abstract DeviceType Type { get; }

    [JsonPropertyName("deleted")]
    public bool Deleted { get; set; }
    
    [JsonPropertyName("owner")]
    [ValidateObject]
    public Owner Owner { get; set; }
    
    [JsonPropertyName("created")]
    [ValidateObject]
    public Created Created { get; set; }
    
    [JsonPropertyName("hash")]
    [ResourceIgnore]
    public string Hash { get; set; }

    /// <summary>
    /// Self() passes the derived instance, typed as T, to the hasher. The result is kept in Hash
    /// and returned.
    /// </summary>
    public string SetHash()
    {
        Hash = ResourceObjectHelper.Hash(Self());
        return Hash;
    }

    [JsonIgnore]
    public abstract string Identity { get; }
}
