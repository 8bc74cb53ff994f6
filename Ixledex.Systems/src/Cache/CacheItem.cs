/*
 * Pairs a cached value with the moment after which Cache treats it as expired.
 */
namespace Ixledex.Systems.Cache;

public class CacheItem<T> where T : ICacheItem
{
    public DateTimeOffset ValidTo { get; set; }

    public T? Value { get; set; }
}
