/*
 * Extension methods that register the library with the dependency injection container. One binds
 * the deviceTcp configuration section to the DeviceTcp options. The other registers the proxy
 * factory as a singleton. The two are independent, so a host calls each one it needs.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BMS.Device.Tcp
{
    /// <summary>
    /// Binder pro tuto knihovnu
    /// </summary>
    public static class ModuleBinder
    {
        /// <summary>
        /// Konfiguruje nastavení knihovny
        /// </summary>
        /// <param name="services"></param>
        /// <param name="configuration"></param>
        public static void ConfigureBMSDeviceTcp(this IServiceCollection services, IConfiguration configuration)
        {
            // If the section is missing, nothing is bound and the property defaults of DeviceTcp
            // stay in place.
            services.Configure<DeviceTcp>(configuration.GetSection("deviceTcp"));
        }

        /// <summary>
        /// Automaticky v knihovně přidá Singleton objekty
        /// </summary>
        /// <param name="services"></param>
        public static void AddBMSDeviceTcp(this IServiceCollection services)
        {
            // One factory is shared, but every GetTcpProxy call still creates its own connection
            // objects.
            services.AddSingleton<IBMSDeviceTcpComFactory, BMSDeviceTcpComFactory>();
        }
    }
}
