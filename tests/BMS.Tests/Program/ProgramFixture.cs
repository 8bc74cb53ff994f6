/*
 * Builds the application's dependency container from in-memory configuration and recording views,
 * then attaches the main view model to a recording window and runs its setup, so tests drive the
 * real view models without a user interface. SignedIn builds on it: it starts the backend fixture,
 * points the three backend URLs at it and can log a user in. Services are resolved through the
 * static ServiceLocator, and the constructor also resets the static active culture, so building a
 * fixture changes process-wide state that other tests read.
 */
using System;
using System.Collections.Generic;
using BMS.Logic.Services;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BMS.Tests.Program
{
    /// <summary>
    /// The program's container, built as App.InitializeServices builds it, with test doubles for
    /// the WPF window, pages and toaster.
    /// </summary>
    public class ProgramFixture
    {
        /// <summary>
        /// Keys in settings override the defaults below one by one; a null argument keeps only the
        /// defaults.
        /// </summary>
        public ProgramFixture(Dictionary<string, string> settings = null)
        {
            var values = new Dictionary<string, string>
            {
                ["localization:cultureInfo"] = "en-US",
                ["bmsBackendApi:uri"] = "http://127.0.0.1:9",
                ["auth:endpoint"] = "http://127.0.0.1:9/connect/token",
                ["auth:userEndpoint"] = "http://127.0.0.1:9/api/User",
                ["deviceTcp:host"] = "127.0.0.1",
            };
            foreach (var pair in settings ?? new())
            {
                values[pair.Key] = pair.Value;
            }
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(values).Build();
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton<IConfiguration>(configuration);
            services.ConfigureBMSMVVM(configuration);
            services.AddBMSMVVM();
            // Toaster and Window are created by their property initializers before this
            // constructor body runs, so the instances registered and attached here are the ones
            // tests later inspect.
            services.AddSingleton<IToasterHandler>(Toaster);
            // Each page interface gets its own singleton registration, so each resolves to a
            // separate TestView kept for the container's lifetime.
            foreach (var view in new[] { typeof(IRealtimeMonitoringView), typeof(IMultiMonitoringView), typeof(IMemoryInfoView), typeof(IParameterSettingsView),
                typeof(ISystemConfigView), typeof(IDeviceControlView), typeof(IDeviceRegistrationView), typeof(IDeviceRemoteControlView), typeof(IDeviceSoftwareUpdateView) })
            {
                services.AddSingleton(view, typeof(TestView));
            }
            // The login and password dialogs are transient, so every resolution yields a fresh
            // TestView.
            services.AddTransient<ILoginView, TestView>();
            services.AddTransient<IForgottenPasswordView, TestView>();
            services.AddTransient<IChangePasswordView, TestView>();
            ServiceLocator.SetServiceCollection(services);
            // Every construction resets the culture to English, undoing any language switch or
            // culture change left by an earlier test.
            ResourceHelper.ActiveCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

            Main = Get<IMainViewModel>();
            // The view is attached before Setup, so whatever Setup shows is recorded in
            // Window.Shown, where a test reads the first page.
            Main.SetView(Window);
            Main.Setup();
        }

        public TestToaster Toaster { get; } = new TestToaster();

        public TestMainWindow Window { get; } = new TestMainWindow();

        public IMainViewModel Main { get; }

        /// <summary>
        /// Resolves through the static ServiceLocator rather than through a provider held by this
        /// instance.
        /// </summary>
        public T Get<T>() => ServiceLocator.GetRequiredService<T>();

        /// <summary>
        /// Opens the battery's port through the connection panel, as the user does.
        /// </summary>
        public void Connect(Logic.BatteryFixture battery)
        {
            var panel = Get<DriverStoreViewModel>();
            panel.SelectedPort = battery.Port;
            panel.OpenCommand.Run();
            // Waits up to the default ten seconds for the port to report open; Wait.Until throws
            // TimeoutException otherwise.
            Wait.Until(() => panel.IsSerialDriverActiveAndOpen);
        }
    }
}

namespace BMS.Tests.Program
{
    /// <summary>
    /// The program against the backend stand-in, logged in as the given user.
    /// </summary>
    public static class SignedIn
    {
        public static async System.Threading.Tasks.Task<(ProgramFixture, Backend.BackendFixture)> StartAsync(string user, Dictionary<string, string> settings = null)
        {
            var backend = await Backend.BackendFixture.StartAsync();
            // The caller's settings are copied first and the three URL entries are applied after
            // them, so the backend address always replaces any value the caller gave for those
            // keys.
            var values = new Dictionary<string, string>(settings ?? new())
            {
                ["bmsBackendApi:uri"] = backend.Url,
                ["auth:endpoint"] = backend.Url + Stubs.Backend.Backend.TokenPath,
                ["auth:userEndpoint"] = backend.Url + Stubs.Backend.Backend.UserPath,
            };
            var program = new ProgramFixture(values);
            // A null user leaves the program signed out, which tests use to check refused
            // commands; otherwise the user name is also used as the password.
            if (user != null)
            {
                await program.Get<IOauthViewModel>().LoginAsync(user, user);
            }
            // The caller owns the returned backend and must dispose it.
            return (program, backend);
        }
    }
}
