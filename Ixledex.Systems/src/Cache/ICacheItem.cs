/*
 * The contract a cacheable item meets: its key in the cache and how long it stays valid after it
 * is added.
 */
namespace Ixledex.Systems.Cache;

public interface ICacheItem
{
    string Key { get; }

    TimeSpan CacheIntervall { get; }
}
