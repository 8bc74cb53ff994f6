/*
 * Kind of change to an entry, written to JSON by name.
 */
using System.Text.Json.Serialization;

namespace Ixledex.ElasticSearch.Interfaces;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum EntryState
{
    Create,
    Index,
    Update,
    Delete
}
