/*
 * Contract for a document wrapper exposing id, index, routing, sequence number and primary term,
 * all set together by Init; the generic form adds a settable payload.
 */
using System.Text.Json.Serialization;

namespace Ixledex.ElasticSearch.Interfaces;

public interface IElasticDto
{
    string Id { get; }
    [JsonIgnore]
    string Index { get; }

    void Init(string id, string index, long? sequenceNumber = null, long? primaryTerm = null, string routing = null);
        
    long? SequenceNumber { get; }
    long? PrimaryTerm { get; }
        
    string Routing { get; }
}

public interface IElasticDto<T> : IElasticDto
{
    T Source { get; set; }
}
