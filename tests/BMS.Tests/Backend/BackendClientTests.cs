using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Threading.Tasks;
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using BMS.Backend.Client;
using Ixledex.Device.Service.Interfaces;
using Ixledex.Resource.Model;
using Ixledex.WebApi.Abstractions.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Backend
{
    public class BackendClientTests
    {
        private static CustomerUpdateDto Customer(string name) => new CustomerUpdateDto
        {
            Name = name,
            Address = new AddressDto { ZipCode = "1051", City = "Budapest", Street = "Fő utca 1" },
            Contact = new ContactDto { Email = "a@b.hu" },
        };

        private static async Task<(BackendFixture, IServiceProvider, PasswordTokenResolver)> StartAsync(string user = "admin")
        {
            var backend = await BackendFixture.StartAsync();
            var resolver = await new PasswordTokenResolver(backend.Url).LoginAsync(user);
            return (backend, backend.Client(resolver), resolver);
        }

        [Fact]
        public async Task CustomerCreateOrUpdate()
        {
            var (backend, services, _) = await StartAsync();
            await using var _b = backend;
            var customers = services.GetRequiredService<ICustomerService>();

            var created = await customers.CreateOrUpdateAsync(Customer("Acme Kft."));
            var again = await customers.CreateOrUpdateAsync(Customer("Acme Kft."));
            Assert.False(string.IsNullOrEmpty(created.Id));
            Assert.Equal(created.Id, again.Id);
            Assert.Equal("Budapest", again.Source.Address.City);
        }

        [Fact]
        public async Task DeviceRegistrationIssuesACertificateForThePublicKey()
        {
            var (backend, services, _) = await StartAsync();
            await using var _b = backend;
            var customer = await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));
            using var key = RSA.Create(2048);
            var publicKey = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo());

            var registration = await services.GetRequiredService<IDeviceService>().RegistrationAsync("SN-0001", customer.Id, publicKey);

            Assert.Equal("SN-0001", registration.SerialNumber);
            Assert.Equal("Acme Kft.", registration.Customer.Name);
            var certificate = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(registration.DeviceCert));
            Assert.Equal(publicKey, Convert.ToBase64String(certificate.PublicKey.ExportSubjectPublicKeyInfo()));
        }

        [Fact]
        public async Task DeviceSearchPagesAndFilters()
        {
            var (backend, services, _) = await StartAsync();
            await using var _b = backend;
            var customer = await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));
            var devices = services.GetRequiredService<IDeviceService>();
            var publicKey = Convert.ToBase64String(RSA.Create(2048).ExportSubjectPublicKeyInfo());
            foreach (var id in new[] { "SN-1", "SN-2", "SN-3", "OTHER" })
            {
                await devices.RegistrationAsync(id, customer.Id, publicKey);
            }

            var search = new BmsSearchParams { SearchText = "SN-", PageSize = 2, PageIndex = 1, EnabledFeatures = new[] { DeviceFeature.BMS } };
            var page = await devices.SearchAsync(search);
            Assert.Equal(3, page.TotalCount);
            Assert.Equal(2, page.TotalPages);
            Assert.Equal(2, page.IndexFrom);
            Assert.Equal("SN-3", page.Items.Single().DeviceId);
        }

        [Fact]
        public async Task FirmwareCreateSearchAndGet()
        {
            var (backend, services, _) = await StartAsync();
            await using var _b = backend;
            var firmwares = services.GetRequiredService<IFirmwareService>();
            var raw = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            var now = DateTimeOffset.UtcNow;

            var created = await firmwares.CreateAsync(new FirmwareCreateDto { Version = 1.2, FileName = "bms-1.2.bin", ValidFrom = now.AddDays(-1), ValidTo = now.AddDays(30), Raw = raw });
            await firmwares.CreateAsync(new FirmwareCreateDto { Version = 0.9, FileName = "bms-0.9.bin", ValidFrom = now.AddDays(-10), ValidTo = now.AddDays(-5), Raw = raw });

            var valid = await firmwares.SearchAsync(new FirmwareSearchParams());
            Assert.Equal("bms-1.2.bin", valid.Items.Single().Source.FileName);
            Assert.Equal(2, (await firmwares.SearchAsync(new FirmwareSearchParams { InvalidToo = true })).TotalCount);

            var firmware = await firmwares.GetAsync(created.Id);
            Assert.Equal(1.2, firmware.Source.Version);
            Assert.Equal(raw, firmware.Source.Raw);
        }

        [Fact]
        public async Task UnauthorizedRefreshesTheTokenAndRetriesOnce()
        {
            var (backend, services, resolver) = await StartAsync();
            await using var _b = backend;
            resolver.Authorization = "Bearer expired";

            await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));
            Assert.Equal(1, resolver.Refreshes);

            resolver.Authorization = "Bearer expired";
            await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));
            Assert.Equal(2, resolver.Refreshes);
        }

        [Fact]
        public async Task ErrorStatusesBecomeExceptions()
        {
            var (backend, services, _) = await StartAsync("operator");
            await using var _b = backend;
            var customer = await services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("Acme Kft."));

            var bad = await Assert.ThrowsAsync<ArgumentException>(() => services.GetRequiredService<ICustomerService>().CreateOrUpdateAsync(Customer("")));
            Assert.Contains("name is required", bad.Message);
            await Assert.ThrowsAsync<SecurityException>(() => services.GetRequiredService<IDeviceService>().RegistrationAsync("SN-1", customer.Id, "key"));
            var missing = await Assert.ThrowsAsync<IxledexException>(() => services.GetRequiredService<IFirmwareService>().GetAsync("nope"));
            Assert.Equal(404, missing.Status);
        }

        [Fact]
        public async Task ApiKeyClientSendsItsKey()
        {
            await using var backend = await BackendFixture.StartAsync();
            var devices = backend.Client(null).GetRequiredService<IApiKeyDeviceService>();
            Assert.Equal(0, (await devices.SearchAsync(new BmsSearchParams())).TotalCount);

            var wrongKey = backend.Client(null, "wrong").GetRequiredService<IApiKeyDeviceService>();
            Assert.Equal(401, (await Assert.ThrowsAsync<IxledexException>(() => wrongKey.SearchAsync(new BmsSearchParams()))).Status);
        }
    }
}
