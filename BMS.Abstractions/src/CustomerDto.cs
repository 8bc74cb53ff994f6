using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions
{
    /// <summary>
    /// A customer as the backend returns it: the update fields plus who created it and when.
    /// </summary>
    public class CustomerDto : CustomerUpdateDto
    {
        [JsonPropertyName("created")]
        public DateTimeOffset? Created { get; set; }

        [JsonPropertyName("creatorId")]
        public string CreatorId { get; set; }

        [JsonPropertyName("creator")]
        public string Creator { get; set; }

        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }
    }
}
