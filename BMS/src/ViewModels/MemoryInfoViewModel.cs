/*
 * Backs a screen for a battery device's stored history and clock. It reads and sets the device
 * time, clears the stored history, reads a chosen range of history records into a bound list,
 * stops a running read, and exports the list to an .xlsx file. Every device call goes through
 * batteryService, uses the address held by realtimeMonitoringViewModel at the moment of the call,
 * runs on a thread-pool task and reports its outcome as a toast. The IsReading flag, together with
 * validation of the range fields, decides whether ReadCommand and PauseCommand are enabled.
 * XlsxPackInfoWriter turns the same column list the grid uses into the spreadsheet layout.
 */
using BMS.Logic.Models;
using BMS.MVVM.Interfaces;
using BMS.MVVM.Models;
using BMS.MVVM.ViewModels;
using BMS.MVVM;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Ixledex.FileWriter;
using Ixledex.FileWriter.Implementations;
using Ixledex.XlsX.Models;
using BMS.Logic.Interfaces;

namespace BMS.ViewModels
{
    /// <summary>
    /// Validation errors for the view are produced by ValidationHelper for this object. The same
    /// helper decides whether ReadCommand may run.
    /// </summary>
    internal class MemoryInfoViewModel : LocalizedViewModel, IMemoryInfoViewModel, IDataErrorInfo
    {
        private readonly ILogger logger;
        /// <summary>
        /// Used only for its Address, which is read again on every device call, so a changed
        /// address applies to the next command.
        /// </summary>
        private readonly IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
        private readonly IBatteryService batteryService;
        private readonly IToasterHandler toasterHandler;
        private PackInformationModel selectedItem;
        private DateTime? dateTime;
        private ushort rangeFrom;
        private ushort rangeTo;
        /// <summary>
        /// Set to true inside the read task and back to false in its finally block. Its setter
        /// refreshes both command states.
        /// </summary>
        private bool isReading;
        private bool isPaused;
        private bool toBottom;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);
        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        /// <summary>
        /// Column order here is the grid order. The same list is handed to XlsxPackInfoWriter, so
        /// the exported sheet has the same headers and order.
        /// </summary>
        public IList<IColumn<PackInformationModel>> Columns { get; }
        IEnumerable<IColumn> IMemoryInfoViewModel.Columns => Columns;
        /// <summary>
        /// Backed by an ObservableCollection for binding. The read loop posts each Clear and Add
        /// through UiHelper.Post instead of changing it from the background task.
        /// </summary>
        public IList<PackInformationModel> Items { get; }

        public DelegateCommand ReadDateTimeCommand { get; }
        public DelegateCommand WriteDateTimeCommand { get; }
        public DelegateCommand DeleteCommand { get; }
        public DelegateCommand ReadCommand { get; }
        public DelegateCommand SaveCommand { get; }
        public DelegateCommand PauseCommand { get; }
        public PackInformationModel SelectedItem { get => selectedItem; set => SetProperty(ref selectedItem, value); }

        public bool ToBottom
        {
            get => toBottom;
            set => SetProperty(ref toBottom, value);
        }

        /// <summary>
        /// Holds the last time value read back from the device. It is assigned from a background
        /// task.
        /// </summary>
        public DateTime? DateTime
        {
            get => dateTime;
            set => SetProperty(ref dateTime, value);
        }

        /// <summary>
        /// A 1-based record number limited to 1..65535. Its setter re-raises both range properties
        /// so the view re-checks the cross-field Compare rule on both fields whenever either
        /// changes.
        /// </summary>
        [FieldId("Range from")]
        [RangeProperty(typeof(ushort), "1", "65535")]
        [Compare(nameof(RangeTo), -1)]
        public ushort RangeFrom { get => rangeFrom; set => SetProperty(ref rangeFrom, value, () => RaisePropertiesChanged()); }

        [FieldId("Range to")]
        [RangeProperty(typeof(ushort), "1", "65535")]
        [Compare(nameof(RangeFrom), 1)]
        public ushort RangeTo { get => rangeTo; set => SetProperty(ref rangeTo, value, () => RaisePropertiesChanged()); }


        /// <summary>
        /// Changing this re-evaluates the commands: Read is disabled and Pause enabled while a read
        /// runs.
        /// </summary>
        public bool IsReading { get => isReading; set => SetProperty(ref isReading, value, () => RaisePropertiesChanged()); }
        public bool IsPaused { get => isPaused; set => SetProperty(ref isPaused, value, () => RaisePropertiesChanged()); }


        /// <summary>
        /// Builds the columns and commands, then sets the default range 1..2000. The range
        /// assignments must come after the commands exist, because their setters call
        /// RaisePropertiesChanged, which uses ReadCommand and PauseCommand.
        /// </summary>
        public MemoryInfoViewModel(ILogger<MemoryInfoViewModel> logger,
            IResourceManager resourceManager,
            IRealtimeMonitoringViewModel realtimeMonitoringViewModel,
            IBatteryService batteryService,
            IToasterHandler toasterHandler) : base(resourceManager)
        {
            this.logger = logger;
            this.realtimeMonitoringViewModel = realtimeMonitoringViewModel;
            this.batteryService = batteryService;
            this.toasterHandler = toasterHandler;
            // Headers are localized through GetResourceSafe. There are 32 columns: 11 pack-level
            // values, 15 cell voltages and 6 temperatures, with Temperature5 and Temperature6
            // shown as MOS_T and ENV_T.
            this.Columns = new List<IColumn<PackInformationModel>>()
            {
                new Column<PackInformationModel, int?>(GetResourceSafe("Nr."),i=>i.Index),
                new Column<PackInformationModel, DateTime?>(GetResourceSafe("DateTime"),i=>i.DateTime),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Pack Current(A)"),i=>i.PackCurrent),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Pack Voltage(V)"),i=>i.PackVoltage),
                new Column<PackInformationModel, int>(GetResourceSafe("Remain Capacity(mAH)"),i=>i.RemainCapacity),
                new Column<PackInformationModel, int>(GetResourceSafe("Full Capacity(mAH)"),i=>i.FullCapacity),
                new Column<PackInformationModel, int>(GetResourceSafe("Max Volt(mv)"),i=>i.MaxVoltage),
                new Column<PackInformationModel, int>(GetResourceSafe("Min Volt(mv)"),i=>i.MinVoltage),
                new Column<PackInformationModel, string>(GetResourceSafe("Alarm Type"),i=>i.AlarmStr),
                new Column<PackInformationModel, string>(GetResourceSafe("Protect Type"),i=>i.ProtectStr),
                new Column<PackInformationModel, string>(GetResourceSafe("Fault Type"),i=>i.FaultStr),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 1(mV)"),i=>i.CellVoltage1),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 2(mV)"),i=>i.CellVoltage2),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 3(mV)"),i=>i.CellVoltage3),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 4(mV)"),i=>i.CellVoltage4),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 5(mV)"),i=>i.CellVoltage5),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 6(mV)"),i=>i.CellVoltage6),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 7(mV)"),i=>i.CellVoltage7),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 8(mV)"),i=>i.CellVoltage8),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 9(mV)"),i=>i.CellVoltage9),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 10(mV)"),i=>i.CellVoltage10),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 11(mV)"),i=>i.CellVoltage11),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 12(mV)"),i=>i.CellVoltage12),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 13(mV)"),i=>i.CellVoltage13),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 14(mV)"),i=>i.CellVoltage14),
                new Column<PackInformationModel, int>(GetResourceSafe("Vcell 15(mV)"),i=>i.CellVoltage15),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 1(°C)"),i=>i.Temperature1),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 2(°C)"),i=>i.Temperature2),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 3(°C)"),i=>i.Temperature3),
                new Column<PackInformationModel, decimal>(GetResourceSafe("Tcell 4(°C)"),i=>i.Temperature4),
                new Column<PackInformationModel, decimal>(GetResourceSafe("MOS_T(°C)"),i=>i.Temperature5),
                new Column<PackInformationModel, decimal>(GetResourceSafe("ENV_T(°C)"),i=>i.Temperature6),
            };
            this.Items = new ObservableCollection<PackInformationModel>();
            this.ReadDateTimeCommand = new DelegateCommand(ReadDateTimeExecute);
            this.WriteDateTimeCommand = new DelegateCommand(WriteDateTimeExecute);
            // Read is allowed only when no read is running and both range fields pass validation,
            // which also keeps the ushort arithmetic in ReadExecute away from RangeFrom = 0.
            this.ReadCommand = new DelegateCommand(ReadExecute, () => !IsReading && ValidationHelper.IsValid(this, nameof(RangeFrom)) && ValidationHelper.IsValid(this, nameof(RangeTo)));
            this.PauseCommand = new DelegateCommand(PauseExecute, () => IsReading);
            this.DeleteCommand = new DelegateCommand(DeleteExecute);
            this.SaveCommand = new DelegateCommand(SaveExecute);
            RangeFrom = 1;
            RangeTo = 2000;
        }

        /// <summary>
        /// Raises both range names, not just the changed one, so a Compare error on the other field
        /// appears or clears at once. It then refreshes the enabled state of both commands.
        /// </summary>
        private void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(RangeFrom));
            RaisePropertyChanged(nameof(RangeTo));
            ReadCommand.RaiseCanExecuteChanged();
            PauseCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Fire-and-forget wrapper: the caller returns at once. A success toast is titled "name
        /// method". On any exception the full exception is logged and an error toast shows its
        /// message.
        /// </summary>
        private void MethodExecute(string propertyName, string method, Action action)
        {
            Task.Run(() =>
            {
                try
                {
                    action();
                    toasterHandler.Show(propertyName + " " + method, GetResourceSafe("Operation success"), ToastTypes.Success, false);
                }
                catch (Exception e)
                {
                    logger.LogError(e.ToString());
                    toasterHandler.Show(propertyName + " " + method + " " + GetResourceSafe("error"), e.Message, ToastTypes.Error, false);
                }
            });
        }

        private void ReadDateTimeExecute()
        {
            MethodExecute(GetResourceSafe("BMS datetime"), GetResourceSafe("read"), () =>
            {
                TimeResponse response = batteryService.GetBMSTimeDate(realtimeMonitoringViewModel.Address);
                DateTime = response.Value;
            });
        }

        private void WriteDateTimeExecute()
        {
            MethodExecute(GetResourceSafe("BMS datetime"), GetResourceSafe("write"), () =>
            {
                // Writes the PC's local clock, then reads the device time back, so DateTime shows
                // what the device actually stored.
                batteryService.SetBMSTimeDate(realtimeMonitoringViewModel.Address, System.DateTime.Now);
                TimeResponse response = batteryService.GetBMSTimeDate(realtimeMonitoringViewModel.Address);
                DateTime = response.Value;
            });
        }

        /// <summary>
        /// Replaced on each read. PauseExecute cancels whichever source is current, and the read
        /// loop polls this field before each record.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        private void ReadExecute()
        {
            cancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = cancellationTokenSource.Token;
            // The token is also passed to Task.Run, so if a cancel arrives before the task starts,
            // the body never runs and IsReading stays false.
            Task.Run(() =>
            {
                IsReading = true;
                try
                {
                    UiHelper.Post(() => { Items.Clear(); });
                    // Row numbers count the rows actually read, starting at 1 whatever the record
                    // address; with RangeFrom 5, record address 4 is shown as Nr. 1.
                    int index = 1;
                    // Converts the 1-based UI range to 0-based record addresses: 1..2000 reads
                    // addresses 0..1999 inclusive. At RangeTo 65535, to is 65534, so i stops at
                    // 65535 before the ushort increment could wrap to 0.
                    for (ushort i = (ushort)(RangeFrom - 1), to = (ushort)(RangeTo - 1); i <= to && !cancellationTokenSource.IsCancellationRequested; i++)
                    {
                        HistoryResponse response = batteryService.ReadHistory(realtimeMonitoringViewModel.Address, i);
                        // A record reporting no cells is taken as the end of stored history. The
                        // loop stops and the success toast still follows.
                        if (response.CellNumber < 1) { break; }
                        // model is a fresh local in each iteration, so each posted lambda adds its
                        // own record rather than the last one read.
                        PackInformationModel model = new PackInformationModel(index++, response);
                        UiHelper.Post(() => { Items.Add(model); });
                    }
                    // Shown also when the loop ended early through cancellation or the
                    // empty-record check.
                    toasterHandler.Show(GetResourceSafe("Memory info read"), GetResourceSafe("Operation success"), ToastTypes.Success, false);
                }
                catch (BatteryException e) when (e.Code == BatteryException.INVALID_MESSAGE_SIZE.Code)
                {
                    // The device answering with the invalid-message-size code ends the read as a
                    // success. Rows already added stay, and nothing is logged.
                    toasterHandler.Show(GetResourceSafe("Memory info read"), GetResourceSafe("Operation success"), ToastTypes.Success, false);
                }
                catch (Exception e)
                {
                    // Other failures are logged and reported. Rows read before the failure remain
                    // in Items.
                    logger.LogError(e.ToString());
                    toasterHandler.Show(GetResourceSafe("Memory info read") + " " + GetResourceSafe("error"), e.Message, ToastTypes.Error, false);
                }
                finally
                {
                    // Runs on success, on both catch paths and on unexpected errors, so the
                    // commands always re-enable.
                    IsReading = false;
                }
            }, token);
        }

        /// <summary>
        /// Stops the read rather than suspending it, and the toast appears before the loop sees the
        /// flag. A later Read clears Items and starts again from RangeFrom.
        /// </summary>
        private void PauseExecute()
        {
            cancellationTokenSource?.Cancel();
            toasterHandler.Show(GetResourceSafe("Memory info cancel"), GetResourceSafe("Operation success"), ToastTypes.Success, false);
        }

        /// <summary>
        /// Clears history on the device only. Rows already shown in Items are left unchanged.
        /// </summary>
        private void DeleteExecute()
        {
            MethodExecute(GetResourceSafe("Memory info"), GetResourceSafe("clear"), () =>
            {
                batteryService.ClearHistory(realtimeMonitoringViewModel.Address);
            });
        }

        private void SaveExecute()
        {
            // The default name carries the current time to the second. The dialog may replace it
            // through ref and returns false when the user cancels, in which case nothing is
            // written.
            string filename = $"bms_memoryinfo_{System.DateTime.Now:yyyy-MM-dd_HHmmss}.xlsx";
            if (!toasterHandler.SaveFileDialog("Excel file (*.xlsx)|*.xlsx", ref filename)) return;
            // Copies the rows on the calling thread, before the asynchronous write, so the export
            // works from a fixed set even if a read is adding rows meanwhile.
            List<PackInformationModel> items = new List<PackInformationModel>(Items);
            Task.Run(async () =>
            {
                try
                {
                    // The writer is built from Columns, so the sheet matches the grid. Its Content
                    // bytes are written with WriteAllBytesAsync, which overwrites an existing file
                    // of that name.
                    FileResponse content = await new XlsxPackInfoWriter(Columns).WriteAsync(items);
                    await File.WriteAllBytesAsync(filename, content.Content);
                    toasterHandler.Show(GetResourceSafe("Memory info save"), GetResourceSafe("Operation success"), ToastTypes.Success, false);
                }
                catch (Exception e)
                {
                    logger.LogError(e.ToString());
                    toasterHandler.Show(GetResourceSafe("Memory info save") + " " + GetResourceSafe("error"), e.Message, ToastTypes.Error, false);
                }
            });
        }
    }

    /// <summary>
    /// Adapts the view's column definitions to the settings list the base xlsx writer reads. Create
    /// is called once per column in the constructor, so the settings are fixed for the life of the
    /// writer.
    /// </summary>
    internal class XlsxPackInfoWriter : XlsxFileWriter<PackInformationModel>
    {
        private readonly List<IColumnSettings<PackInformationModel>> columnsSettings;

        public XlsxPackInfoWriter(IEnumerable<IColumn<PackInformationModel>> columns)
        {
            this.columnsSettings = new List<IColumnSettings<PackInformationModel>>(columns.Select(i => i.Create()));
        }

        public override List<IColumnSettings<PackInformationModel>> ColumnsSettings => columnsSettings;
    }
}
