/*
 * Tests of CacheProvider with a counting resolver. An item is loaded once and then served from the
 * cache until it is invalidated or expires. Null results and resolver failures are never stored,
 * so every such request reaches the resolver again.
 */
using System;
using System.Threading.Tasks;
using Ixledex.Systems;
using Ixledex.Systems.Cache;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Libraries
{
    public class CacheTests
    {
        public class Item : ICacheItem
        {
            public string Key { get; set; }
            public TimeSpan CacheIntervall { get; set; } = TimeSpan.FromHours(1);
        }

        /// <summary>
        /// Counts every load; the key bad throws and the key none yields null, and each new item
        /// takes the Intervall set by the test.
        /// </summary>
        private class Resolver : ICacheItemResolver<Item>
        {
            public int Calls;
            public TimeSpan Intervall = TimeSpan.FromHours(1);

            public Task<Item> GetItemAsync(string key)
            {
                Calls++;
                if (key == "bad")
                {
                    throw new InvalidOperationException("resolver failed");
                }
                return Task.FromResult(key == "none" ? null : new Item { Key = key, CacheIntervall = Intervall });
            }
        }

        private static (CacheProvider<Item>, Resolver) Provider()
        {
            var resolver = new Resolver();
            var services = new ServiceCollection().AddLogging();
            services.AddCacheServices();
            // The resolver is registered as an instance so the test can read its Calls count after
            // the provider has used it.
            services.AddSingleton<ICacheItemResolver<Item>>(resolver);
            return (services.BuildServiceProvider().GetRequiredService<CacheProvider<Item>>(), resolver);
        }

        [Fact]
        public async Task ProviderLoadsOnceThenServesFromCache()
        {
            var (provider, resolver) = Provider();
            var first = await provider.ProvideAsync("a");
            var second = await provider.ProvideAsync("a");
            Assert.Same(first, second);
            Assert.Equal(1, resolver.Calls);

            provider.InvalidateItem("a");
            await provider.ProvideAsync("a");
            Assert.Equal(2, resolver.Calls);
        }

        [Fact]
        public async Task ExpiredItemIsLoadedAgain()
        {
            var (provider, resolver) = Provider();
            // A negative interval means an item is already expired when stored, so the second
            // request loads it again, and Cache.TryGet misses an item added that way.
            resolver.Intervall = TimeSpan.FromSeconds(-1);
            await provider.ProvideAsync("a");
            await provider.ProvideAsync("a");
            Assert.Equal(2, resolver.Calls);

            var cache = new Cache<Item>();
            cache.Add(new Item { Key = "x", CacheIntervall = TimeSpan.FromSeconds(-1) });
            Assert.False(cache.TryGet("x", out _));
        }

        [Fact]
        public async Task MissingAndFailingItemsAreNotCached()
        {
            var (provider, resolver) = Provider();
            Assert.Null(await provider.ProvideAsync("none"));
            Assert.Null(await provider.ProvideAsync("none"));
            // The resolver's exception does not reach the caller: the provider returns null, and
            // all three requests count as loads.
            Assert.Null(await provider.ProvideAsync("bad"));
            Assert.Equal(3, resolver.Calls);
        }
    }
}
