/*
 * Collects customer, address, contact and device serial-number input, checks it through attributes
 * read by ValidationHelper, and registers a device when the admin-permission command fires. The
 * work runs on a background task. It opens a device connection with a certificate taken from
 * options and stops unless the device reports state NONE. The device then generates a key pair,
 * and the customer is created or updated and the device registered over HTTP. Finally the returned
 * registration data is sent to the device. BusyText and IsBusy report progress, and the outcome
 * appears as a toast.
 */
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using BMS.Device.Tcp;
using BMS.Device.Tcp.Types;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixledex.ElasticSearch.Implementations;

namespace BMS.ViewModels
{
    internal class DeviceRegistrationViewModel : LocalizedViewModel, IDeviceRegistrationViewModel, IDataErrorInfo
    {
        private string? customerName;
        private string? addressCountry;
        private string? addressZipCode;
        private string? addressCity;
        private string? addressStreet;
        private string? addressStreetKind;
        private string? addressNumber;
        private string? contactGivenName;
        private string? contactFamilyName;
        private string? contactEmail;
        private string? contactPhone;
        private string? deviceSerialNumber;
        private bool isBusy;
        private string busyText;
        private readonly ILogger<DeviceRegistrationViewModel> logger;
        private readonly IToasterHandler toasterHandler;
        private readonly IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
        private readonly IBMSDeviceTcpComFactory deviceTcpComFactory;
        private readonly IDeviceService deviceHttpService;
        private readonly ICustomerService customerHttpService;
        /// <summary>
        /// Supplies DefaultCountry, which is used both at construction and when the form is
        /// cleared.
        /// </summary>
        private readonly IOptions<Localization> localizationOptions;
        /// <summary>
        /// Supplies Host, Port and the base64-encoded Cert used to open the device connection.
        /// </summary>
        private readonly IOptions<DeviceTcp> deviceTcpOptions;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        public DeviceRegistrationViewModel(ILogger<DeviceRegistrationViewModel> logger,
            IToasterHandler toasterHandler,
            DriverStoreViewModel deviceStoreViewModel,
            IRealtimeMonitoringViewModel realtimeMonitoringViewModel,
            IResourceManager resourceManager,
            IBMSDeviceTcpComFactory deviceTcpComFactory,
            IDeviceService deviceHttpService,
            ICustomerService customerHttpService,
            IOptions<Localization> localizationOptions,
            IOptions<DeviceTcp> deviceTcpOptions) : base(resourceManager)
        {
            this.logger = logger;
            this.toasterHandler = toasterHandler;
            DriverStoreViewModel = deviceStoreViewModel;
            this.realtimeMonitoringViewModel = realtimeMonitoringViewModel;
            this.deviceTcpComFactory = deviceTcpComFactory;
            this.deviceHttpService = deviceHttpService;
            this.customerHttpService = customerHttpService;
            this.localizationOptions = localizationOptions;
            this.deviceTcpOptions = deviceTcpOptions;
            ClsCommand = new DelegateCommand(ClsExecute);
            // Reading the serial is enabled only while the serial driver is active and open.
            // Registration needs the bms.role.admin permission and a form that passes validation.
            ReadSerialCommand = new DelegateCommand(ReadSerialExecute, () => DriverStoreViewModel.IsSerialDriverActiveAndOpen);
            RegistrationCommand = new PermissionCommand("bms.role.admin", RegistrationExecute, () => ValidationHelper.IsValid(this));
            // The country starts at the configured default, so it is already filled for validation
            // unless that setting is empty.
            AddressCountry = localizationOptions.Value.DefaultCountry;
        }

        public DriverStoreViewModel DriverStoreViewModel { get; }
        public ICommand ClsCommand { get; }
        public PermissionCommand RegistrationCommand { get; }
        public ICommand ReadSerialCommand { get; }

        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value); }
        public string BusyText { get => busyText; set => SetProperty(ref busyText, value); }

        [FieldId("Name"), RequiredProperty]
        public string? CustomerName { get => customerName; set => SetProperty(ref customerName, value); }

        [FieldId("Country"), RequiredProperty]
        public string? AddressCountry { get => addressCountry; set => SetProperty(ref addressCountry, value); }

        [FieldId("Zipcode"), RequiredProperty]
        public string? AddressZipCode { get => addressZipCode; set => SetProperty(ref addressZipCode, value); }

        [FieldId("City"), RequiredProperty]
        public string? AddressCity { get => addressCity; set => SetProperty(ref addressCity, value); }

        [FieldId("Street"), RequiredProperty]
        public string? AddressStreet { get => addressStreet; set => SetProperty(ref addressStreet, value); }

        [FieldId("Street kind"), RequiredProperty]
        public string? AddressStreetKind { get => addressStreetKind; set => SetProperty(ref addressStreetKind, value); }

        [FieldId("Number"), RequiredProperty]
        public string? AddressNumber { get => addressNumber; set => SetProperty(ref addressNumber, value); }

        [FieldId("Given name"), RequiredProperty]
        public string? ContactGivenName { get => contactGivenName; set => SetProperty(ref contactGivenName, value); }

        [FieldId("Family name"), RequiredProperty]
        public string? ContactFamilyName { get => contactFamilyName; set => SetProperty(ref contactFamilyName, value); }

        [FieldId("Email"), RequiredProperty, EmailAddress]
        public string? ContactEmail { get => contactEmail; set => SetProperty(ref contactEmail, value); }

        /// <summary>
        /// The number must start with + or 00, followed by 10 to 14 digits (1 to 5 prefix digits
        /// plus exactly 9). E.g. "+12345678901" has 11 digits and matches, while the same digits
        /// without + or 00 do not.
        /// </summary>
        [FieldId("Phone"), RequiredProperty, RegularExpression(@"^([+]|00)[0-9]{1,5}[0-9]{9}$")]
        public string? ContactPhone { get => contactPhone; set => SetProperty(ref contactPhone, value); }


        [FieldId("BMS S/N"), RequiredProperty]
        public string? DeviceSerialNumber { get => deviceSerialNumber; set => SetProperty(ref deviceSerialNumber, value); }


        /// <summary>
        /// Every property change re-queries RegistrationCommand's CanExecute, so the command tracks
        /// the form's validation state while fields are edited.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);
            RegistrationCommand.RaiseCanExecuteChanged();
        }

        private void ClsExecute()
        {
            // Country goes back to the configured default rather than null, matching the
            // constructor; every other field becomes null.
            CustomerName = null;
            AddressCountry = localizationOptions.Value.DefaultCountry;
            AddressZipCode = null;
            AddressCity = null;
            AddressStreet = null;
            AddressStreetKind = null;
            AddressNumber = null;
            ContactGivenName = null;
            ContactFamilyName = null;
            ContactEmail = null;
            ContactPhone = null;
            DeviceSerialNumber = null;
        }

        private void ReadSerialExecute()
        {
            // Copies the product info already held by the realtime monitoring view model; nothing
            // is read from the device at this point.
            DeviceSerialNumber = realtimeMonitoringViewModel.BMSProductInfo;
        }

        /// <summary>
        /// Builds the request DTO directly from the form fields with no further checks; validity is
        /// enforced only through the command's CanExecute.
        /// </summary>
        private CustomerUpdateDto GetCustomer()
            => new CustomerUpdateDto
            {
                Name = CustomerName,
                Address = new AddressDto
                {
                    Country = AddressCountry,
                    ZipCode = AddressZipCode,
                    City = AddressCity,
                    Street = AddressStreet,
                    StreetKind = AddressStreetKind,
                    Number = AddressNumber
                },
                Contact = new ContactDto
                {
                    FamilyName = ContactFamilyName,
                    GivenName = ContactGivenName,
                    Email = ContactEmail,
                    Phone = ContactPhone
                }

            };

        /// <summary>
        /// Maps the server's customer to the device-side model, carrying only the name and address.
        /// </summary>
        private static Customer From(CustomerDto c)
            => new Customer
            {
                Name = c.Name,
                Address = From(c.Address)
            };

        private static Address? From(AddressDto? a)
        {
            if (a != null)
            {
                // ZipCode joins country and zip code, e.g. "HU" and "1234" give "HU1234". City is
                // filled from the DTO's CityDistrict.
                return new Address
                {
                    ZipCode = a.Country + a.ZipCode,
                    City = a.CityDistrict,
                    Street = a.Street,
                    StreetSuffix = a.StreetKind,
                    StreetNumber = a.Number
                };
            }

            return null;
        }

        /// <summary>
        /// Wraps the device certificate returned by the server as a single certificate of kind
        /// DEVICECOM.
        /// </summary>
        private static Certificates CertsFrom(string cert)
            => new Certificates
            {
                Certificate = new List<Certificate>
                {
                    new Certificate { Kind = "DEVICECOM", PublicKey = cert }
                }
            };

        private void RegistrationExecute()
        {
            // Runs off the calling thread, so the command returns at once and progress is reported
            // only through BusyText and IsBusy.
            Task.Run(async () =>
            {
                BusyText = GetResourceSafe("Connecting to device");
                IsBusy = true;

                try
                {
                    IBMSDeviceTcpProxy proxy = deviceTcpComFactory.GetTcpProxy(deviceTcpOptions.Value.Host, deviceTcpOptions.Value.Port);
                    
                    // Disposes the proxy when the try block ends, before any catch or finally code
                    // runs.
                    using var _ = proxy;

                    // The client certificate is decoded from the base64 Cert option with no
                    // password, and its key is persisted.
                    await proxy.OpenAsync(new X509Certificate2(Convert.FromBase64String(deviceTcpOptions.Value.Cert), (string?)null, X509KeyStorageFlags.PersistKeySet));

                    // Only a device in state NONE may be registered. Any other state aborts with a
                    // localized message, which becomes the error toast text.
                    if ((await proxy.PingAsync()).DeviceState != DeviceState.NONE)
                    {
                        throw new Exception(GetResourceSafe("The device is already registered"));
                    }

                    BusyText = GetResourceSafe("Generating keypair");
                    // The key pair comes from the device before the server call, because its Value
                    // is sent in the registration request.
                    var keyPair = await proxy.GenerateKeyPairAsync();

                    BusyText = GetResourceSafe("Server communication");
                    // The customer is created or updated first, because the device registration
                    // call needs the customer's Id.
                    var customer = await customerHttpService.CreateOrUpdateAsync(GetCustomer());
                    var registrationData = await deviceHttpService.RegistrationAsync(DeviceSerialNumber!, customer.Id, keyPair.Value);

                    BusyText = GetResourceSafe("Starting registration");
                    // When the server returns no SetupDate, the current time is sent instead.
                    await proxy.StartRegistrationAsync(registrationData.SerialNumber!,
                        registrationData.SetupDate!.GetValueOrDefault(DateTimeOffset.Now),
                        From(registrationData.Customer!),
                        CertsFrom(registrationData.DeviceCert!));

                    toasterHandler.Show(GetResourceSafe("Registration"), GetResourceSafe("Operation success"), ToastTypes.Success);
                }
                catch (Exception ex)
                {
                    // A failure in any step, including the state check, is logged in full and
                    // shown as an error toast carrying the exception message.
                    logger.LogError(ex.ToString());
                    toasterHandler.Show(GetResourceSafe("Registration") + " " + GetResourceSafe("error"), ex.Message, ToastTypes.Error);
                }
                finally
                {
                    // Cleared on success and on failure alike, so the busy indicator does not stay
                    // on after the task ends.
                    IsBusy = false;
                }
            });
        }

    }
}
