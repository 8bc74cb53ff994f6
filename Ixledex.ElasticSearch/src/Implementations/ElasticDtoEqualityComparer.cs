/*
 * Treats two wrappers as equal when their Id strings match ordinally, ignoring payload and
 * metadata; a null wrapper and a null Id compare equal and hash to 0.
 */
using System.Collections.Generic;
using Ixledex.ElasticSearch.Interfaces;

namespace Ixledex.ElasticSearch.Implementations;

public class ElasticDtoEqualityComparer<T> : IEqualityComparer<ElasticDto<T>>
{
    public bool Equals(ElasticDto<T> x, ElasticDto<T> y)
    {
        return string.Equals(x?.Id, y?.Id);
    }

    public int GetHashCode(ElasticDto<T> obj)
    {
        return obj?.Id?.GetHashCode() ?? 0;
    }
}
