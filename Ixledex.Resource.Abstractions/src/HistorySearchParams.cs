/*
 * Adds a required "id" to the parameters inherited from SortPagedSearchParams, so validation
 * rejects requests without it.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.WebApi.Abstractions.Search;

namespace Ixledex.Resource.Abstractions
{
    public class HistorySearchParams : SortPagedSearchParams
    {
        [Required]
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }
}
