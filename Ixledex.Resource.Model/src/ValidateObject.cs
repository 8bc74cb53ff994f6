/*
 * Base for validated models. It keeps a member name that is reachable only through IValidateObject
 * and is left out of JSON.
 */
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class ValidateObject : IValidateObject
    {
        [JsonIgnore]
        string IValidateObject.MemberName { get; set; }
    }
}
