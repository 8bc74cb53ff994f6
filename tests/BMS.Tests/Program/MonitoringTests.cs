/*
 * Exercises the monitoring pages against the serial battery. The tests cover realtime polling,
 * pack switching and commands, automatic filling of multi monitoring and its xlsx export, and the
 * memory info clock, history read, save and delete. They also cover the range rules and the error
 * toast shown after the battery goes away. Connect builds a BatteryFixture and a ProgramFixture
 * joined by program.Connect, and each test disposes the battery. Polled values change over time,
 * so changes are awaited with Wait.Until.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using BMS.Logic.Models;
using BMS.MVVM.Interfaces;
using BMS.Tests.Logic;
using BMS.ViewModels;
using Ixledex.XlsX;
using Xunit;

namespace BMS.Tests.Program
{
    public class MonitoringTests
    {
        /// <summary>
        /// The caller owns the returned battery and must dispose it.
        /// </summary>
        private static (BatteryFixture, ProgramFixture, MainViewModel) Connect()
        {
            var battery = new BatteryFixture();
            var program = new ProgramFixture();
            program.Connect(battery);
            return (battery, program, (MainViewModel)program.Main);
        }

        [Fact]
        public void RealtimeMonitoringPollsAndSwitches()
        {
            var (battery, program, main) = Connect();
            using var _ = battery;
            // Index 2 is cell 3; 3600 mV makes that cell the highest and puts it above its upper
            // limit.
            battery.Battery.Packs[0].CellMilliVolts[2] = 3600;
            var realtime = (RealtimeMonitoringViewModel)main.RealtimeMonitoringViewModel;

            // Waits until a poll has filled the cell data, the pack count of 2 and the alarm
            // statuses.
            Wait.Until(() => realtime.SelectedPackData?.CellVoltage1 > 0 && realtime.PackNumber == 2 && realtime.SelectedPackData.AlarmStatuses != null);
            Assert.Equal("BMS-STANDIN-1.0", realtime.SoftwareVersion);
            Assert.Equal(("BMS0000000000001", "PACK000000000001"), (realtime.BMSProductInfo, realtime.PackProductInfo));
            var pack = realtime.SelectedPackData;
            Assert.Equal(3600, pack.CellVoltage3);
            // MaxVoltageCellIndex is one-based, so the cell at index 2 gives 3.
            Assert.Equal(3, pack.MaxVoltageCellIndex);
            Assert.Equal(BatteryAlarm.ABOVE_UPPER_LIMIT, pack.CellVoltageAlarm3);
            // The alarm also shows as an IDataErrorInfo message on that cell, while a normal cell
            // gives null.
            Assert.Equal("Value is above than upper limit.", ((IDataErrorInfo)pack)[nameof(PackInformationModel.CellVoltage3)]);
            Assert.Null(((IDataErrorInfo)pack)[nameof(PackInformationModel.CellVoltage1)]);
            Assert.True(pack.ChargingOn);

            // Switching charging gives a success toast, and a later poll shows charging off.
            realtime.SwitchChargingCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Wait.Until(() => !realtime.SelectedPackData.ChargingOn);
            // The audio alarm flag is set off locally before the switch command.
            realtime.SelectedPackData.AudioAlarmOn = false;
            realtime.SwitchAudioAlarmCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            battery.Battery.Packs[0].CellMilliVolts[0] = 3333;
            // The new cell 1 value marks a later poll, and the audio alarm is still read as off.
            Wait.Until(() => realtime.SelectedPackData.CellVoltage1 == 3333);
            Assert.False(realtime.SelectedPackData.AudioAlarmOn);

            realtime.PackChooseCommand.Run(BatteryPack.PACK2);
            // Choosing pack 2 shows that pack's own values, 3310 mV in cell 1.
            Wait.Until(() => realtime.SelectedPackData.CellVoltage1 == 3310);

            realtime.ShutdownCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Assert.True(battery.Battery.ShutDown);
            // After shutdown the battery records it and the command becomes disabled.
            Wait.Until(() => !realtime.ShutdownCommand.Can());
        }

        [Fact]
        public void AutoDisplayFillsMultiMonitoringWhichExportsXlsx()
        {
            var (battery, program, main) = Connect();
            using var _ = battery;
            var realtime = (RealtimeMonitoringViewModel)main.RealtimeMonitoringViewModel;
            var multi = (MultiMonitoringViewModel)main.MultiMonitoringViewModel;
            // With all packs selected and auto display on, polled pack data is added to multi
            // monitoring.
            realtime.SelectedPack = BatteryPack.PACKALL;
            realtime.AutoDisplay = true;

            Wait.Until(() => multi.Items.Count >= 2);
            // Auto display is switched off before the rows are copied, so the list stops changing.
            realtime.AutoDisplay = false;
            var rows = multi.Items.ToList();
            Assert.Contains(rows, r => r.CellVoltage1 == 3310);

            // The fixture's toaster supplies this name as the export target.
            program.Toaster.FileName = Path.GetTempFileName() + ".xlsx";
            multi.ExportCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            var sheet = ExcelExtension.Read(File.ReadAllBytes(program.Toaster.FileName)).Single();
            Assert.Equal(rows.Count, sheet.RecordCount);
            // Index 11 is the twelfth column, the first cell voltage.
            Assert.Equal("Vcell 1(mV)", sheet.HeaderNames.ElementAt(11));

            multi.ClsCommand.Run();
            Assert.Empty(multi.Items);
            // Only one item remains after 502 additions.
            for (int i = 0; i < 502; i++)
            {
                multi.Add(new PackInformationModel());
            }
            Assert.Single(multi.Items);
            // GetPropertyName reads the member name out of the lambda.
            Assert.Equal(nameof(multi.Items), NotifyPropertyChangeHelper.GetPropertyName(() => multi.Items));
        }

        [Fact]
        public void MemoryInfoClockHistoryDeleteAndSave()
        {
            var (battery, program, main) = Connect();
            using var _ = battery;
            var memory = (MemoryInfoViewModel)main.MemoryInfoViewModel;

            // Writing the clock and reading it back must land within five seconds of now.
            memory.WriteDateTimeCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            Assert.InRange(memory.DateTime!.Value, DateTime.Now.AddSeconds(-5), DateTime.Now.AddSeconds(5));

            memory.RangeFrom = 2;
            memory.ReadCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            // The history read continues after the toast, so the test waits for IsReading to
            // clear.
            Wait.Until(() => !memory.IsReading);
            Assert.Equal(4, memory.Items.Count);
            // Four records come back, indexed 1 to 4.
            Assert.Equal(new int?[] { 1, 2, 3, 4 }, memory.Items.Select(i => i.Index));

            program.Toaster.FileName = Path.GetTempFileName() + ".xlsx";
            memory.SaveCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            // The saved sheet holds the same four records.
            Assert.Equal(4, ExcelExtension.Read(File.ReadAllBytes(program.Toaster.FileName)).Single().RecordCount);

            memory.DeleteCommand.Run();
            Assert.Equal(ToastTypes.Success, program.Toaster.Next().Type);
            // Delete empties the battery's history.
            Assert.Empty(battery.Battery.History);
        }

        [Fact]
        public void MemoryInfoRangeIsValidated()
        {
            var program = new ProgramFixture();
            var memory = (MemoryInfoViewModel)((MainViewModel)program.Main).MemoryInfoViewModel;
            // From must be strictly below To: 10 to 5 and 10 to 10 are refused, and 10 to 11 is
            // accepted.
            memory.RangeFrom = 10;
            memory.RangeTo = 5;
            Assert.False(memory.ReadCommand.Can());
            Assert.Equal("'Range from' must be less than 'Range to'.", ((IDataErrorInfo)memory)[nameof(MemoryInfoViewModel.RangeFrom)]);
            memory.RangeTo = 10;
            Assert.False(memory.ReadCommand.Can());
            memory.RangeTo = 11;
            Assert.True(memory.ReadCommand.Can());
        }

        [Fact]
        public void BatteryErrorIsShownAsErrorToast()
        {
            // The battery is not put in a using block because the test disposes it before the
            // read.
            var (battery, program, main) = Connect();
            var memory = (MemoryInfoViewModel)main.MemoryInfoViewModel;
            // Disposing kills socat, so the datetime read fails and shows as an error toast with
            // its title.
            battery.Dispose();
            memory.ReadDateTimeCommand.Run();
            var toast = program.Toaster.Next();
            Assert.Equal((ToastTypes.Error, "BMS datetime read error"), (toast.Type, toast.Title));
        }
    }
}
