/*
 * A validated name whose first and last parts are required and whose title is optional.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class Name : ValidateObject
    {
        [JsonPropertyName("title")]
        public string Title { get; set; }

        [Required]
        [JsonPropertyName("firstName")]
        public string FirstName { get; set; }

        [Required]
        [JsonPropertyName("lastName")]
        public string LastName { get; set; }

        public override string ToString()
        {
            // Trim drops the leading space when Title is null or empty: Title null, LastName "B"
            // and FirstName "A" give "B A".
            return (Title + " " + LastName + " " + FirstName).Trim();
        }
    }
}
