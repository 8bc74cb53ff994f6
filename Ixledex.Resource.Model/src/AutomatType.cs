/*
 * Declares the two automat kinds, which JSON writes as their names.
 */
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AutomatType
    {
        Vending,
        Parking
    }
}
