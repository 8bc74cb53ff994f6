using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    /// <summary>
    /// Values are stored by name in the Features and EnabledFeatures lists.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum DeviceFeature
    {
        /// <summary>
        /// Chip kártyás fizetésre alkalmas készülék
        /// </summary>
        SmartCardReader,

        /// <summary>
        /// Normál pos fizetésre alkalmas készülék
        /// </summary>
        SimplePay,

        /// <summary>
        /// Távoli fizetésre alkalmas készülék
        /// </summary>
        RemoteTerminal,

        /// <summary>
        /// Battery management system
        /// </summary>
        BMS
    }
}
