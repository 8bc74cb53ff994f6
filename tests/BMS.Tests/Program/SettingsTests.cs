/*
 * Drives parameter settings and system configuration against a simulated battery on a serial port
 * and the backend fixture, signed in as a chosen user. Each test connects through ConnectAsync,
 * which creates the battery, signs in and opens the port, then runs commands and checks both the
 * toasts they raise and the values read back from the battery. Toasts are consumed in arrival
 * order through Toaster.Next, so every command's toast must be taken before the next command's
 * toast is awaited, or a later check reads an older toast.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using BMS.MVVM.Interfaces;
using BMS.Tests.Logic;
using BMS.ViewModels;
using Xunit;

namespace BMS.Tests.Program
{
    public class SettingsTests
    {
        /// <summary>
        /// The battery is created first so its port exists when Connect selects it; the caller
        /// disposes battery and backend, as each test does with using declarations, and a null user
        /// connects without signing in.
        /// </summary>
        private static async Task<(BatteryFixture, ProgramFixture, Backend.BackendFixture)> ConnectAsync(string user = "operator")
        {
            var battery = new BatteryFixture();
            var (program, backend) = await SignedIn.StartAsync(user);
            program.Connect(battery);
            return (battery, program, backend);
        }

        /// <summary>
        /// Runs the read command and requires its success toast and the IsReaded flag before
        /// returning the page, so callers work with values loaded from the battery.
        /// </summary>
        private static ParameterSettingsViewModel Read(ProgramFixture program)
        {
            var settings = (ParameterSettingsViewModel)((MainViewModel)program.Main).ParameterSettingsViewModel;
            settings.ReadCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Assert.True(settings.IsReaded);
            return settings;
        }

        [Fact]
        public async Task ParametersAreWrittenAndReadBack()
        {
            var (battery, program, backend) = await ConnectAsync();
            using var _ = battery;
            await using var _b = backend;
            var settings = Read(program);
            // These are the values the battery reports before anything is written.
            Assert.Equal(3.55m, settings.CellOVSettings.SelectedAlarm);
            Assert.Equal(55m, settings.ChargingOvercurrentSettings.SelectedAlarm);
            Assert.Equal(-20m, settings.BatteryLowTemperatureSettings.SelectedDischargingProtect);
            Assert.True(settings.CellOVSettings.IsChecked);

            settings.CellOVSettings.SelectedAlarm = 3.50m;
            settings.CellOVSettings.IsChecked = false;
            settings.ChargingOvercurrentSettings.SelectedAlarm = 50m;
            settings.DischargingOvercurrentSettings.SelectedSCPDelay = 400;
            // One write sends all edited fields together: the cell OV alarm, its checkbox, the
            // charging overcurrent alarm and the SCP delay.
            settings.WriteCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);

            settings.ClearCommand.Run();
            // Polls until the clear has taken effect and then checks a field is empty, so the
            // following read must refill it from the battery rather than leave edited values in
            // place.
            Wait.Until(() => !settings.IsReaded);
            Assert.Null(settings.CellOVSettings.SelectedAlarm);
            settings = Read(program);
            // Every written value, the unchecked state included, comes back from the battery.
            Assert.Equal((3.50m, false), (settings.CellOVSettings.SelectedAlarm, settings.CellOVSettings.IsChecked));
            Assert.Equal(50m, settings.ChargingOvercurrentSettings.SelectedAlarm);
            Assert.Equal((ushort)400, settings.DischargingOvercurrentSettings.SelectedSCPDelay);
        }

        [Fact]
        public async Task ExportThenImport()
        {
            var (battery, program, backend) = await ConnectAsync();
            using var _ = battery;
            await using var _b = backend;
            var settings = Read(program);
            // Both the save dialog of the export and the open dialog of the import are answered
            // with this temporary file.
            program.Toaster.FileName = Path.GetTempFileName();

            settings.ExportCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            var document = XDocument.Load(program.Toaster.FileName);
            Assert.Equal("DocumentElement", document.Root.Name.LocalName);
            // The export is an XML document whose Param elements are keyed by type and name
            // attributes and hold the value as text.
            Assert.Equal("3.55", document.Root.Elements("Param").Single(p => (string)p.Attribute("type") == "CellOVSettings" && (string)p.Attribute("name") == "Cell OV alarm").Value);

            // Two entries that match no field or no settings group are appended; the import must
            // skip them and still report success.
            document.Root.Add(new XElement("Param", new XAttribute("type", "CellOVSettings"), new XAttribute("name", "No such field"), "1"));
            document.Root.Add(new XElement("Param", new XAttribute("type", "NoSuchSettings"), new XAttribute("name", "Cell OV alarm"), "1"));
            document.Save(program.Toaster.FileName);
            // Changed after the export so the import's effect is visible: 3.00 must return to the
            // exported 3.55.
            settings.CellOVSettings.SelectedAlarm = 3.00m;
            settings.ImportCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Assert.Equal(3.55m, settings.CellOVSettings.SelectedAlarm);
        }

        [Fact]
        public async Task ResetRestoresTheBatteryDefaultsAndClears()
        {
            var (battery, program, backend) = await ConnectAsync();
            using var _ = battery;
            await using var _b = backend;
            var settings = Read(program);
            settings.CellUVSettings.SelectedAlarm = 2.90m;
            settings.WriteCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);

            // Reset must report success, drop the read state and empty the fields.
            settings.ResetCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Assert.False(settings.IsReaded);
            Assert.Null(settings.CellUVSettings.SelectedAlarm);
            // A fresh read gives 2.80, not the 2.90 written before, so reset brings back the
            // battery's own values.
            Assert.Equal(2.80m, Read(program).CellUVSettings.SelectedAlarm);

            // DefaultCommand fills the page asynchronously, so the test polls until the cell OV
            // alarm reaches 3.60.
            settings.DefaultCommand.Run();
            Wait.Until(() => settings.CellOVSettings.SelectedAlarm == 3.60m);
        }

        [Fact]
        public async Task RefusedWritesAndMissingRole()
        {
            // Connected to the battery but not signed in.
            var (battery, program, backend) = await ConnectAsync(user: null);
            using var _ = battery;
            await using var _b = backend;
            var settings = (ParameterSettingsViewModel)((MainViewModel)program.Main).ParameterSettingsViewModel;
            // Before any read and with no user, writing is disabled.
            Assert.False(settings.WriteCommand.Can());

            settings = Read(program);
            settings.WriteCommand.Run();
            // The write is refused with an "Access denied" failure toast and the login dialog is
            // opened as a modal.
            Assert.Equal(("Operation failed", "Access denied"), program.Toaster.Next() is var t ? (t.Title, t.Message) : default);
            Assert.Contains(program.Window.Modals, m => m == typeof(ILoginView));

            await program.Get<IOauthViewModel>().LoginAsync("operator", "operator");
            settings.CellOVSettings.SelectedProtect = 3.30m;
            // 3.30 is below the release value, so the compare rule on the protect field reports
            // its message using the fields' display names.
            Assert.Equal("'Cell OV protect' must be greater than or equal to 'Cell OVP release'.", ((IDataErrorInfo)settings.CellOVSettings)[nameof(CellOVSettingsViewModel.SelectedProtect)]);
            settings.WriteCommand.Run();
            var toast = program.Toaster.Next();
            Assert.Equal((ToastTypes.Error, "One of the fields is invalid"), (toast.Type, toast.Message));
            // No further toast arrives within 500 ms after the error, so the invalid form was not
            // written.
            Assert.False(program.Toaster.Toasts.TryTake(out var _, 500));
            // The battery still holds 3.65, which confirms nothing was sent.
            Assert.Equal(3.65m, Read(program).CellOVSettings.SelectedProtect);

            settings.PackOVSettings.SelectedAlarm = null;
            // Clearing a required field gives the required-field message.
            Assert.Equal("The Pack OV alarm' field is required.", ((IDataErrorInfo)settings.PackOVSettings)[nameof(PackOVSettingsViewModel.SelectedAlarm)]);
        }

        [Fact]
        public async Task SystemConfigCommandsAreReadBackFromTheBattery()
        {
            var (battery, program, backend) = await ConnectAsync();
            using var _ = battery;
            await using var _b = backend;
            var config = (SystemConfigViewModel)((MainViewModel)program.Main).SystemConfigViewModel;
            // Each command must be executable, run, and produce a success toast; on failure the
            // assertion text carries the toast's title and message.
            void Run(System.Windows.Input.ICommand command)
            {
                Assert.True(command.Can());
                command.Run();
                var toast = program.Toaster.Next();
                Assert.True(toast.Type == ToastTypes.Success, toast.Title + ": " + toast.Message);
            }

            config.SelectedVref = 2500; Run(config.VrefCalibrationCommand);
            config.SelectedPackVoltage = 52800; Run(config.PackVoltageCalibrationCommand);
            config.SelectedChgCurrent = 10500; Run(config.ChgCurrentCalibrationCommand);
            config.SelectedZeroCurrent = 30000; Run(config.ZeroCurrentCalibrationCommand);
            config.SelectedDsgCurrent = 20000; Run(config.DsgCurrentCalibrationCommand);
            // The battery records each calibration as two bytes under a register key; these checks
            // compare what it stored with fixed pairs.
            Assert.Equal(new byte[] { 0x09, 0xC4 }, battery.Battery.Calibrations[0xA9]);
            Assert.Equal(new byte[] { 0xCE, 0x40 }, battery.Battery.Calibrations[0xAD]);
            Assert.Equal(new byte[] { 0x04, 0x1A }, battery.Battery.Calibrations[0xAC]);
            Assert.Equal(new byte[] { 0x0B, 0xB8 }, battery.Battery.Calibrations[0xAA]);
            Assert.Equal(new byte[] { 0x07, 0xD0 }, battery.Battery.Calibrations[0xAB]);
            // The reset writes two zero bytes to the register the discharge current calibration
            // used.
            Run(config.DsgCurrentResetCommand);
            Assert.Equal(new byte[] { 0, 0 }, battery.Battery.Calibrations[0xAB]);

            config.SelectedCellNumber = 14; Run(config.CellNumberCalibrationCommand);
            // Changing the cell number resizes the cell voltage array of every pack.
            Assert.All(battery.Battery.Packs, p => Assert.Equal(14, p.CellMilliVolts.Length));
            config.SelectedStartCurrent = 25; Run(config.StartCurrentCalibrationCommand);
            // Clearing the field before reading proves the read fills it from the battery rather
            // than keeping the written value.
            config.SelectedStartCurrent = null; Run(config.StartCurrentReadCommand);
            Assert.Equal((short)25, config.SelectedStartCurrent);
            config.SelectedGapChargeTreshold = 90; Run(config.GapChargeTresholdCalibrationCommand);
            Assert.Equal(90, battery.Battery.CapacityReleasePercentage);

            config.SelectedDesignCapacity = 120000; config.SelectedFullCapacity = 110000; config.SelectedRemainCapacity = 55000;
            Run(config.WriteCapacityCommand);
            // Only the design capacity is cleared, yet the read must bring back all three values.
            config.SelectedDesignCapacity = null; Run(config.ReadCapacityCommand);
            Assert.Equal((120000, 110000, 55000), (config.SelectedDesignCapacity, config.SelectedFullCapacity, config.SelectedRemainCapacity));

            config.SelectedBatteryCycle = 77; Run(config.BatteryCycleCalibrationCommand);
            Assert.All(battery.Battery.Packs, p => Assert.Equal(77, p.Cycles));
            config.SelectedBMSSerialNumber = "BMS0123456789"; Run(config.WriteBMSSerialNumberCommand);
            config.SelectedPackSerialNumber = "PACK0123456789"; Run(config.WritePackSerialNumberCommand);
            var realtime = (RealtimeMonitoringViewModel)((MainViewModel)program.Main).RealtimeMonitoringViewModel;
            // The serial numbers reach the realtime page only through its own reads of the
            // battery, hence the poll.
            Wait.Until(() => realtime.BMSProductInfo == "BMS0123456789" && realtime.PackProductInfo == "PACK0123456789");
        }

        [Fact]
        public async Task SystemConfigInputRules()
        {
            // No battery is connected here; only input validation and a failing inverter write are
            // checked.
            var (program, backend) = await SignedIn.StartAsync("admin");
            await using var _b = backend;
            var config = (SystemConfigViewModel)((MainViewModel)program.Main).SystemConfigViewModel;
            var errors = (IDataErrorInfo)config;

            // 1000 is refused: the command is disabled and the error text is exposed through
            // IDataErrorInfo.
            config.SelectedVref = 1000;
            Assert.False(config.VrefCalibrationCommand.Can());
            Assert.NotNull(errors[nameof(SystemConfigViewModel.SelectedVref)]);
            // This serial number is refused the same way.
            config.SelectedBMSSerialNumber = "BMS123";
            Assert.False(config.WriteBMSSerialNumberCommand.Can());
            Assert.NotNull(errors[nameof(SystemConfigViewModel.SelectedBMSSerialNumber)]);
            // Writing capacity stays disabled while the capacity fields are unset.
            Assert.False(config.WriteCapacityCommand.Can());

            // Uses the port of a fixture created with serve: false; writing the inverter type to
            // it must end in an error toast titled "Inverter Type write error".
            using var inverterPort = new BatteryFixture(serve: false);
            config.SelectedInverterSerialPort = inverterPort.Port;
            config.SelectedInverterType = config.InverterTypeValues.First();
            config.WriteInverterTypeCommand.Run();
            var toast = program.Toaster.Next();
            Assert.Equal((ToastTypes.Error, "Inverter Type write error"), (toast.Type, toast.Title));
        }
    }
}
