/*
 * Lets a nested object hold its validation path, left out of JSON.
 */
using System.Text.Json.Serialization;

namespace Ixledex.Validation
{
  public interface IValidateObject
  {
    [JsonIgnore] string MemberName { get; set; }
  }
}
