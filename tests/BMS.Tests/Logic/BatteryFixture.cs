/*
 * Gives tests a serial port wired to a Battery object. socat creates two linked pseudo-terminals
 * in a fresh temp folder, SerialLink answers on one end, and Port names the other end. Services
 * builds the logic container with a backend address in configuration, and OpenSerial opens that
 * container's driver store on Port at 9600 baud. Dispose stops socat and the link, then removes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using BMS.Logic;
using BMS.Logic.Interfaces;
using BMS.Logic.Services;
using BMS.Stubs.Battery;
using BMS.Tests.Backend;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BMS.Tests.Logic
{
    /// <summary>
    /// A socat pseudo-terminal pair with the battery stand-in on one end; Port is the other end.
    /// </summary>
    public sealed class BatteryFixture : IDisposable
    {
        private readonly Process socat;
        private readonly SerialLink link;
        /// <summary>
        /// A GUID-named folder per fixture keeps fixtures from sharing terminal paths.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "bms-" + Guid.NewGuid().ToString("N"));

        public BatteryFixture(Battery battery = null, bool serve = true)
        {
            Directory.CreateDirectory(folder);
            var batteryEnd = Path.Combine(folder, "battery");
            Port = Path.Combine(folder, "port");
            socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={batteryEnd} pty,raw,echo=0,link={Port}") { RedirectStandardError = true });
            // Waits up to 100 times 20 ms, about two seconds, for socat to create both links; it
            // goes on even if they never appear.
            for (int i = 0; i < 100 && !(File.Exists(batteryEnd) && File.Exists(Port)); i++)
            {
                Thread.Sleep(20);
            }
            Battery = battery ?? new Battery();
            // With serve false nothing answers on the battery end, so requests sent on Port go
            // unanswered.
            link = serve ? SerialLink.Start(batteryEnd, Battery) : null;
        }

        public Battery Battery { get; }

        public string Port { get; }

        public void Dispose()
        {
            socat.Kill();
            socat.WaitForExit();
            link?.Dispose();
            // The recursive delete removes the link files along with the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The program's logic services joined as BMS.Logic's ModuleBinder joins them.
        /// </summary>
        public static IServiceProvider Services()
        {
            // The same address goes into configuration and into the token resolver.
            const string backendUrl = "http://127.0.0.1:9";
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["bmsBackendApi:uri"] = backendUrl,
            }).Build();
            var services = new ServiceCollection();
            services.AddLogging();
            services.ConfigureBMSLogic(configuration);
            services.AddBMSLogicServices();
            services.AddSingleton<IBmsTokenResolver>(new PasswordTokenResolver(backendUrl));
            // Registering the collection in ServiceLocator lets code that resolves through
            // ServiceLocator.Current see these same services.
            ServiceLocator.SetServiceCollection(services);
            return ServiceLocator.Current;
        }

        public IDriverStore OpenSerial(IServiceProvider services)
        {
            var store = services.GetRequiredService<IDriverStore>();
            store.SerialDriver.Port = Port;
            store.SerialDriver.BaudRate = 9600;
            store.Open();
            return store;
        }
    }
}
