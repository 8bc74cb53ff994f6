/*
 * Keeps items in memory under their own key, each with an expiry time fixed when it is added.
 * Reads return only unexpired items and remove expired entries on the spot, so nothing cleans up
 * in the background.
 */
using System.Collections.Concurrent;

namespace Ixledex.Systems.Cache;

public class Cache<T> where T : ICacheItem
{
    private readonly ConcurrentDictionary<string, CacheItem<T>> cache;

    public Cache()
    {
        this.cache = new ConcurrentDictionary<string, CacheItem<T>>();
    }

    public bool TryGet(string key, out T? value)
    {
        value = default;

        if (this.cache.TryGetValue(key, out var item))
        {
            // The comparison is strict: an item added at t with a 5-minute interval is a hit just
            // before t+5min and a miss at exactly t+5min.
            if (item.ValidTo > DateTimeOffset.UtcNow)
            {
                value = item.Value;
                return true;
            }

            this.InvalidateItem(key);
        }

        return false;
    }

    public virtual void Add(T value)
    {
        var validTo = DateTimeOffset.UtcNow.Add(value.CacheIntervall);

        var newValue = new CacheItem<T> { Value = value, ValidTo = validTo };
        // A later Add with the same key replaces the entry and restarts its expiry.
        this.cache.AddOrUpdate(value.Key, newValue, (k, old) => newValue);
    }

    internal void InvalidateItem(string key)
    {
        this.cache.TryRemove(key, out _);
    }
}
