/*
 * Sets up the WPF application and the services it runs on. The constructor registers the crash
 * handlers first, then builds the service collection and logging, then applies the configured
 * culture. The culture step reads options through ServiceLocator, so it must come after
 * InitializeServices. The service collection reads an optional appsettings.json, adds log4net
 * logging and the BMS MVVM services, and registers the WPF views against their interfaces before
 * handing everything to ServiceLocator. Unhandled exceptions from either source reach
 * UnhandledExceptionHandlerImpl, which shows a toast when the toaster handler can be resolved and
 * otherwise logs, shows a message box and shuts down.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.ViewModels;
using BMS.Logic.Services;
using BMS.WPF.Controls;
using BMS.WPF.Controls.Toast;
using BMS.WPF.Pages;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ILoggerFactory = Microsoft.Extensions.Logging.ILoggerFactory;

namespace BMS.WPF
{
    public partial class App : Application
    {
        /// <summary>
        /// Assigned inside InitializeServices, so it is still null if a failure happens before that
        /// point; the handler uses ?. for that reason.
        /// </summary>
        private static ILogger logger;
        public App()
        {
            // The handlers are attached before services exist, so a crash during setup still
            // reaches UnhandledExceptionHandlerImpl. Because ServiceLocator is not set yet at that
            // point, such a crash takes the message-box path.
            Current.DispatcherUnhandledException += CurrentOnDispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionHandler;
            InitializeServices();
            InitializeComponent();

            // The culture name comes from the Localization options bound through ConfigureBMSMVVM,
            // and it is applied to ResourceHelper and to both culture settings of the UI thread.
            var cultureInfo = System.Globalization.CultureInfo.CreateSpecificCulture(ServiceLocator.GetService<IOptions<BMS.MVVM.Localization>>().Value.CultureInfo);
            ResourceHelper.ActiveCulture = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            Current.MainWindow = null;
            // The application exits when whichever window is the main window closes, rather than
            // when the last window closes.
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
        }

        private static void CurrentOnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs args)
        {
            UnhandledExceptionHandlerImpl(args.Exception);
            // Marking the exception handled keeps the dispatcher from tearing the process down, so
            // a toast can be shown and the UI keeps running.
            args.Handled = true;
        }

        private static void UnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            // This event cannot cancel process termination; it only gives one chance to report the
            // error.
            UnhandledExceptionHandlerImpl((Exception)e.ExceptionObject);
        }

        private static void InitializeServices()
        {
            // optional: true means a missing appsettings.json gives empty configuration instead of
            // throwing.
            var configurationBuilder = new ConfigurationBuilder()
                .AddJsonFile("appsettings.json", optional: true)
                .Build();

            var services = new ServiceCollection();



            // The factory is built up front so the App logger exists before the container does.
            // Debug is the floor, and categories starting with Windows or Microsoft are raised to
            // Warning. The more specific Windows.UI.Xaml prefix wins over Windows and stays at
            // Debug.
            var loggerFactory = LoggerFactory.Create(builder =>
            {
                builder.AddLog4Net();

                builder.SetMinimumLevel(LogLevel.Debug);
                builder.AddFilter("Windows", LogLevel.Warning);
                builder.AddFilter("Microsoft", LogLevel.Warning);
                builder.AddFilter("Windows.UI.Xaml", LogLevel.Debug);
            });

            services.AddLogging(lb =>
            {
                lb.SetMinimumLevel(LogLevel.Warning);
            });

            // Registered after AddLogging, so this log4net factory is the one returned when a
            // single ILoggerFactory is resolved, because the container returns the last
            // registration.
            services.AddSingleton(loggerFactory);
            services.AddSingleton(configurationBuilder);
            services.ConfigureBMSMVVM(configurationBuilder);
            services.AddBMSMVVM();
            logger = loggerFactory.CreateLogger<App>();

            // Singletons give one shared instance, so the state of each page control survives
            // navigating away and back.
            services.AddSingleton<IToaster, Toaster>();
            services.AddSingleton<IToasterHandler, ToasterHandler>();
            services.AddSingleton<IRealtimeMonitoringView, RealtimeMonitoringUserControl>();
            services.AddSingleton<IMultiMonitoringView, MultiMonitoringUserControl>();
            services.AddSingleton<IMemoryInfoView, MemoryInfoUserControl>();
            services.AddSingleton<IParameterSettingsView, ParameterSettingsUserControl>();
            services.AddSingleton<ISystemConfigView, SystemConfigUserControl>();
            services.AddSingleton<IDeviceControlView, DeviceControlUserControl>();
            services.AddSingleton<IDeviceRegistrationView, DeviceRegistrationUserControl>();
            services.AddSingleton<IDeviceRemoteControlView, DeviceRemoteControlUserControl>();
            services.AddSingleton<IDeviceSoftwareUpdateView, DeviceSoftwareUpdateUserControl>();


            // Transient views are created anew on every resolve, so each ModalWindow.ShowViewModal
            // gets a fresh control with empty fields.
            services.AddTransient<ILoginView, LoginUserControl>();
            services.AddTransient<IForgottenPasswordView, ForgottenPasswordUserControl>();
            services.AddTransient<IChangePasswordView, ChangePasswordUserControl>();

            ServiceLocator.SetServiceCollection(services);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            UiHelper.SynchronizationContext = SynchronizationContext.Current;
        }

        private static void UnhandledExceptionHandlerImpl(Exception ue)
        {
            // Toasting needs both a set locator and a registered handler. Passing true together
            // with args.Handled leaves the application running.
            if (ServiceLocator.IsSet && ServiceLocator.IsRegistered<IToasterHandler>())
            {
                ServiceLocator.GetService<IToasterHandler>().Show(ue, true);
            }
            else
            {
                // This is the fallback used before or without the toaster: the exception is logged
                // if a logger exists, shown to the user, and the application is shut down.
                logger?.LogError(ue.ToString());

                MessageBox.Show($"{ue}", "Unhandled Exception", MessageBoxButton.OK, MessageBoxImage.Error);
                Current.Shutdown();
            }
        }
    }
}
