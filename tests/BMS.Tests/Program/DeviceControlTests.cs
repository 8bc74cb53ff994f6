/*
 * Covers the device-control pages: registering a device with a board server reached over TCP with
 * certificates, the registration form rules, the remote device list with paging, search and remote
 * connection, and firmware upload to the battery. The board server listens on a free port with a
 * server certificate, and the program gets a self-signed client certificate through configuration.
 * BatteryFixture supplies the serial battery, and backend data is put straight into
 * backend.Backend.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Device.Tcp;
using BMS.MVVM.Interfaces;
using BMS.Stubs.Board;
using BMS.Tests.Device;
using BMS.Tests.Logic;
using BMS.ViewModels;
using Ixledex.ElasticSearch.Implementations;
using Ixledex.Resource.Model;
using Xunit;

namespace BMS.Tests.Program
{
    public class DeviceControlTests
    {
        /// <summary>
        /// DeviceControlViewModel is reached through the main view model that the program builds.
        /// </summary>
        private static DeviceControlViewModel DeviceControl(ProgramFixture program) => (DeviceControlViewModel)((MainViewModel)program.Main).DeviceControlViewModel;

        /// <summary>
        /// Fills every required field except the serial number, which each test sets or reads
        /// itself.
        /// </summary>
        private static void Fill(DeviceRegistrationViewModel form)
        {
            form.CustomerName = "Acme Kft.";
            form.AddressZipCode = "1051";
            form.AddressCity = "Budapest";
            form.AddressStreet = "Fő";
            form.AddressStreetKind = "utca";
            form.AddressNumber = "1";
            form.ContactGivenName = "Olga";
            form.ContactFamilyName = "Kovács";
            form.ContactEmail = "olga@example.com";
            form.ContactPhone = "+36301234567";
        }

        private static async Task<(ProgramFixture, Backend.BackendFixture, BoardStandIn)> StartWithBoardAsync(string user)
        {
            // The board server takes a free port and the server certificate; the client
            // certificate is exported as PFX and passed as base64 under deviceTcp:cert, and the
            // port is passed under deviceTcp:port.
            var board = BoardStandIn.Start(BoardStandIn.FreePort(), BoardCertificates.Server);
            var client = SelfSigned.Create("bms-client");
            var (program, backend) = await SignedIn.StartAsync(user, new Dictionary<string, string>
            {
                ["deviceTcp:port"] = board.Port.ToString(),
                ["deviceTcp:cert"] = Convert.ToBase64String(client.Export(X509ContentType.Pfx)),
            });
            // The caller owns all three objects and disposes the backend and the board.
            return (program, backend, board);
        }

        [Fact]
        public async Task DeviceRegistration()
        {
            using var battery = new BatteryFixture();
            var (program, backend, board) = await StartWithBoardAsync("admin");
            await using var _b = backend;
            await using var _board = board;
            // Connect opens the serial link to the battery, which reading the serial number needs.
            program.Connect(battery);
            var form = (DeviceRegistrationViewModel)DeviceControl(program).RegistrationViewModel;
            // The country defaults to HU and stays after the form is cleared.
            Assert.Equal("HU", form.AddressCountry);
            Fill(form);
            // Reading the serial waits until the command is enabled and realtime monitoring has
            // loaded the BMS product info.
            Wait.Until(() => form.ReadSerialCommand.Can() && ((RealtimeMonitoringViewModel)((MainViewModel)program.Main).RealtimeMonitoringViewModel).BMSProductInfo != null);
            form.ReadSerialCommand.Run();
            // The value matches the BMS product info the battery reports, which MonitoringTests
            // also checks.
            Assert.Equal("BMS0000000000001", form.DeviceSerialNumber);

            form.RegistrationCommand.Run();
            var toast = program.Toaster.Next();
            Assert.True(toast.Type == ToastTypes.Success, toast.Message);
            // Registration must reach both sides: the board becomes REGISTERED with the device id
            // and the customer.
            Assert.Equal((DeviceState.REGISTERED, "BMS0000000000001", "Acme Kft."), (board.State, board.DeviceId, board.Customer.Name));
            // The board stores the zip code with the country code in front, HU followed by 1051.
            Assert.Equal("HU1051", board.Customer.Address.ZipCode);
            var certificate = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(board.Certificates.Certificate.Single().PublicKey));
            // The certificate sent to the board carries the same public key the board holds,
            // compared as base64 SubjectPublicKeyInfo.
            Assert.Equal(board.PublicKey, Convert.ToBase64String(certificate.PublicKey.ExportSubjectPublicKeyInfo()));
            Assert.Equal("Acme Kft.", backend.Backend.Devices.Single().OwnerInfo.Name);

            form.RegistrationCommand.Run();
            // A second attempt is refused because the device is already registered.
            Assert.Equal(("Registration error", "The device is already registered"), program.Toaster.Next() is var t ? (t.Title, t.Message) : default);

            // Clearing empties the entered fields and the read serial number.
            form.ClsCommand.Run();
            Assert.Null(form.CustomerName);
            Assert.Null(form.DeviceSerialNumber);
            Assert.Equal("HU", form.AddressCountry);
        }

        [Fact]
        public void RegistrationFormRules()
        {
            // No battery or backend is used, so only the form's own checks run.
            var program = new ProgramFixture();
            var form = (DeviceRegistrationViewModel)DeviceControl(program).RegistrationViewModel;
            Fill(form);
            // Setting the serial directly completes the form, so registration is allowed.
            form.DeviceSerialNumber = "BMS1";
            Assert.True(form.RegistrationCommand.Can());
            // A badly formed phone number and email each block registration and carry an error
            // message.
            form.ContactPhone = "06-30-123";
            form.ContactEmail = "olga";
            Assert.False(form.RegistrationCommand.Can());
            Assert.NotNull(((IDataErrorInfo)form)[nameof(form.ContactPhone)]);
            Assert.NotNull(((IDataErrorInfo)form)[nameof(form.ContactEmail)]);
            // Without a serial connection the serial number cannot be read.
            Assert.False(form.ReadSerialCommand.Can());
        }

        [Fact]
        public async Task RemoteControlSearchesPagesAndConnects()
        {
            var (program, backend) = await SignedIn.StartAsync("operator");
            await using var _b = backend;
            // Twenty-five devices are added, and only SN-01 has a last-communication time.
            for (int i = 1; i <= 25; i++)
            {
                backend.Backend.Devices.Add(new DeviceDto
                {
                    DeviceId = $"SN-{i:00}",
                    RemoteLastCommunication = i == 1 ? DateTimeOffset.UtcNow : null,
                    EnabledFeatures = new List<DeviceFeature> { DeviceFeature.BMS },
                    OwnerInfo = new DeviceOwnerInfo { Name = "Acme", Address = new BaseAddress { ZipCode = "1051", City = "Budapest", Street = "Fő" } },
                });
            }
            var remote = (DeviceRemoteControlViewModel)DeviceControl(program).RemoteControlViewModel;
            remote.SearchCommand.Run();
            Wait.Until(() => remote.TotalCount == 25);
            // With 20 items per page, 25 devices give two pages, and the first page shows items 1
            // to 20.
            Assert.Equal((2, 20, 1, 20), (remote.TotalPages, remote.Items.Count, remote.From, remote.To));
            var status = remote.Columns[0];
            // The status column picks its template from the value: the first listed item, which
            // has a time, is online, and null gives the none template.
            Assert.Equal("OnlineTemplate", ((MVVM.Models.IColumn)status).GetTemplateNameByValue(remote.Items.First().RemoteLastCommunication));
            Assert.Equal("NoneTemplate", ((MVVM.Models.IColumn)status).GetTemplateNameByValue(null));

            remote.NextPageCommand.Run();
            Wait.Until(() => remote.Items.Count == 5);
            Assert.Equal((21, 25), (remote.From, remote.To));
            // On the last page, which shows items 21 to 25, next and last are disabled.
            Assert.False(remote.NextPageCommand.Can());
            Assert.False(remote.LastPageCommand.Can());
            var shown = new System.Threading.ManualResetEventSlim();
            // When the result for SN-0 is published, the handler signals and then blocks for 1.5
            // s, holding that notification while the search text changes again.
            remote.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(remote.Items) && remote.SearchText == "SN-0")
                {
                    shown.Set();
                    System.Threading.Thread.Sleep(1500);
                }
            };
            remote.SearchText = "SN-0";
            Assert.True(shown.Wait(5000));
            remote.SearchText = "SN-07";
            // The later search for SN-07 must still win, leaving a single match.
            Wait.Until(() => remote.TotalCount == 1);

            // The page index is set back to the first page before the single result is selected.
            remote.PageIndex = 0;
            Wait.Until(() => remote.Items.Count == 1);
            remote.SelectedItem = remote.Items.Single();
            var panel = program.Get<DriverStoreViewModel>();
            Assert.Equal("SN-07", panel.SelectedDeviceId);
            var serialActive = new List<bool>();
            // Records each change of IsSerialDriverActive during the connection.
            panel.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(panel.IsSerialDriverActive)) serialActive.Add(panel.IsSerialDriverActive); };
            remote.ConnectCommand.Run();
            var toast = program.Toaster.Next();
            Assert.True(toast.Type == ToastTypes.Success, toast.Message);
            // Connecting remotely turns the serial driver off exactly once.
            Assert.Equal(new[] { false }, serialActive);
            var realtime = (RealtimeMonitoringViewModel)((MainViewModel)program.Main).RealtimeMonitoringViewModel;
            // Pack data arrives over the remote link, and up to 30 s are allowed for it.
            Wait.Until(() => realtime.SelectedPackData?.CellVoltage1 > 0, 30000);
            Assert.Equal("BMS-STANDIN-1.0", realtime.SoftwareVersion);
            // The backend holds a battery for the connected device, and closing the panel marks
            // the device disconnected.
            Assert.True(backend.Backend.Batteries.ContainsKey("SN-07"));
            panel.CloseCommand.Run();
            Wait.Until(() => !backend.Backend.Connected["SN-07"]);
        }

        [Fact]
        public async Task SoftwareUpdateSendsTheChosenFirmware()
        {
            using var battery = new BatteryFixture();
            var (program, backend) = await SignedIn.StartAsync("operator");
            await using var _b = backend;
            program.Connect(battery);
            // A 1300-byte image with a repeating byte pattern.
            var raw = Enumerable.Range(0, 1300).Select(i => (byte)(i * 7)).ToArray();
            // ValidFrom lies one day back, so the firmware is already valid when searched.
            backend.Backend.Firmwares.Add(new ElasticDto<FirmwareDto>(new FirmwareDto { Version = 2.1, FileName = "bms-2.1.bin", ValidFrom = DateTimeOffset.UtcNow.AddDays(-1), Raw = raw }, "fw-1"));
            var update = (DeviceSoftwareUpdateViewModel)DeviceControl(program).SoftwareUpdateViewModel;
            var progress = new List<int>();
            // The lock guards the list against notifications raised on other threads.
            update.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(update.Progress)) lock (progress) progress.Add(update.Progress); };

            update.SearchCommand.Run();
            Wait.Until(() => update.Items?.Count == 1);
            // The search result carries no image bytes, yet the battery later receives the full
            // image.
            Assert.Empty(update.Items.Single().Source.Raw);
            update.SelectedItem = update.Items.Single();
            update.UpdateCommand.Run();
            var toast = program.Toaster.Next();
            Assert.True(toast.Type == ToastTypes.Success, toast.Message);
            Assert.Equal("bms-2.1.bin", battery.Battery.ImageName);
            Assert.Equal(raw, battery.Battery.Image);
            // The upload reports progress in three steps, ending at 100 and 3/3.
            Assert.Equal(new[] { 33, 66, 100 }, progress);
            Assert.Equal("3/3", update.ProgressText);

            // Refusing chunk 1 makes the upload fail with the battery's operation or write error
            // text.
            battery.Battery.RefuseChunk = 1;
            // Waits for the command to be enabled again before the second run.
            Wait.Until(() => update.UpdateCommand.Can());
            update.UpdateCommand.Run();
            toast = program.Toaster.Next();
            Assert.Equal((ToastTypes.Error, "Operation or write error"), (toast.Type, toast.Message));
        }
    }
}
