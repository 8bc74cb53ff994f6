/*
 * Pairs an id and an optional owner with a payload for JSON; Id and Source are get-only, so only
 * constructors set them and the parameterless one leaves Id null.
 */
using System.Text.Json.Serialization;

namespace Ixledex.ElasticSearch.Implementations;

public class ElasticDtoInfo
{
    public ElasticDtoInfo()
    { }
        
    public ElasticDtoInfo(string id)
    {
        Id = id;
    }

    [JsonPropertyName("id")] public string Id { get; }
    [JsonPropertyName("owner")] public string Owner { get; set; }
}

public class ElasticDtoInfo<T> : ElasticDtoInfo
{
    public ElasticDtoInfo(T source, string id) : base(id)
    {
        Source = source;
    }

    /// <summary>
    /// Passes a null id, for payloads that have no id yet.
    /// </summary>
    public ElasticDtoInfo(T source) : this(source, null)
    {
    }
    [JsonPropertyName("source")]
    public T Source { get; }
}
