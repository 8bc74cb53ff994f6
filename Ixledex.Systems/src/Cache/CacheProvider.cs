/*
 * Serves items read-through. A cached item that has not expired is returned directly; otherwise
 * the resolver loads the item, and a non-null result is cached for that item's own interval. Any
 * exception from the cache or the resolver is logged and becomes a default result, so callers
 * cannot tell a failure from a missing item.
 */
using Microsoft.Extensions.Logging;

namespace Ixledex.Systems.Cache;

public class CacheProvider<T> where T : ICacheItem
{
    private readonly ILogger logger;

    private readonly Cache<T> cache;
    private readonly ICacheItemResolver<T> itemResolver;

    public CacheProvider(ILogger<CacheProvider<T>> logger, Cache<T> cache, ICacheItemResolver<T> itemResolver)
    {
        this.logger = logger;
        this.cache = cache;
        this.itemResolver = itemResolver;
    }

    public void InvalidateItem(string key)
    {
        this.cache.InvalidateItem(key);
    }

    public async Task<T?> ProvideAsync(string key)
    {
        try
        {
            if (this.cache.TryGet(key, out var cachedItem))
            {
                return cachedItem;
            }

            var cacheItem = await this.itemResolver.GetItemAsync(key);

            if (cacheItem != null)
            {
                this.cache.Add(cacheItem);
            }

            return cacheItem;
        }
        catch (Exception e)
        {
            this.logger.LogError(e.ToString());
            return default;
        }
    }
}
