using System;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using BMS.Backend.Client;
using Ixledex.Device.Service.Interfaces;
using Ixledex.WebApi.Abstractions.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Backend
{
    public class BackendClientTests
    {
        /// <summary>
        /// Builds a customer update with a fixed address and contact, so only the name varies; an
        /// empty name is used below to trigger the backend's validation error.
        /// </summary>
        private static CustomerUpdateDto Customer(string name) => new CustomerUpdateDto
        {
            Name = name,
            Address = new AddressDto { ZipCode = "1051", City = "Budapest", Street = "Fő utca 1" },
            Contact = new ContactDto { Email = "a@b.hu" },
        };

        /// <summary>
        /// Starts a fresh backend, signs in as the given user (the resolver sends the user name as
        /// the password too) and returns a client provider using that sign-in; the caller must
        /// dispose the returned backend.
        /// </summary>
        private static async Task<(BackendFixture, IServiceProvider)> StartAsync(string user = "admin")
        {
            var backend = await BackendFixture.StartAsync();
            var resolver = await new PasswordTokenResolver(backend.Url).LoginAsync(user);
            return (backend, backend.Client(resolver));
        }

        [Fact]
        public async Task FirmwareCreateSearchAndGet()
        {
            var (backend, services) = await StartAsync();
            await using var _b = backend;
            var firmwares = services.GetRequiredService<IFirmwareService>();
            // 300 bytes counting up and wrapping after 255 (index 256 becomes 0), so the round
            // trip checks more than one run of byte values.
            var raw = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            var now = DateTimeOffset.UtcNow;

            var created = await firmwares.CreateAsync(new FirmwareCreateDto { Version = 1.2, FileName = "bms-1.2.bin", ValidFrom = now.AddDays(-1), ValidTo = now.AddDays(30), Raw = raw });
            // Valid from 10 days ago to 5 days ago, so it has already expired: a default search
            // must leave it out, while InvalidToo includes it for a total of 2.
            await firmwares.CreateAsync(new FirmwareCreateDto { Version = 0.9, FileName = "bms-0.9.bin", ValidFrom = now.AddDays(-10), ValidTo = now.AddDays(-5), Raw = raw });

            var valid = await firmwares.SearchAsync(new FirmwareSearchParams());
            Assert.Equal("bms-1.2.bin", valid.Items.Single().Source.FileName);
            Assert.Equal(2, (await firmwares.SearchAsync(new FirmwareSearchParams { InvalidToo = true })).TotalCount);

            var firmware = await firmwares.GetAsync(created.Id);
            Assert.Equal(1.2, firmware.Source.Version);
            Assert.Equal(raw, firmware.Source.Raw);
        }

        [Fact]
        public async Task ErrorStatusesBecomeExceptions()
        {
            var (backend, services) = await StartAsync("operator");
            await using var _b = backend;
            var customer = await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));

            var bad = await Assert.ThrowsAsync<ArgumentException>(() => services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("")));
            Assert.Contains("name is required", bad.Message);
            // The operator account is refused device registration, which the client reports as a
            // SecurityException.
            await Assert.ThrowsAsync<SecurityException>(() => services.GetRequiredService<IDeviceService>().RegistrationAsync("SN-1", customer.Id, "key"));
            var missing = await Assert.ThrowsAsync<IxledexException>(() => services.GetRequiredService<IFirmwareService>().GetAsync("nope"));
            Assert.Equal(404, missing.Status);
        }

        [Fact]
        public async Task ApiKeyClientSendsItsKey()
        {
            await using var backend = await BackendFixture.StartAsync();
            // A null token resolver leaves only the API key, here the fixture's default; a fresh
            // backend has no devices, so the count is 0, and a wrong key gives status 401.
            var devices = backend.Client(null).GetRequiredService<IApiKeyDeviceService>();
            Assert.Equal(0, (await devices.SearchAsync(new BmsSearchParams())).TotalCount);

            var wrongKey = backend.Client(null, "wrong").GetRequiredService<IApiKeyDeviceService>();
            Assert.Equal(401, (await Assert.ThrowsAsync<IxledexException>(() => wrongKey.SearchAsync(new BmsSearchParams()))).Status);
        }
    }
}
