/*
 * Loads an item by key when the cache holds no valid copy; a null result is not cached.
 */
namespace Ixledex.Systems.Cache;

public interface ICacheItemResolver<T> where T : ICacheItem
{
    Task<T> GetItemAsync(string key);
}
