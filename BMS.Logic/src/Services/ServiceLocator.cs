/*
 * Holds one global dependency-injection container: SetServiceCollection stores a collection and
 * builds its provider, and every lookup goes through that provider. It must be called before any
 * Get call, because Current is null until then.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace BMS.Logic.Services
{
    public static class ServiceLocator
    {
        private static ServiceCollection services;
        private static ServiceProvider serviceProvider;

        public static void SetServiceCollection(ServiceCollection _services)
        {
            services = _services;
            // Each call builds a new provider, so singletons from an earlier one are not shared.
            serviceProvider = services.BuildServiceProvider();
        }

        public static bool IsSet => Current != null;

        public static IServiceProvider Current => serviceProvider;

        public static TService GetService<TService>()
        {
            return Current.GetService<TService>();
        }

        public static TService GetRequiredService<TService>()          
        {
            return Current.GetRequiredService<TService>();
        }

        /// <summary>
        /// Checks the stored collection for a registration of exactly this type, not whether an
        /// instance can be built.
        /// </summary>
        public static bool IsRegistered<TService>()
        {
            return services.Any(x => x.ServiceType == typeof(TService));
        }

    }
}
