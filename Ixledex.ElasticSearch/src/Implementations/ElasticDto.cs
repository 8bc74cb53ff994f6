/*
 * Wraps a document payload together with its Elasticsearch id, index, routing, sequence number and
 * primary term. Id, Source, SequenceNumber and PrimaryTerm go into JSON, while Index and Routing
 * stay out of it. ConvertTo builds a wrapper for another payload type and carries every metadata
 * value across. Init sets all the metadata at once, and the full constructor calls it.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.ElasticSearch.Interfaces;


namespace Ixledex.ElasticSearch.Implementations;

public class ElasticDto<T> : IElasticDto<T>
{
    public static ElasticDto<TR> ConvertTo<TR>(ElasticDto<T> source) where TR : class
    {
        if (source == null || source.Source == null)
            return null;

        // The as-cast gives null when the payload is not a TR, so a type mismatch returns null
        // instead of throwing.
        var r = source.Source as TR;

        if (r == null)
            return null;

        return new ElasticDto<TR>(r, source.Id, source.Index, source.SequenceNumber,
            source.PrimaryTerm, source.Routing);
    }

    public static ElasticDto<TR> ConvertTo<TR>(ElasticDto<T> source, Func<T, TR> selector) where TR : class
    {
        // Unlike the cast overload, this one still calls selector when Source is null, so selector
        // must handle null.
        if (source == null)
            return null;

        return new ElasticDto<TR>(selector(source.Source), source.Id, source.Index, source.SequenceNumber, source.PrimaryTerm, source.Routing);
    }

    public ElasticDto()
    { }
    public ElasticDto(T source)
    {
        Source = source;
    }

    public ElasticDto(T source, string id, string index = null, long? sequenceNumber = null, long? primaryTerm = null, string routing = null)
    {
        Source = source;
        Init(id, index, sequenceNumber, primaryTerm, routing);
    }
    [JsonPropertyName("id")]
    public string Id { get; set; }
    [JsonIgnore]
    public string Index { get; set; }
    [JsonIgnore]
    public string Routing { get; set; }
    [JsonPropertyName("_sequence")]
    public long? SequenceNumber { get; set; }
    [JsonPropertyName("_term")]
    public long? PrimaryTerm { get; set; }
    [JsonPropertyName("source")]
    public T Source { get; set; }


    /// <summary>
    /// Every field is overwritten, so optional arguments left out reset SequenceNumber, PrimaryTerm
    /// and Routing to null.
    /// </summary>
    public void Init(string id, string index, long? sequenceNumber = null, long? primaryTerm = null, string routing = null)
    {
        Id = id;
        Index = index;
        SequenceNumber = sequenceNumber;
        PrimaryTerm = primaryTerm;
        Routing = routing;
    }


}
