/*
 * Request body listing the document ids to fetch; Create copies the given sequence into a new
 * list, and MaxLength caps validation at 50 ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Ixledex.ElasticSearch.Implementations;

public class IdsSearchParams
{
    [JsonPropertyName("ids"), MaxLength(50)]
    public List<string> Ids { get; set; }

    public static IdsSearchParams Create(IEnumerable<string> ids)
    {
        return new IdsSearchParams { Ids = new List<string>(ids) };
    }
}
