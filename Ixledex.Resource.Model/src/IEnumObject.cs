/*
 * Lets a type expose its kind as a value of the enum type T.
 */
using System.Text.Json.Serialization;

namespace Ixledex.Resource.Model
{
    public interface IEnumObject<T> where T : struct, System.Enum
    {
        T Type { get; }
    }
}
