/*
 * JSON shapes for geographic queries: a lat/lon point, a filter that adds an integer distance
 * around that point, and a sort that adds a location to the base sort.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.ElasticSearch.Interfaces;

namespace Ixledex.ElasticSearch.Types;

public class GeoPoint
{
    [JsonPropertyName("lat")]
    public double Lat { get; set; }
    [JsonPropertyName("lon")]
    public double Lon { get; set; }
}

public class GeoDistanceFilter : GeoPoint
{
    [JsonPropertyName("distance")]
    public int Distance { get; set; }
}

public class GeoDistanceSort : WebApi.Abstractions.Search.Sort
{
    [JsonPropertyName("location")] public GeoPoint Location { get; set; }
}
