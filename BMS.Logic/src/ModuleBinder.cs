/*
 * Registers the logic layer's services and the backend client with dependency injection.
 * ConfigureBMSLogic passes the configuration and the name "bmsBackendApi" to the backend client's
 * setup. AddBMSLogicServices registers each logic service as a singleton and then adds the client
 * services.
 */
using BMS.Backend.Client;
using BMS.Logic.Interfaces;
using BMS.Logic.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Ixledex.Http;

namespace BMS.Logic
{
    public static class ModuleBinder
    {
        public static void ConfigureBMSLogic(this IServiceCollection services, IConfiguration configuration)
        {
            services.ConfigureBMSBackendClient(configuration, "bmsBackendApi");
        }

        public static void AddBMSLogicServices(this IServiceCollection services)
        {
            // Singletons give one shared instance per container, so state set on a service (such
            // as the inverter service's Port and BaudRate) lasts across every resolution.
            services.AddSingleton<IDriverStore, DriverStore>();
            services.AddSingleton<IBatteryService, BatteryService>();
            services.AddSingleton<IBatteryInverterService, BatteryInverterService>();
            services.AddSingleton<IBatteryUpdateService, BatteryUpdateService>();
            services.AddSingleton<ISerialDriver, SerialDriver>();
            services.AddSingleton<IRemoteDriver, RemoteDriver>();

            // The factory resolves IBmsTokenResolver from the provider only when it is invoked;
            // GetRequiredService throws if no IBmsTokenResolver is registered in the container.
            services.AddBMSBackendClientServices(sp => sp.GetRequiredService<IBmsTokenResolver>(), null);
        }
    }
}
