/*
 * Wires the MVVM layer into dependency injection in two steps. ConfigureBMSMVVM binds option
 * sections from configuration, then forwards to the logic and device TCP configuration. AddBMSMVVM
 * registers the view models and services. Page view models, the OAuth view model and the resource
 * manager are singletons, so every resolve returns the same instance for the container's lifetime;
 * the password popups are transient and get a fresh instance on each resolve.
 */
using BMS.Device.Tcp;
using BMS.Logic;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using BMS.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;

namespace BMS.MVVM
{
    public static class ModuleBinder
    {
        public static void ConfigureBMSMVVM(this IServiceCollection services, IConfiguration configuration)
        {
            // Binds the section named after the lowercased type name, here "parameters" and
            // "localization"; the auth options use the explicit "auth" section.
            services.Configure<Parameters>(configuration.GetSection(nameof(Parameters).ToLower()));
            services.Configure<Localization>(configuration.GetSection(nameof(Localization).ToLower()));
            services.Configure<AuthOptions>(configuration.GetSection("auth"));

            // caller
            services.ConfigureBMSLogic(configuration);
            services.ConfigureBMSDeviceTcp(configuration);
        }

        public static void AddBMSMVVM(this IServiceCollection services)
        {
            services.AddSingleton<IMainViewModel, MainViewModel>();
            services.AddSingleton<IRealtimeMonitoringViewModel, RealtimeMonitoringViewModel>();
            services.AddSingleton<IMultiMonitoringViewModel, MultiMonitoringViewModel>();
            services.AddSingleton<IParameterSettingsViewModel, ParameterSettingsViewModel>();
            services.AddSingleton<ISystemConfigViewModel, SystemConfigViewModel>();
            services.AddSingleton<IMemoryInfoViewModel, MemoryInfoViewModel>();
            services.AddSingleton<IDeviceControlViewModel, DeviceControlViewModel>();
            services.AddSingleton<IDeviceRegistrationViewModel, DeviceRegistrationViewModel>();
            services.AddSingleton<IDeviceRemoteControlViewModel, DeviceRemoteControlViewModel>();
            services.AddSingleton<IDeviceSoftwareUpdateViewModel, DeviceSoftwareUpdateViewModel>();
            services.AddSingleton<ILoginViewModel, LoginViewModel>();
            services.AddSingleton<IOauthViewModel, OauthViewModel>();
            // Registered by concrete type only, so it must be requested as DriverStoreViewModel.
            services.AddSingleton<DriverStoreViewModel>();

            // The factory runs on first resolve and reads the language file path from the bound
            // localization options. XlsxResourceManager throws if that path is null or the file is
            // absent, so the failure shows at first use, not at registration.
            services.AddSingleton<IResourceManager>(sp =>
            {
                var localization = sp.GetService<IOptions<Localization>>().Value;
                return new XlsxResourceManager(localization.LanguageFile);
            });

            // Maps IBmsTokenResolver to the same singleton as IOauthViewModel, so token lookups
            // see the logon state of that instance.
            services.AddSingleton<IBmsTokenResolver>(sp => sp.GetRequiredService<IOauthViewModel>());

            // popup
            services.AddTransient<IChangePasswordViewModel, ChangePasswordViewModel>();
            services.AddTransient<IForgottenPasswordViewModel, ForgottenPasswordViewModel>();

            // caller
            services.AddBMSDeviceTcp();
            services.AddBMSLogicServices();
        }
    }
}
