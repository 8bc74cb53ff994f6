/*
 * Exercises the assembled program through its view models: shipped settings that produce usable
 * value ranges, menu navigation and language switching, opening and closing a serial port through
 * the connection panel, the Compare, RequiredProperty and RangeProperty validation attributes, and
 * resource lookups that fall back to the key or re-read an xlsx file. Each test builds its own
 * ProgramFixture and checks the recorded window, toasts and property values.
 */
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using BMS.MVVM.Extensions;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using BMS.Tests.Logic;
using BMS.ViewModels;
using Microsoft.Extensions.Configuration;
using Xunit;
using CompareAttribute = BMS.ViewModels.CompareAttribute;

namespace BMS.Tests.Program
{
    public class ProgramTests
    {
        [Fact]
        public void ShippedSettingsGiveWorkingRanges()
        {
            // Walks up from the test output directory to the folder holding BMS.sln; if no
            // ancestor has it, GetDirectoryName ends at null and Path.Combine throws.
            var root = System.AppContext.BaseDirectory;
            while (!System.IO.File.Exists(System.IO.Path.Combine(root, "BMS.sln")))
            {
                root = System.IO.Path.GetDirectoryName(root);
            }
            // AsEnumerable also yields section keys with null values; dropping them leaves only
            // leaf settings for the fixture's in-memory configuration.
            var shipped = new ConfigurationBuilder()
                .AddJsonFile(System.IO.Path.Combine(root, "BMS.WPF", "appsettings.json")).Build()
                .AsEnumerable().Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value);
            var program = new ProgramFixture(shipped);
            var main = (MainViewModel)program.Main;

            var settings = (ParameterSettingsViewModel)main.ParameterSettingsViewModel;
            // The shipped settings must yield 201 selectable cell OV alarm values and a cell UV
            // list running from 2.00 to 3.50.
            Assert.Equal(201, settings.CellOVSettings.AlarmValues.Count);
            Assert.Equal((2.00m, 3.50m), (settings.CellUVSettings.AlarmValues.First(), settings.CellUVSettings.AlarmValues.Last()));
            var config = (SystemConfigViewModel)main.SystemConfigViewModel;
            // A reference voltage of 1999 must be refused by the calibration command's CanExecute.
            config.SelectedVref = 1999;
            Assert.False(config.VrefCalibrationCommand.Can());
            Assert.Equal("127.0.0.1", shipped["deviceTcp:host"]);
        }

        [Fact]
        public void MainMenuAndLanguageSwitch()
        {
            var program = new ProgramFixture();
            var main = (MainViewModel)program.Main;
            // Setup shows the realtime monitoring page first.
            Assert.Same(main.RealtimeMonitoringViewModel, program.Window.Shown.Last());

            main.MenuCommand.Run(MainMenu.MemoryInfo);
            Assert.Same(main.MemoryInfoViewModel, program.Window.Shown.Last());
            Assert.True(main.IsMemoryInfo);
            Assert.False(main.IsRealtimeMonitoring);

            // Both languages must be offered, each with an image for the selector.
            Assert.Equal(new[] { "en-US", "hu-HU" }, main.Languages.Select(l => l.Id));
            Assert.All(main.Languages, l => Assert.NotNull(l.Image));
            Assert.Equal("Open", main.Open);
            // Selecting a language changes the static active culture, so the property and indexer
            // texts switch to Hungarian at once.
            main.SelectedLanguage = main.Languages.Single(l => l.Id == "hu-HU");
            Assert.Equal("hu-HU", ResourceHelper.ActiveCulture.Name);
            Assert.Equal("Megnyitás", main.Open);
            Assert.Equal("Sikeres művelet", main["Operation success"]);
        }

        [Fact]
        public void ConnectionPanelOpensAndClosesThePort()
        {
            using var battery = new BatteryFixture();
            var program = new ProgramFixture();
            var panel = program.Get<DriverStoreViewModel>();
            // IsConnected may change on another thread, so each change is queued in a
            // BlockingCollection and taken with a three second timeout.
            var states = new BlockingCollection<bool>();
            panel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(DriverStoreViewModel.IsConnected)) states.Add(panel.IsConnected); };
            // With no port selected after activation, Open must not be executable.
            panel.OnActivated();
            Assert.False(panel.OpenCommand.Can());

            panel.SelectedPort = battery.Port;
            panel.SelectedBaudRate = 19200;
            Assert.True(panel.OpenCommand.Can());
            panel.OpenCommand.Run();
            Assert.True(states.TryTake(out var open, 3000) && open);
            Assert.True(panel.IsSerialDriverActiveAndOpen);
            Assert.True(panel.CloseCommand.Can());

            panel.CloseCommand.Run();
            // Closing must raise a second IsConnected change, and its value must be false.
            Assert.True(states.TryTake(out var closed, 3000));
            Assert.False(closed);
            Assert.False(panel.IsSerialDriverActiveAndOpen);

            // A port name that does not exist makes Open fail with an error toast rather than an
            // exception.
            panel.SelectedPort = battery.Port + "-missing";
            panel.OpenCommand.Run();
            Assert.Equal(ToastTypes.Error, program.Toaster.Next().Type);
        }

        /// <summary>
        /// Properties carrying the program's validation attributes, checked through
        /// ValidationHelper.
        /// </summary>
        private class Limits
        {
            [Compare(nameof(Release), CompareRelation.GreaterThanOrEqualTo)]
            public decimal? Protect { get; set; }

            [Compare(nameof(Protect), CompareRelation.LessThanOrEqualTo)]
            public decimal? Release { get; set; }

            /// <summary>
            /// With From = 1 and To = 1 this rule reports an error and raising To to 5 clears it,
            /// so From must be strictly below To.
            /// </summary>
            [Compare(nameof(To), -1)]
            [RangeProperty(typeof(ushort), "1", "100")]
            public ushort From { get; set; } = 1;

            public ushort To { get; set; } = 1;

            [RequiredProperty]
            public string Name { get; set; } = "x";
        }

        /// <summary>
        /// Returns the error text for one property, or null when that property is valid.
        /// </summary>
        private static string Error(object obj, string property) => ValidationHelper.GetDataErrorInfo(obj, property);

        [Fact]
        public void CompareRequiredAndRangeRules()
        {
            // Constructed only for its effect on the static service locator and culture; the
            // instance itself is not used.
            new ProgramFixture();
            var limits = new Limits { Protect = 3.70m, Release = 3.38m };
            Assert.Null(Error(limits, nameof(Limits.Protect)));
            // Equal values satisfy both the greater-or-equal and the less-or-equal rules; a
            // release of 3.71 against a protect of 3.70 breaks both.
            limits.Release = 3.70m;
            Assert.Null(Error(limits, nameof(Limits.Release)));
            limits.Release = 3.71m;
            Assert.Equal("'Protect' must be greater than or equal to 'Release'.", Error(limits, nameof(Limits.Protect)));
            Assert.NotNull(Error(limits, nameof(Limits.Release)));

            Assert.NotNull(Error(limits, nameof(Limits.From)));
            limits.To = 5;
            Assert.Null(Error(limits, nameof(Limits.From)));
            limits.From = 0;
            Assert.Equal("The field From must be between 1 and 100.", Error(limits, nameof(Limits.From)));

            // A string of only whitespace counts as missing.
            limits.Name = " ";
            Assert.Equal("The Name' field is required.", Error(limits, nameof(Limits.Name)));
        }

        [Fact]
        public void MissingKeysAndCulturesFallBackToTheKey()
        {
            var program = new ProgramFixture();
            var resources = program.Get<IResourceManager>();
            Assert.Equal("Megnyitás", resources.GetString("Open", CultureInfo.GetCultureInfo("hu-HU")));
            // An unknown key comes back unchanged.
            Assert.Equal("No such text", ResourceHelper.GetResourceSafe(resources, "No such text"));
            // A culture with no translation column still answers "Open", the key itself.
            ResourceHelper.ActiveCulture = CultureInfo.GetCultureInfo("de-DE");
            Assert.Equal("Open", ResourceHelper.GetResourceSafe(resources, "Open"));

            // GetTempFileName creates an empty file, hence the overwrite flag on the first copy;
            // the second copy needs none because the file was deleted.
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.Copy("language.xlsx", file, true);
            var reloading = new XlsxResourceManager(file);
            // The delete succeeds right after construction, so the manager does not keep the file
            // open; the next lookup fails with an IOException and, once the file is back, reads it
            // again.
            System.IO.File.Delete(file);
            Assert.ThrowsAny<System.IO.IOException>(() => reloading.GetString("Open", CultureInfo.GetCultureInfo("hu-HU")));
            System.IO.File.Copy("language.xlsx", file);
            Assert.Equal("Megnyitás", reloading.GetString("Open", CultureInfo.GetCultureInfo("hu-HU")));
            System.IO.File.Delete(file);
        }
    }
}
