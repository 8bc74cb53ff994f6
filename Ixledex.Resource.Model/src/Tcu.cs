/*
 * Models a TCU device. Tcu wraps a TcuFields block with identity, tax data, owner and premise,
 * features and joins, plus optional settings that hold a secret and two status blocks. Its
 * interface members forward to Fields or Remote and return null or false when those are missing.
 * TcuVemaStatus can be copied from an AutomatVemaStatus, and the two partial classes each carry
 * one status block under its own JSON key. AutomatId returns the device id of the first join whose
 * type is Automat.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class Tcu : Device<Tcu>, IFeaturedDevice, IOwnedDevice, IRemoteDevice
    {
        protected override Tcu Self() => this;

        /// <summary>
        /// Lists Deleted, Owner, the Identity, PrimeNumber, TaxNumber, Owner, Premise and Joins
        /// fields, and Hash. Type, Imsi, Imei, both feature lists, Settings, Remote and Vema are
        /// not listed.
        /// </summary>
        protected override System.Collections.Generic.ISet<string> VisibleResources()
        {
            var visibleResources = new System.Collections.Generic.HashSet<string>();
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Deleted));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Owner));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.Identity));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.PrimeNumber));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.TaxNumber));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.Owner));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.Premise));
            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Fields.Joins));

            visibleResources.Add(Systems.NameOf<Tcu>.All(t => t.Hash));

            return visibleResources;
        }

        /// <summary>
        /// Always Tcu and not serialized. The TCU subtype is stored in Fields.Type instead.
        /// </summary>
        [JsonIgnore]
        public override DeviceType Type { get => DeviceType.Tcu; }

        [Required]
        [JsonPropertyName("fields")]
        [ValidateObject]
        public TcuFields Fields { get; set; }

        [JsonPropertyName("settings")]
        [ValidateObject]
        public TcuSettings Settings { get; set; }

        /// <summary>
        /// Derived from Fields and null when Fields is null. JsonIgnore keeps the identity to a
        /// single place in JSON, under fields.identity.
        /// </summary>
        [JsonIgnore]
        public override string Identity { get => Fields?.Identity; }

        /// <summary>
        /// Remote and Vema are marked ResourceIgnore, like Hash, and are left out of
        /// VisibleResources.
        /// </summary>
        [JsonPropertyName("remote")]
        [ResourceIgnore]
        [ValidateObject]
        public DeviceRemoteStatus Remote { get; set; }

        [JsonPropertyName("vema")]
        [ResourceIgnore]
        [ValidateObject]
        public TcuVemaStatus Vema { get; set; }

        /// <summary>
        /// These are explicit implementations, so they can be reached only through the interface.
        /// Each one uses Fields?., so a missing Fields yields null for the collections and false
        /// for the checks.
        /// </summary>
        System.Collections.Generic.ICollection<DeviceFeature> IFeaturedDevice.Features => Fields?.Features;

        System.Collections.Generic.ICollection<DeviceFeature> IFeaturedDevice.EnabledFeatures => Fields?.EnabledFeatures;

        bool IFeaturedDevice.IsSupported(DeviceFeature feature) => Fields?.IsSupported(feature) ?? false;

        bool IFeaturedDevice.IsEnabled(DeviceFeature feature) => Fields?.IsEnabled(feature) ?? false;

        string IOwnedDevice.PrimeNumber => Fields?.PrimeNumber;

        string IOwnedDevice.TaxNumber => Fields?.TaxNumber;

        DeviceOwnerInfo IOwnedDevice.Owner => Fields?.Owner;

        DeviceOwnerInfo IOwnedDevice.Premise => Fields?.Premise;

        /// <summary>
        /// Null when Remote is null or when it has no last communication time.
        /// </summary>
        DateTimeOffset? IRemoteDevice.RemoteLastCommunication => Remote?.LastCommunication;
    }

    public class TcuVemaStatus : ValidateObject
    {
        public TcuVemaStatus()
        { }

        /// <summary>
        /// Copies each status value one to one. A null status throws a NullReferenceException on
        /// the first read.
        /// </summary>
        public TcuVemaStatus(AutomatVemaStatus status)
        {
            LastCommunication = status.LastCommunication;
            Protocol = status.Protocol;
            Currency = status.Currency;
            GsmSignalStrength = status.GsmSignalStrength;
            BatteryInnerLevel = status.BatteryInnerLevel;
            IsBlocked = status.IsBlocked;
            BlockedReason = status.BlockedReason;
            SoftwareVersion = status.SoftwareVersion;
            SoftwareHash = status.SoftwareHash;
            IsPowerOn = status.IsPowerOn;
            IpAddress = status.IpAddress;
            LastCancelledSaleDate = status.LastCancelledSaleDate;
            LastSuccessSaleDate = status.LastSuccessSaleDate;
            LastUploadedFileIndex = status.LastUploadedFileIndex;
            LastUploadedFileDate = status.LastUploadedFileDate;
            LastUploadedRowDate = status.LastUploadedRowDate;
            ProductConfigHash = status.ProductConfigHash;
            CoinTubeLevel = status.CoinTubeLevel;
            BillStackerLevel = status.BillStackerLevel;
            StockLevel = status.StockLevel;
        }

        [JsonPropertyName("lastCommunication")]
        public DateTimeOffset? LastCommunication { get; set; }

        [JsonPropertyName("protocol")]
        public string Protocol { get; set; }

        [JsonPropertyName("currency")]
        public string Currency { get; set; }

        [JsonPropertyName("gsmSignalStrength")]
        public int? GsmSignalStrength { get; set; }

        [JsonPropertyName("batteryInnerLevel")]
        public int? BatteryInnerLevel { get; set; }

        [JsonPropertyName("isBlocked")]
        public bool? IsBlocked { get; set; }

        [JsonPropertyName("blockedReason")]
        public string BlockedReason { get; set; }

        [JsonPropertyName("softwareVersion")]
        public string SoftwareVersion { get; set; }

        [JsonPropertyName("softwareHash")]
        public string SoftwareHash { get; set; }

        [JsonPropertyName("isPowerOn")]
        public bool? IsPowerOn { get; set; }

        [JsonPropertyName("ipAddress")]
        public string IpAddress { get; set; }

        [JsonPropertyName("lastCancelledSaleDate")]
        public DateTimeOffset? LastCancelledSaleDate { get; set; }

        [JsonPropertyName("lastSuccessSaleDate")]
        public DateTimeOffset? LastSuccessSaleDate { get; set; }

        [JsonPropertyName("lastUploadedFileIndex")]
        public int? LastUploadedFileIndex { get; set; }

        [JsonPropertyName("lastUploadedFileDate")]
        public DateTimeOffset? LastUploadedFileDate { get; set; }

        [JsonPropertyName("lastUploadedRowDate")]
        public DateTimeOffset? LastUploadedRowDate { get; set; }

        [JsonPropertyName("productConfigHash")]
        public string ProductConfigHash { get; set; }

        [JsonPropertyName("coinTubeLevel")]
        public decimal? CoinTubeLevel { get; set; }

        [JsonPropertyName("billStackerLevel")]
        public decimal? BillStackerLevel { get; set; }

        [JsonPropertyName("stockLevel")]
        public decimal? StockLevel { get; set; }

        /// <summary>
        /// Calls the setter only when value is not null, so a null in incoming data keeps the
        /// current value. For a non-nullable T such as int the check is never true and the setter
        /// always runs, while an int? null is skipped.
        /// </summary>
        public void SetProperty<T>(Action<T> setter, T value)
        {
            if (value == null)
                return;
            setter(value);
        }
    }

    /// <summary>
    /// Wraps only the remote status, so a payload can carry that block alone under "remote".
    /// </summary>
    public class TcuRemoteStatusPartial
    {
        [JsonPropertyName("remote")]
        [ValidateObject]
        public DeviceRemoteStatus Remote { get; set; }
    }

    /// <summary>
    /// Wraps only the Vema status under "vema", in the same way as the remote partial.
    /// </summary>
    public class TcuVemaStatusPartial
    {
        [JsonPropertyName("vema")]
        [ValidateObject]
        public TcuVemaStatus Vema { get; set; }
    }

    public class TcuFields : ResourceObject<TcuFields>
    {
        protected override TcuFields Self() => this;

        [Required]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        [JsonPropertyName("type")]
        public TcuType Type { get; set; }

        /// <summary>
        /// AZ kód: 1 betű + 8 számjegy
        /// </summary>
        [Required]
        [RegularExpression("^[A-Z](\\d{8})$")]
        [JsonPropertyName("identity")]
        public string Identity { get; set; }

        [JsonPropertyName("imsi")]
        public string Imsi { get; set; }

        [JsonPropertyName("imei")]
        public string Imei { get; set; }

        /// <summary>
        /// 7 számjegy + 1 ellenőrző számjegy
        /// </summary>
        [RegularExpression("^(\\d{7})(\\d)")]
        [JsonPropertyName("primeNumber")]
        public string PrimeNumber { get; set; }

        /// <summary>
        /// 7 számjegy + 1 ellenőrző számjegy, 1 karakter áfanem, 2 karakter megyekód.
        /// </summary>
        [RegularExpression("^(\\d{7})(\\d)\\-([1-5])\\-(0[2-9]|[13][0-9]|2[02-9]|4[0-4]|51)$")]
        [JsonPropertyName("taxNumber")]
        public string TaxNumber { get; set; }

        [ValidateObject]
        [JsonPropertyName("owner")]
        public DeviceOwnerInfo Owner { get; set; }

        [ValidateObject]
        [JsonPropertyName("premise")]
        public DeviceOwnerInfo Premise { get; set; }

        [JsonPropertyName("features")]
        public System.Collections.Generic.ICollection<DeviceFeature> Features { get; set; }

        [JsonPropertyName("enabledFeatures")]
        public System.Collections.Generic.ICollection<DeviceFeature> EnabledFeatures { get; set; }

        [JsonPropertyName("joins")]
        public System.Collections.Generic.ICollection<DeviceJoinInfo> Joins { get; set; }

        public bool IsSupported(DeviceFeature feature) => Features?.Contains(feature) ?? false;

        /// <summary>
        /// Enabled requires the feature in both lists. A feature that is in EnabledFeatures but
        /// missing from Features counts as disabled.
        /// </summary>
        public bool IsEnabled(DeviceFeature feature) => IsSupported(feature) && (EnabledFeatures?.Contains(feature) ?? false);

        /// <summary>
        /// Tcu-hoz tartozó Automat id
        /// </summary>
        public string AutomatId() => Joins?.FirstOrDefault(i => i.DeviceType == DeviceType.Automat)?.DeviceId;
    }

    /// <summary>
    /// Holds only the Ixledex-specific block, which carries the device secret.
    /// </summary>
    public class TcuSettings : ResourceObject<TcuSettings>
    {
        protected override TcuSettings Self() => this;

        [JsonPropertyName("ixledex")]
        [ValidateObject]
        public IxledexTcuSettings Ixledex { get; set; }
    }

    public class IxledexTcuSettings : ResourceObject<IxledexTcuSettings>
    {
        protected override IxledexTcuSettings Self() => this;

        [Secret]
        [JsonPropertyName("secret")]
        public string Secret { get; set; }
    }
}
