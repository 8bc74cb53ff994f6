/*
 * Drives the firmware update screen. SearchCommand fills Items with the first page of firmware
 * records. UpdateCommand fetches the selected record in full, closes the serial connection held by
 * the driver store and configures the update service from the connection panel and the monitoring
 * screen. It then runs the transfer on a worker thread while Progress and ProgressText follow the
 * service's callback. Both commands log failures and report them as error toasts, and IsBusy keeps
 * a second update from starting while one runs.
 */
using BMS.Abstractions;
using BMS.Abstractions.Interfaces;
using BMS.Logic.Interfaces;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using Ixledex.ElasticSearch.Implementations;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BMS.ViewModels
{
    /// <summary>
    /// Lists the backend's firmware and sends the chosen image to the battery on the connection
    /// panel's port, showing the transfer's progress.
    /// </summary>
    class DeviceSoftwareUpdateViewModel : LocalizedViewModel, IDeviceSoftwareUpdateViewModel
    {
        private readonly ILogger<DeviceSoftwareUpdateViewModel> logger;
        private readonly IFirmwareService firmwareService;
        private readonly IBatteryUpdateService batteryUpdateService;
        private readonly IDriverStore driverStore;
        private readonly DriverStoreViewModel driverStoreViewModel;
        private readonly IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
        private readonly IToasterHandler toasterHandler;

        private IReadOnlyCollection<ElasticDto<FirmwareDto>> items;
        private ElasticDto<FirmwareDto> selectedItem;
        private bool isBusy;
        private int progress;
        private string progressText;

        public DeviceSoftwareUpdateViewModel(
            ILogger<DeviceSoftwareUpdateViewModel> logger,
            IFirmwareService firmwareService,
            IBatteryUpdateService batteryUpdateService,
            IDriverStore driverStore,
            DriverStoreViewModel driverStoreViewModel,
            IRealtimeMonitoringViewModel realtimeMonitoringViewModel,
            IToasterHandler toasterHandler,
            IResourceManager resourceManager)
            : base(resourceManager)
        {
            this.logger = logger;
            this.firmwareService = firmwareService;
            this.batteryUpdateService = batteryUpdateService;
            this.driverStore = driverStore;
            this.driverStoreViewModel = driverStoreViewModel;
            this.realtimeMonitoringViewModel = realtimeMonitoringViewModel;
            this.toasterHandler = toasterHandler;

            // Column headers are localized once, when the view model is built, and each column
            // reads its cell from the record's Source.
            Columns = new List<IColumn<ElasticDto<FirmwareDto>>>
            {
                new Column<ElasticDto<FirmwareDto>, double>(GetResourceSafe("Version"), f => f.Source.Version),
                new Column<ElasticDto<FirmwareDto>, string>(GetResourceSafe("File name"), f => f.Source.FileName),
                new Column<ElasticDto<FirmwareDto>, DateTimeOffset?>(GetResourceSafe("Valid from"), f => f.Source.ValidFrom),
                new Column<ElasticDto<FirmwareDto>, DateTimeOffset?>(GetResourceSafe("Valid to"), f => f.Source.ValidTo),
            };
            // Both commands need the operator role; the async work is started and not awaited, so
            // errors are handled inside the methods.
            SearchCommand = new PermissionCommand("bms.role.operator", () => _ = SearchAsync());
            // Enabled only with a selection and no update running; SelectedItem and IsBusy raise
            // CanExecuteChanged, so the button follows them.
            UpdateCommand = new PermissionCommand("bms.role.operator", () => _ = UpdateAsync(), () => SelectedItem != null && !IsBusy);
        }

        public IList<IColumn<ElasticDto<FirmwareDto>>> Columns { get; }
        /// <summary>
        /// The interface sees the same columns through the non-generic IColumn.
        /// </summary>
        IEnumerable<IColumn> IDeviceSoftwareUpdateViewModel.Columns => Columns;

        public PermissionCommand SearchCommand { get; }
        public PermissionCommand UpdateCommand { get; }

        public IReadOnlyCollection<ElasticDto<FirmwareDto>> Items { get => items; set => SetProperty(ref items, value); }

        public ElasticDto<FirmwareDto> SelectedItem { get => selectedItem; set => SetProperty(ref selectedItem, value, UpdateCommand.RaiseCanExecuteChanged); }

        public bool IsBusy { get => isBusy; set => SetProperty(ref isBusy, value, UpdateCommand.RaiseCanExecuteChanged); }

        /// <summary>
        /// From 0 to 100.
        /// </summary>
        public int Progress { get => progress; set => SetProperty(ref progress, value); }

        public string ProgressText { get => progressText; set => SetProperty(ref progressText, value); }

        private async Task SearchAsync()
        {
            try
            {
                // Fetches one page of up to 100 records, and the returned list replaces Items as a
                // whole.
                Items = (await firmwareService.SearchAsync(new FirmwareSearchParams { PageSize = 100 })).Items;
            }
            catch (Exception e)
            {
                logger.LogError(e.ToString());
                toasterHandler.Show(GetResourceSafe("Search") + " " + GetResourceSafe("error"), e.Message, ToastTypes.Error);
            }
        }

        private async Task UpdateAsync()
        {
            IsBusy = true;
            try
            {
                // The record is fetched again by Id, and its FileName and Raw are what the update
                // sends.
                var firmware = (await firmwareService.GetAsync(SelectedItem.Id)).Source;
                // The update takes the serial port for itself.
                if (driverStore.IsOpen())
                {
                    driverStore.Close();
                }
                // Port and baud rate are those chosen on the connection panel, and the address is
                // that of the monitoring screen, all read at the moment the update starts.
                batteryUpdateService.Port = driverStoreViewModel.SelectedPort;
                batteryUpdateService.BaudRate = driverStoreViewModel.SelectedBaudRate;
                batteryUpdateService.Address = realtimeMonitoringViewModel.Address;
                // Each report from the service goes straight into Progress and ProgressText for
                // the view.
                batteryUpdateService.ProgressCallback = (value, text) =>
                {
                    Progress = value;
                    ProgressText = text;
                };
                // Update is synchronous, so Task.Run keeps the UI thread free during the transfer;
                // the success toast shows only if it returns without throwing.
                await Task.Run(() => batteryUpdateService.Update(firmware.FileName, firmware.Raw));
                toasterHandler.Show(GetResourceSafe("Software update"), GetResourceSafe("Operation success"), ToastTypes.Success);
            }
            catch (Exception e)
            {
                logger.LogError(e.ToString());
                toasterHandler.Show(GetResourceSafe("Software update") + " " + GetResourceSafe("error"), e.Message, ToastTypes.Error);
            }
            finally
            {
                // Reset in finally, so a failed fetch or transfer still enables the command again.
                IsBusy = false;
            }
        }
    }
}
