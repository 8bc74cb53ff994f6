/*
 * Adds an optional version threshold and a flag that defaults to false to the sorted, paged search
 * parameters.
 */
using Ixledex.WebApi.Abstractions.Search;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Interfaces
{
    public class FirmwareSearchParams : SortPagedSearchParams
    {
        [JsonPropertyName("newerThan")]
        public double? NewerThan { get; set; }

        [JsonPropertyName("invalidToo")]
        public bool InvalidToo { get; set; }
    }
}
