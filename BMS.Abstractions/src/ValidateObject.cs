/*
 * Base for nested-validated payloads; MemberName is implemented explicitly and kept out of JSON.
 */
using Ixledex.Validation;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    public class ValidateObject : IValidateObject
    {
        [JsonIgnore]
        string IValidateObject.MemberName { get; set; }
    }
}
