namespace Ixledex.Device.Service.Interfaces
{
    using System.Text.Json.Serialization;
    using Ixledex.Resource.Model;

    /// <summary>
    /// Pos терминал. Input params for search.
    /// </summary>
    public class PosTerminalSearchParams : DeviceBaseSearchParams
    {
        /// <summary>
        /// Получает или задает тип pos терминала.
        /// </summary>
        [JsonPropertyName("posTerminalType")]
        public PosTerminalType? PosTerminalType { get; set; }
    }
}
