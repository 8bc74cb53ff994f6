using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.Stubs.Battery;
using BMS.Tests.Backend;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Logic
{
    public class BatteryServiceTests
    {
        private const byte Address = 1;

        private static (BatteryFixture, IBatteryService) Open()
        {
            var battery = new BatteryFixture();
            var services = BatteryFixture.Services();
            battery.OpenSerial(services);
            return (battery, services.GetRequiredService<IBatteryService>());
        }

        [Fact]
        public void Monitoring()
        {
            var (battery, service) = Open();
            using var _ = battery;

            Assert.Equal(2, service.GetNumberOfPacks(Address).PackNumber);
            Assert.Equal(2, service.GetPackAnalogQuantity(Address, BatteryPack.PACKALL).Packs.Count);
            var pack2 = service.GetPackAnalogQuantity(Address, BatteryPack.PACK2).Packs.Single().Value;
            Assert.Equal(16, pack2.CellNumber);
            Assert.Equal(3310, pack2.CellsVoltage[1].Value);
            Assert.Equal(25.5m, pack2.Temperatures[2].Value);
            Assert.Equal(2.5m, pack2.PackCurrent.Value);
            Assert.Equal(battery.Battery.Packs[1].CellMilliVolts.Sum(v => v) / 1000m, pack2.PackTotalVoltage.Value);

            var alarms = service.GetPackAlarm(Address, BatteryPack.PACK1).Packs.Single().Value;
            Assert.All(alarms.CellsVoltage.Values, a => Assert.Equal(BatteryAlarm.NORMAL, a));
            battery.Battery.Packs[0].CellMilliVolts[3] = 3600;
            alarms = service.GetPackAlarm(Address, BatteryPack.PACK1).Packs.Single().Value;
            Assert.Equal(BatteryAlarm.ABOVE_UPPER_LIMIT, alarms.CellsVoltage[4]);
            Assert.Equal(BatteryAlarmState.ALARM, alarms.AlarmState1.BatteryOverVoltage);

            Assert.Same(BatteryException.INVALID_DATA, Assert.Throws<BatteryException>(() => service.GetPackAlarm(Address, BatteryPack.PACK5)));
        }

        [Fact]
        public void Switching()
        {
            var (battery, service) = Open();
            using var _ = battery;

            Assert.Equal(BatteryOnOff.OFF, service.ChargeMOFSETControl(Address, false).Cfet);
            Assert.Equal(BatteryOnOff.ON, service.DischargeMOFSETControl(Address, true).Dfet);
            service.ControlCommand(Address, BatteryCommand.DISABLE_BUZZER_ALARM_FUNCTION);
            service.ControlCommand(Address, BatteryCommand.DISABLE_LED_ALARM);
            service.ControlCommand(Address, BatteryCommand.ENABLE_CURRENT_LIMITING_FUNCTION);
            var control = service.GetPackAlarm(Address, BatteryPack.PACK1).Packs[1].ControlStatus;
            Assert.Equal(BatteryEnableDisable.DISENABLE, control.BuzzerAlarmFunction);
            Assert.Equal(BatteryEnableDisable.DISENABLE, control.LedAlarmFunction);
            Assert.Equal(BatteryEnableDisable.ENABLE, control.ChargingCurrentLimitingFunction);
            Assert.Equal(BatteryEnableDisable.DISENABLE, control.Cfet);

            service.Shutdown(Address);
            Assert.True(battery.Battery.ShutDown);
        }

        [Fact]
        public void ParameterGroupIsReadBackAsWritten()
        {
            var (battery, service) = Open();
            using var _ = battery;

            service.SetMonomerOvercharge(Address, BatteryEnableDisable.DISENABLE, new TotalVoltage { Value = 3.6m }, new TotalVoltage { Value = 3.7m }, new TotalVoltage { Value = 3.45m }, 2000);
            var read = service.GetMonomerOvercharge(Address);
            Assert.Equal((BatteryEnableDisable.DISENABLE, 3.6m, 3.7m, 3.45m, (ushort)2000), (read.Control, read.Alarm.Value, read.Protection.Value, read.Recovery.Value, read.Delay));

            service.SetBatteryLowTemperature(Address, BatteryEnableDisable.ENABLE, new Temperature { Value = 3 }, new Temperature { Value = 1 }, new Temperature { Value = 6 },
                new Temperature { Value = -12 }, new Temperature { Value = -22 }, new Temperature { Value = -7.5m });
            var low = service.GetBatteryLowTemperature(Address);
            Assert.Equal((BatteryEnableDisable.ENABLE, 3m, -22m, -7.5m), (low.Control, low.ChargingAlarm.Value, low.DischargingProtection.Value, low.DischargingRecovery.Value));

            service.RestoreDefaultParameters(Address);
            Assert.Equal(3.55m, service.GetMonomerOvercharge(Address).Alarm.Value);
        }

        [Fact]
        public void ClockAndHistory()
        {
            var (battery, service) = Open();
            using var _ = battery;

            var time = new DateTime(2031, 2, 3, 4, 5, 6);
            service.SetBMSTimeDate(Address, time);
            Assert.InRange(service.GetBMSTimeDate(Address).Value, time, time.AddSeconds(5));

            var record = service.ReadHistory(Address, 4);
            Assert.Equal(16, record.CellNumber);
            Assert.Equal(battery.Battery.Packs[0].Cycles, record.ChargeDischargeCycles);
            Assert.Same(BatteryException.INVALID_MESSAGE_SIZE, Assert.Throws<BatteryException>(() => service.ReadHistory(Address, 5)));

            service.ClearHistory(Address);
            Assert.Same(BatteryException.INVALID_MESSAGE_SIZE, Assert.Throws<BatteryException>(() => service.ReadHistory(Address, 0)));
        }

        [Fact]
        public void SerialNumbersProductInfoAndSoftwareVersion()
        {
            var (battery, service) = Open();
            using var _ = battery;

            service.SetBMSProductInformation(Address, "BMS2024000042");
            service.SetPackProductInformation(Address, "PACK2024000042");
            Assert.Equal("BMS2024000042 PACK2024000042", service.GetProductInformation(Address).Value);
            Assert.Equal("BMS-STANDIN-1.0", service.GetSoftwareVersionInformation(Address).Value);

            service.SetNumberOfBatteryStrings(Address, 15);
            service.SetChargeDischargeCycle(Address, 321);
            var pack = service.GetPackAnalogQuantity(Address, BatteryPack.PACK1).Packs[1];
            Assert.Equal((15, (ushort)321), (pack.CellNumber, pack.ChargeDischargeCycles));

            service.SetPackCapacityInformation(Address, new Capacity { Value = 40 }, new Capacity { Value = 95.5m }, new Capacity { Value = 100 });
            Assert.Equal(95.5m, service.GetPackCapacityInformation(Address).PackFullCapacity.Value);
        }

        [Fact]
        public void Calibration()
        {
            var (battery, service) = Open();
            using var _ = battery;

            service.CalibrateVref(Address, new MilliVoltage { Value = 2500 });
            service.CalibratePackVoltage(Address, new MilliVoltage { Value = 52800 });
            service.CalibrateCHGCurrent(Address, new Amper { Value = 10.5m });
            Assert.Equal(new byte[] { 0x09, 0xC4 }, battery.Battery.Calibrations[0xA9]);
            Assert.Equal(new byte[] { 0xCE, 0x40 }, battery.Battery.Calibrations[0xAD]);
            Assert.Equal(new byte[] { 0x04, 0x1A }, battery.Battery.Calibrations[0xAC]);
        }

        [Fact]
        public async Task RemoteBatteryThroughTheBackend()
        {
            await using var backend = await BackendFixture.StartAsync();
            var resolver = await new PasswordTokenResolver(backend.Url).LoginAsync("operator");
            var services = BatteryFixture.Services(backend.Url, resolver);
            var store = services.GetRequiredService<IDriverStore>();
            var changed = 0;
            store.DriverChanged += (s, e) => changed++;
            var remote = store.ChangeTo<IRemoteDriver>();
            var connected = new BlockingCollection<bool>();
            store.ConnectionChanged += (s, e) => connected.Add(e.IsConnected);
            Assert.True(store.IsRemoteDriveActive);
            Assert.Equal(1, changed);
            remote.DeviceId = "SN-1";
            store.Open();
            Assert.True(connected.TryTake(out var isConnected, 6000) && isConnected);

            var service = services.GetRequiredService<IBatteryService>();
            Assert.Equal(2, service.GetNumberOfPacks(Address).PackNumber);
            service.SetBMSProductInformation(Address, "REMOTE01");
            Assert.StartsWith("REMOTE01 ", service.GetProductInformation(Address).Value);
            Assert.Equal("REMOTE01", backend.Backend.Batteries["SN-1"].BmsProductInfo);

            store.Close();
            for (int i = 0; i < 50 && backend.Backend.Connected["SN-1"]; i++)
            {
                await Task.Delay(20);
            }
            Assert.False(backend.Backend.Connected["SN-1"]);
            Assert.True(store.IsSerialDriveActive);
        }

        [Fact]
        public void ConnectionChangedWhenThePortOpensAndCloses()
        {
            using var battery = new BatteryFixture();
            var services = BatteryFixture.Services();
            var events = new BlockingCollection<bool>();
            services.GetRequiredService<IDriverStore>().ConnectionChanged += (s, e) => events.Add(e.IsConnected);

            var store = battery.OpenSerial(services);
            Assert.True(events.TryTake(out var opened, 3000) && opened);
            store.Close();
            Assert.True(events.TryTake(out var closed, 3000));
            Assert.False(closed);
            Assert.False(store.IsOpen());
        }

        [Fact]
        public void AReplyThatNeverComesTimesOut()
        {
            using var battery = new BatteryFixture(serve: false);
            var services = BatteryFixture.Services();
            battery.OpenSerial(services);
            Assert.Throws<TimeoutException>(() => services.GetRequiredService<IBatteryService>().GetNumberOfPacks(Address));
        }

        [Fact]
        public void ChecksumAndLengthAreChecked()
        {
            var frame = Encoding.ASCII.GetString(Battery.Frame(1, 0, new byte[] { 0x12, 0x34, 0x56 }));
            Assert.Equal("~250146", frame.Substring(0, 7));
            Assert.Equal("A006", frame.Substring(9, 4));
            var message = new Message(frame);
            message.CheckResponse();
            Assert.Equal(new byte[] { 0x12, 0x34, 0x56 }, message.GetINFO());

            static BatteryException Error(string text) => Assert.Throws<BatteryException>(() => new Message(text).Check());
            Assert.Same(BatteryException.INVALID_MESSAGE_CHKSUM, Error(frame.Replace("123456", "123457")));
            Assert.Same(BatteryException.INVALID_MESSAGE_SIZE, Error("~2501460000\r"));
            var badLength = frame.Replace("A006", "B006");
            var sum = -badLength.Substring(1, badLength.Length - 6).Sum(c => c) & 0xFFFF;
            Assert.Same(BatteryException.INVALID_MESSAGE_LENGTH, Error(badLength.Substring(0, badLength.Length - 5) + sum.ToString("X4") + "\r"));

            Assert.True(new Message(1, 0x46, 0x90, new System.Collections.Generic.List<byte>()).IsValid());
        }

        [Fact]
        public void ErrorReturnCodesBecomeBatteryExceptions()
        {
            var codes = new (byte, BatteryException)[]
            {
                (0x01, BatteryException.VER_ERROR), (0x02, BatteryException.CHKSUM_ERROR), (0x03, BatteryException.LCHKSUM_ERROR),
                (0x04, BatteryException.CID2_INVALID), (0x05, BatteryException.COMMAND_FORMAT_ERROR), (0x06, BatteryException.INVALID_DATA),
                (0x09, BatteryException.OPERATION_OR_WRITE_ERROR), (0x07, BatteryException.UNKNOWN_ERROR),
            };
            foreach (var (code, exception) in codes)
            {
                var reply = new Message(Encoding.ASCII.GetString(Battery.Frame(1, code, Array.Empty<byte>())));
                Assert.Same(exception, Assert.Throws<BatteryException>(() => reply.CheckResponse()));
            }

            var battery = new Battery();
            var corrupted = Encoding.ASCII.GetString(new Message(1, 0x46, 0x90, new System.Collections.Generic.List<byte>()).GetDatas().ToArray()).Replace("~2501", "~2502");
            var answer = new Message(Encoding.ASCII.GetString(battery.Answer(Encoding.ASCII.GetBytes(corrupted))));
            Assert.Same(BatteryException.CHKSUM_ERROR, Assert.Throws<BatteryException>(() => answer.CheckResponse()));
        }

        [Fact]
        public void InverterFramesCarryTheirCrc()
        {
            var request = new InverterMessage(0x01, 0x03, 0xFFF0, 0x0002, new System.Collections.Generic.List<byte>());
            Assert.Equal(new byte[] { 0x01, 0x03, 0xFF, 0xF0, 0x00, 0x02, 0xF4, 0x2C }, request.GetDatas());

            var reply = new InverterMessage();
            reply.Add(new byte[] { 0x01, 0x03, 0x04, 0x00, 0x02, 0x00, 0x01, 0x9A, 0x33 });
            reply.CheckResponse();
            var type = reply.ReadResponse<InverterTypeResponse>();
            Assert.Equal(((BatteryInverterType)2, (ushort)1), (type.InverterType, type.Data));

            reply.GetDatas()[6] = 0x02;
            Assert.False(reply.IsValid());
        }
    }
}
