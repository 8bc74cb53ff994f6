using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    /// <summary>
    /// AutomatId on TcuFields looks for the Automat value in the joins, and Tcu always reports Tcu.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum DeviceType
    {
        /// <summary>
        /// Tcu
        /// </summary>
        Tcu,
        /// <summary>
        /// Pos terminál
        /// </summary>
        PosTerminal,
        /// <summary>
        /// Mobil telefon
        /// </summary>
        Phone,
        /// <summary>
        /// Automata
        /// </summary>
        Automat,
        /// <summary>
        /// Bms eszköz
        /// </summary>
        Bms
    }
}
