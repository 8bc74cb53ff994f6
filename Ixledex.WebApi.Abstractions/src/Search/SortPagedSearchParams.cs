using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Ixledex.WebApi.Abstractions.Search
{
    /// <summary>
    /// One sort key of a search.
    /// </summary>
    public class Sort
    {
        [JsonPropertyName("field")]
        public string Field { get; set; }

        [JsonPropertyName("descending")]
        public bool Descending { get; set; }
    }

    /// <summary>
    /// Free text, paging (zero-based PageIndex) and sorting shared by the search parameters.
    /// </summary>
    public class SortPagedSearchParams
    {
        [JsonPropertyName("searchText")]
        public string SearchText { get; set; }

        [JsonPropertyName("pageIndex")]
        public int PageIndex { get; set; }

        [JsonPropertyName("pageSize")]
        public int PageSize { get; set; } = 20;

        [JsonPropertyName("sorts")]
        public List<Sort> Sorts { get; set; }
    }
}
