/*
 * Registers the cache types as open-generic singletons, so each item type gets one shared Cache<T>
 * and CacheProvider<T>. An ICacheItemResolver<T> must be registered separately.
 */
using Microsoft.Extensions.DependencyInjection;
using Ixledex.Systems.Cache;

namespace Ixledex.Systems;

public static class ModuleBinder
{
    public static void AddCacheServices(this IServiceCollection services)
    {
        services.AddSingleton(typeof(Cache<>));
        services.AddSingleton(typeof(CacheProvider<>));
    }
}
