/*
 * Registers the BMS backend client in a dependency injection container. Settings are bound from a
 * configuration section into BMSBackendApiOptions. Two Refit clients read those settings from
 * IOptions each time their HttpClient is configured. IBMSBackendApi authenticates with access
 * tokens, re-logs in with a refresh token and forwards two request headers; IApiKeyBMSBackendApi
 * sends a fixed API key header. AddBMSBackendClientServices maps the plain service interfaces to
 * token-based wrappers and the ApiKey* interfaces to key-based ones, while
 * AddApiKeyBMSBackendClientServices maps every interface to a key-based wrapper. Because options
 * are resolved at runtime, ConfigureBMSBackendClient can be called before or after either
 * registration method.
 */
using System;
using System.Net.Http;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using BMS.Backend.Client.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Ixledex.Http;
using Ixledex.Refit;

namespace BMS.Backend.Client
{
    /// <summary>
    /// Options for both clients. Uri and ApiKeyName have defaults, but ApiKeyValue stays null
    /// unless configuration supplies it, so the key client would send a header with no value.
    /// </summary>
    public class BMSBackendApiOptions
    {
        /// <summary> Адрес сервера </summary>
        public string Uri { get; set; } = "https://localhost:44380";

        /// <summary> Имя ключа API </summary>
        public string ApiKeyName { get; set; } = "X-API-KEY";

        /// <summary> Значение ключа API </summary>
        public string ApiKeyValue { get; set; }
    }
    
    /// <summary> Расширения для подключения клиента api BMS </summary>
    public static class ModuleBinder
    {
        /// <summary> Обработать и установить конфигурацию клиента api BMS </summary>
        public static void ConfigureBMSBackendClient(this IServiceCollection services, IConfiguration configuration, string key = "bmsBackendApi")
        {
            // Keys in the section bind by property name (Uri, ApiKeyName, ApiKeyValue). A missing
            // section or key leaves the default from BMSBackendApiOptions in place.
            services.Configure<BMSBackendApiOptions>(configuration.GetSection(key));
        }

        /// <summary> Связать refit api с переданной конфигурацией из DI </summary>
        private static void AddApiKeyBackendApi(this IServiceCollection services)
        {
            // Shared by both public registration methods. The ApiKey* wrappers take
            // IApiKeyBMSBackendApi in their constructors, so this client must be registered
            // wherever they are.
            services.AddRefitApi<IApiKeyBMSBackendApi>()
                    .ConfigureHttpClient((sp, c) =>
                     {
                         var backendConfiguration = sp.GetRequiredService<IOptions<BMSBackendApiOptions>>().Value;
                         // new Uri throws if the configured address is null or not an absolute
                         // URI, so bad configuration surfaces when the client is first built, not
                         // at startup.
                         c.BaseAddress = new Uri(backendConfiguration.Uri);
                     })
                    .AddLogging()
                    .AddApiKeyAuthenticationHandler(sp =>
                     {
                         // Options are read again here rather than captured, so the key name and
                         // value come from the same IOptions instance as the base address.
                         var backendConfiguration = sp.GetRequiredService<IOptions<BMSBackendApiOptions>>().Value;
                         return new ApiKeyOptions
                                {
                                    ApiKeyName  = backendConfiguration.ApiKeyName,
                                    ApiKeyValue = backendConfiguration.ApiKeyValue
                                };
                     });
        }

        /// <summary> Добавить api для взаимодействия с BMS и службами </summary>
        public static void AddBMSBackendClientServices(this IServiceCollection                  services,
                                                       Func<IServiceProvider, ITokenResolver>  tokenResolverCreateFunc,
                                                       Func<IServiceProvider, IHeaderValuesGetter> headerValueGetterCreateFunc = default)
        {
            // Token-authenticated client. The same tokenResolverCreateFunc feeds both the access
            // token resolver and the re-login handler.
            services.AddRefitApi<IBMSBackendApi>()
                    .ConfigureHttpClient((sp, c) =>
                     {
                         var backendConfiguration = sp.GetRequiredService<IOptions<BMSBackendApiOptions>>().Value;
                         c.BaseAddress = new Uri(backendConfiguration.Uri);
                     })
                    .AddHeaderValueGetter(headerValueGetterCreateFunc, new[] { "Accept-Language", "Company-Id" })
                    .AddLogging()
                    .AddAccessTokenResolver(tokenResolverCreateFunc)
                    .AddReloginByRefreshTokenHandler(tokenResolverCreateFunc);

            // Needed even in token mode, because the ApiKey* interfaces registered below resolve
            // to wrappers built over the key client.
            services.AddApiKeyBackendApi();

            // Each pair maps the plain interface to the token-based wrapper and the ApiKey*
            // interface to the key-based wrapper. Each registration creates its own singleton
            // instance, which holds its Refit client for the container's lifetime.
            services.AddSingleton<IDeviceService, DeviceService>();
            services.AddSingleton<IApiKeyDeviceService, ApiKeyDeviceService>();
            services.AddSingleton<ICustomerService, CustomerService>();
            services.AddSingleton<IApiKeyCustomerService, ApiKeyCustomerService>();
            services.AddSingleton<IRemoteService, RemoteService>();
            services.AddSingleton<IApiKeyRemoteService, ApiKeyRemoteService>();
            services.AddSingleton<IFirmwareService, FirmwareService>();
            services.AddSingleton<IApiKeyFirmwareService, ApiKeyFirmwareService>();
        }

        /// <summary> Добавить api для взаимодействия с BMS и службами с публичным apiKey </summary>
        public static void AddApiKeyBMSBackendClientServices(this IServiceCollection services)
        {
            services.AddApiKeyBackendApi();

            // Here both interfaces of each pair resolve to the key-based wrapper, so code that
            // depends on IDeviceService and similar interfaces also uses the API key. Each
            // interface still gets a separate singleton instance of the same class.
            services.AddSingleton<IDeviceService, ApiKeyDeviceService>();
            services.AddSingleton<IApiKeyDeviceService, ApiKeyDeviceService>();
            services.AddSingleton<ICustomerService, ApiKeyCustomerService>();
            services.AddSingleton<IApiKeyCustomerService, ApiKeyCustomerService>();
            services.AddSingleton<IRemoteService, ApiKeyRemoteService>();
            services.AddSingleton<IApiKeyRemoteService, ApiKeyRemoteService>();
            services.AddSingleton<IFirmwareService, ApiKeyFirmwareService>();
            services.AddSingleton<IApiKeyFirmwareService, ApiKeyFirmwareService>();
        }
    }
}
