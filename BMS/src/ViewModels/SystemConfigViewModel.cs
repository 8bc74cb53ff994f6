/*
 * Backs a battery configuration screen. Each editable Selected… property is validated through its
 * attributes, and a matching command sends that value through IBatteryService to the battery at
 * realtimeMonitoringViewModel.Address, or through IBatteryInverterService to an inverter on a
 * serial port. Each setter re-raises the CanExecute of the command that reads it, so that
 * command's enabled state follows the ValidationHelper check. Every Execute method goes through
 * MethodExecute, which runs the device call on a thread-pool task and reports the outcome as a
 * toast, logging any failure. Read commands write the device's answers back into the same
 * properties, and activation is forwarded to the owned DriverStoreViewModel.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.Logic.Services;
using BMS.MVVM;
using BMS.MVVM.Interfaces;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BMS.ViewModels
{
    /// <summary>
    /// IDataErrorInfo is implemented explicitly. Both members hand this instance to
    /// ValidationHelper, and the indexer also passes the queried property name, so the error text
    /// comes from the same helper the command predicates call.
    /// </summary>
    internal class SystemConfigViewModel : LocalizedViewModel, ISystemConfigViewModel, IDataErrorInfo
    {
        private readonly ILogger logger;
        private readonly IRealtimeMonitoringViewModel realtimeMonitoringViewModel;
        private readonly IBatteryService batteryService;
        private readonly IBatteryInverterService batteryInverterService;
        private readonly IToasterHandler toasterHandler;

        string IDataErrorInfo.Error => ValidationHelper.GetDataErrorInfo(this);

        string IDataErrorInfo.this[string columnName] => ValidationHelper.GetDataErrorInfo(this, columnName);

        public SystemConfigViewModel(
            ILogger<SystemConfigViewModel> logger,
            IResourceManager resourceManager,
            IOptions<Parameters> parameters,
            IRealtimeMonitoringViewModel realtimeMonitoringViewModel,
            DriverStoreViewModel driverStoreViewModel,
            IBatteryService batteryService,
            IBatteryInverterService batteryInverterService,
            IToasterHandler toasterHandler) : base(resourceManager)
        {
            this.logger = logger;
            DriverStoreViewModel = driverStoreViewModel;
            this.realtimeMonitoringViewModel = realtimeMonitoringViewModel;
            this.batteryService = batteryService;
            this.batteryInverterService = batteryInverterService;
            this.toasterHandler = toasterHandler;

            // Each ParamSetting is looked up with nameof the property, so renaming one of these
            // properties also changes the key string passed along with the Parameters options.
            VoltageReference = ParamSetting.Get(parameters, nameof(VoltageReference), new decimal(2000), new decimal(5000), decimal.One);
            TotalVoltage = ParamSetting.Get(parameters, nameof(TotalVoltage), new decimal(20000), new decimal(65000), decimal.One);
            ChgCurrent = ParamSetting.Get(parameters, nameof(ChgCurrent), new decimal(1000), new decimal(60000), decimal.One);
            ZeroCurrent = ParamSetting.Get(parameters, nameof(ZeroCurrent), new decimal(30000), new decimal(60000), decimal.One);
            DsgCurrent = ParamSetting.Get(parameters, nameof(DsgCurrent), new decimal(1000), new decimal(60000), decimal.One);
            DesignCapacity = ParamSetting.Get(parameters, nameof(DesignCapacity), new decimal(1000), new decimal(600000), decimal.One);
            RemainCapacity = ParamSetting.Get(parameters, nameof(RemainCapacity), decimal.Zero, new decimal(600000), decimal.One);
            FullCapacity = ParamSetting.Get(parameters, nameof(FullCapacity), new decimal(1000), new decimal(600000), decimal.One);
            BatteryCycle = ParamSetting.Get(parameters, nameof(BatteryCycle), decimal.Zero, new decimal(65535), decimal.One);
            // The offered cell counts run downward from 16: i = 0..11 gives 16 - i, which is 16,
            // 15, … down to 5, twelve entries in all.
            CellNumberValues = new List<byte>(Enumerable.Range(0, 12).Select(i => Convert.ToByte(16 - i)));
            // Range(75, 22) yields 75 through 96 inclusive (75 + 22 - 1), which are the offered
            // gap-charge threshold values.
            GapChargeTresholdValues = new List<byte>(Enumerable.Range(75, 22).Select(i => Convert.ToByte(i)));
            // This generic overload returns the value list itself and fills defaultStartCurrent
            // through its out parameter. That assignment has to happen here because the field is
            // readonly and can only be set in the constructor.
            StartCurrentValues = ParamSetting.Get<SystemConfigViewModel, short>(parameters, nameof(SelectedStartCurrent), 5, 100, 1, 11, out defaultStartCurrent);
            // Holds every defined BatteryInverterType, in the order Enum.GetValues returns them
            // (sorted by underlying value).
            InverterTypeValues = new List<BatteryInverterType>(Enum.GetValues(typeof(BatteryInverterType)).OfType<BatteryInverterType>());

            // Each command's predicate checks only the property or properties its Execute method
            // reads, and each of those properties raises that command's CanExecuteChanged from its
            // setter. A new command needs both sides wired, or its enabled state will not follow
            // edits.
            VrefCalibrationCommand = new PermissionCommand("bms.role.operator", VrefCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedVref)));
            PackVoltageCalibrationCommand = new PermissionCommand("bms.role.operator", PackVoltageCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedPackVoltage)));
            ChgCurrentCalibrationCommand = new PermissionCommand("bms.role.operator", ChgCurrentCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedChgCurrent)));
            // Reset commands take no predicate because they send a fixed zero Amper rather than a
            // property value.
            ChgCurrentResetCommand = new PermissionCommand("bms.role.operator", ChgCurrentResetExecute);
            ZeroCurrentCalibrationCommand = new PermissionCommand("bms.role.operator", ZeroCurrentCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedZeroCurrent)));
            ZeroCurrentResetCommand = new PermissionCommand("bms.role.operator", ZeroCurrentResetExecute);
            DsgCurrentCalibrationCommand = new PermissionCommand("bms.role.operator", DsgCurrentCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedDsgCurrent)));
            DsgCurrentResetCommand = new PermissionCommand("bms.role.operator", DsgCurrentResetExecute);
            CellNumberCalibrationCommand = new PermissionCommand("bms.role.operator", CellNumberCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedCellNumber)));
            StartCurrentCalibrationCommand = new PermissionCommand("bms.role.operator", StartCurrentCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedStartCurrent)));
            // The read commands are plain DelegateCommands with no role string, while the write
            // and calibrate commands are PermissionCommands.
            StartCurrentReadCommand = new DelegateCommand(StartCurrentReadExecute);
            GapChargeTresholdCalibrationCommand = new PermissionCommand("bms.role.operator", GapChargeTresholdCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedGapChargeTreshold)));
            ReadCapacityCommand = new DelegateCommand(ReadCapacityExecute);
            // Capacity is written in one call, so this command needs all three capacity fields to
            // pass validation at once.
            WriteCapacityCommand = new PermissionCommand("bms.role.operator", WriteCapacityExecute, () => ValidationHelper.IsValid(this, nameof(SelectedDesignCapacity)) && ValidationHelper.IsValid(this, nameof(SelectedRemainCapacity)) && ValidationHelper.IsValid(this, nameof(SelectedFullCapacity)));
            BatteryCycleCalibrationCommand = new PermissionCommand("bms.role.operator", BatteryCycleCalibrationExecute, () => ValidationHelper.IsValid(this, nameof(SelectedBatteryCycle)));
            WriteBMSSerialNumberCommand = new PermissionCommand("bms.role.operator", WriteBMSSerialNumberExecute, () => ValidationHelper.IsValid(this, nameof(SelectedBMSSerialNumber)));
            WritePackSerialNumberCommand = new PermissionCommand("bms.role.operator", WritePackSerialNumberExecute, () => ValidationHelper.IsValid(this, nameof(SelectedPackSerialNumber)));
            // Reading the inverter type needs only a port, while writing also needs a selected
            // type.
            ReadInverterTypeCommand = new DelegateCommand(ReadInverterTypeExecute, () => ValidationHelper.IsValid(this, nameof(SelectedInverterSerialPort)));
            // This is the only command built with "bms.role.admin" instead of the operator role
            // string.
            WriteInverterTypeCommand = new PermissionCommand("bms.role.admin", WriteInverterTypeExecute, () => ValidationHelper.IsValid(this, nameof(SelectedInverterSerialPort)) && ValidationHelper.IsValid(this, nameof(SelectedInverterType)));
        }

        /// <summary>
        /// Base activation runs before the driver store is activated, and OnDeactivatedCore undoes
        /// the two steps in reverse order.
        /// </summary>
        protected override void OnActivatedCore()
        {
            base.OnActivatedCore();
            DriverStoreViewModel.OnActivated();
        }

        protected override void OnDeactivatedCore()
        {
            DriverStoreViewModel.OnDeactivated();
            base.OnDeactivatedCore();
        }

        #region Properties

        public DriverStoreViewModel DriverStoreViewModel { get; }

        internal ParamSetting VoltageReference { get; }
        internal ParamSetting TotalVoltage { get; }
        internal ParamSetting ChgCurrent { get; }
        internal ParamSetting ZeroCurrent { get; }
        internal ParamSetting DsgCurrent { get; }
        internal ParamSetting DesignCapacity { get; }
        internal ParamSetting RemainCapacity { get; }
        internal ParamSetting FullCapacity { get; }
        internal ParamSetting BatteryCycle { get; }
        public IList<byte> CellNumberValues { get; }
        public IList<short> StartCurrentValues { get; }
        public IList<byte> GapChargeTresholdValues { get; }
        public IList<BatteryInverterType> InverterTypeValues { get; }

        public PermissionCommand VrefCalibrationCommand { get; }
        public PermissionCommand PackVoltageCalibrationCommand { get; }
        public PermissionCommand ChgCurrentCalibrationCommand { get; }
        public PermissionCommand ChgCurrentResetCommand { get; }
        public PermissionCommand ZeroCurrentCalibrationCommand { get; }
        public PermissionCommand ZeroCurrentResetCommand { get; }
        public PermissionCommand DsgCurrentCalibrationCommand { get; }
        public PermissionCommand DsgCurrentResetCommand { get; }
        public PermissionCommand CellNumberCalibrationCommand { get; }
        public PermissionCommand StartCurrentCalibrationCommand { get; }
        public DelegateCommand StartCurrentReadCommand { get; }
        public PermissionCommand GapChargeTresholdCalibrationCommand { get; }
        public DelegateCommand ReadCapacityCommand { get; }
        public PermissionCommand WriteCapacityCommand { get; }
        public PermissionCommand BatteryCycleCalibrationCommand { get; }
        public PermissionCommand WriteBMSSerialNumberCommand { get; }
        public PermissionCommand WritePackSerialNumberCommand { get; }
        public DelegateCommand ReadInverterTypeCommand { get; }
        public PermissionCommand WriteInverterTypeCommand { get; }

        /// <summary>
        /// The value is nullable so the field can be empty. The Execute lambdas dereference it with
        /// ! and rely on the command predicate having passed.
        /// </summary>
        [FieldId("Vref")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateVrefRange))]
        public ushort? SelectedVref
        {
            get => selectedVref;
            // SetProperty is handed the command's RaiseCanExecuteChanged as its callback, so the
            // calibrate command is re-queried after edits to this value.
            set => SetProperty(ref selectedVref, value, nameof(SelectedVref), VrefCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedVref;

        [FieldId("Pack Voltage")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidatePackVoltage))]
        public ushort? SelectedPackVoltage
        {
            get => selectedPackVoltage;
            set => SetProperty(ref selectedPackVoltage, value, nameof(SelectedPackVoltage), PackVoltageCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedPackVoltage;

        [FieldId("CHG Current")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateChgCurrent))]
        public ushort? SelectedChgCurrent
        {
            get => selectedChgCurrent;
            set => SetProperty(ref selectedChgCurrent, value, nameof(SelectedChgCurrent), ChgCurrentCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedChgCurrent;

        [FieldId("Zero Current")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateZeroCurrent))]
        public ushort? SelectedZeroCurrent
        {
            get => selectedZeroCurrent;
            set => SetProperty(ref selectedZeroCurrent, value, nameof(SelectedZeroCurrent), ZeroCurrentCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedZeroCurrent;

        [FieldId("DSG Current")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateDsgCurrent))]
        public ushort? SelectedDsgCurrent
        {
            get => selectedDsgCurrent;
            set => SetProperty(ref selectedDsgCurrent, value, nameof(SelectedDsgCurrent), DsgCurrentCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedDsgCurrent;

        /// <summary>
        /// There is no CustomValidation here, so among the attributes only RequiredProperty
        /// constrains this value. CellNumberValues supplies the offered choices.
        /// </summary>
        [FieldId("Cell Number")]
        [RequiredProperty]
        public byte? SelectedCellNumber
        {
            get => selectedCellNumber;
            set => SetProperty(ref selectedCellNumber, value, nameof(SelectedCellNumber), CellNumberCalibrationCommand.RaiseCanExecuteChanged);
        }
        private byte? selectedCellNumber;

        [FieldId("Start Current")]
        [RequiredProperty]
        public short? SelectedStartCurrent
        {
            get => selectedStartCurrent;
            set => SetProperty(ref selectedStartCurrent, value, nameof(SelectedStartCurrent), StartCurrentCalibrationCommand.RaiseCanExecuteChanged);
        }
        private short? selectedStartCurrent;

        [FieldId("Gap Charge Treshold")]
        [RequiredProperty]
        public byte? SelectedGapChargeTreshold
        {
            get => selectedGapChargeTreshold;
            set => SetProperty(ref selectedGapChargeTreshold, value, nameof(SelectedGapChargeTreshold), GapChargeTresholdCalibrationCommand.RaiseCanExecuteChanged);
        }
        private byte? selectedGapChargeTreshold;

        [FieldId("Design Capacity")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateDesignCapacity))]
        public int? SelectedDesignCapacity
        {
            get => selectedDesignCapacity;
            set => SetProperty(ref selectedDesignCapacity, value, nameof(SelectedDesignCapacity), WriteCapacityCommand.RaiseCanExecuteChanged);
        }
        private int? selectedDesignCapacity;

        [FieldId("Remain Capacity")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateRemainCapacity))]
        public int? SelectedRemainCapacity
        {
            get => selectedRemainCapacity;
            set => SetProperty(ref selectedRemainCapacity, value, nameof(SelectedRemainCapacity), WriteCapacityCommand.RaiseCanExecuteChanged);
        }
        private int? selectedRemainCapacity;

        [FieldId("Full Capacity")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateFullCapacity))]
        public int? SelectedFullCapacity
        {
            get => selectedFullCapacity;
            set => SetProperty(ref selectedFullCapacity, value, nameof(SelectedFullCapacity), WriteCapacityCommand.RaiseCanExecuteChanged);
        }
        private int? selectedFullCapacity;

        [FieldId("Battery Cycle")]
        [RequiredProperty]
        [CustomValidation(typeof(SystemConfigViewModelValidator), nameof(SystemConfigViewModelValidator.ValidateBatteryCycle))]
        public ushort? SelectedBatteryCycle
        {
            get => selectedBatteryCycle;
            set => SetProperty(ref selectedBatteryCycle, value, nameof(SelectedBatteryCycle), BatteryCycleCalibrationCommand.RaiseCanExecuteChanged);
        }
        private ushort? selectedBatteryCycle;

        /// <summary>
        /// StringLength allows 10 to 20 characters, and WriteBMSSerialNumberExecute pads the value
        /// to exactly 20.
        /// </summary>
        [FieldId("BMS S/N")]
        [RequiredProperty]
        [StringLength(20, MinimumLength = 10)]
        public string SelectedBMSSerialNumber
        {
            get => selectedBMSSerialNumber;
            set => SetProperty(ref selectedBMSSerialNumber, value, nameof(SelectedBMSSerialNumber), WriteBMSSerialNumberCommand.RaiseCanExecuteChanged);
        }
        private string selectedBMSSerialNumber;

        [FieldId("Pack S/N")]
        [RequiredProperty]
        [StringLength(20, MinimumLength = 10)]
        public string SelectedPackSerialNumber
        {
            get => selectedPackSerialNumber;
            set => SetProperty(ref selectedPackSerialNumber, value, nameof(SelectedPackSerialNumber), WritePackSerialNumberCommand.RaiseCanExecuteChanged);
        }
        private string selectedPackSerialNumber;

        /// <summary>
        /// Changing either the port or the inverter type refreshes both inverter commands, because
        /// WriteInverterTypeCommand depends on both values and ReadInverterTypeCommand on the port.
        /// </summary>
        [FieldId("Port")]
        [RequiredProperty]
        public string SelectedInverterSerialPort
        {
            get => selectedInverterSerialPort;
            set => SetProperty(ref selectedInverterSerialPort, value, nameof(SelectedInverterSerialPort), InverterCommandsRaiseCanExecuteChanged);
        }
        private string selectedInverterSerialPort;

        [FieldId("Inverter")]
        [RequiredProperty]
        public BatteryInverterType? SelectedInverterType
        {
            get => selectedInverterType;
            set => SetProperty(ref selectedInverterType, value, nameof(SelectedInverterType), InverterCommandsRaiseCanExecuteChanged);
        }
        private BatteryInverterType? selectedInverterType;

        private void InverterCommandsRaiseCanExecuteChanged()
        {
            ReadInverterTypeCommand.RaiseCanExecuteChanged();
            WriteInverterTypeCommand.RaiseCanExecuteChanged();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns at once because the action runs inside Task.Run, so the calling thread is not
        /// held during device I/O. On success it shows a toast titled "&lt;property&gt;
        /// &lt;method&gt;" with the localized "Operation success" text. Any exception is logged in
        /// full and its Message is shown in an error toast, so nothing escapes the task. Example:
        /// if the resources return the keys unchanged, a successful Vref calibration is titled
        /// "Vref calibration".
        /// </summary>
        private void MethodExecute(string propertyName, string method, Action action)
        {
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    action();
                    toasterHandler.Show($"{propertyName} {method}", GetResourceSafe("Operation success"), ToastTypes.Success);
                }
                catch (Exception e)
                {
                    logger.LogError($"{e}");
                    toasterHandler.Show($"{propertyName} {method} {GetResourceSafe("error")}", $"{e.Message}", ToastTypes.Error);
                }
            });
        }

        /// <summary>
        /// Calibrate and reset differ only in the localized verb passed to MethodExecute as the
        /// toast's method text.
        /// </summary>
        private void CalibrateExecute(string propertyName, Action calibrationAction) => MethodExecute(propertyName, GetResourceSafe("calibration"), calibrationAction);

        private void ResetExecute(string propertyName, Action resetAction) => MethodExecute(propertyName, GetResourceSafe("reset"), resetAction);

        /// <summary>
        /// If SelectedVref were null, .Value would throw InvalidOperationException inside the task,
        /// and MethodExecute would turn it into an error toast. Address is read when the task runs,
        /// not when the command fires.
        /// </summary>
        private void VrefCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Vref"),
                () => batteryService.CalibrateVref(realtimeMonitoringViewModel.Address, new MilliVoltage(SelectedVref!.Value)));

        /// <summary>
        /// The entered value goes into MilliVoltage without scaling, as with Vref.
        /// </summary>
        private void PackVoltageCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Pack Voltage"),
                () => batteryService.CalibratePackVoltage(realtimeMonitoringViewModel.Address, new MilliVoltage(SelectedPackVoltage!.Value)));

        /// <summary>
        /// The value is cast to decimal first and then divided by 1000, so 1500 becomes Amper 1.5.
        /// Plain integer division would give 1 instead.
        /// </summary>
        private void ChgCurrentCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("CHG Current"),
                () => batteryService.CalibrateCHGCurrent(realtimeMonitoringViewModel.Address, new Amper((decimal)SelectedChgCurrent!.Value / 1000)));

        /// <summary>
        /// Reset reuses the calibration call with Amper zero and is reported with the "reset" verb.
        /// </summary>
        private void ChgCurrentResetExecute()
            => ResetExecute(
                GetResourceSafe("CHG Current"),
                () => batteryService.CalibrateCHGCurrent(realtimeMonitoringViewModel.Address, new Amper(decimal.Zero)));

        /// <summary>
        /// Scaled the same way as the charge current, so 30000 is sent as Amper 30.
        /// </summary>
        private void ZeroCurrentCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Zero Current"),
                () => batteryService.CalibrateZeroCurrent(realtimeMonitoringViewModel.Address, new Amper((decimal)SelectedZeroCurrent!.Value / 1000)));

        private void ZeroCurrentResetExecute()
            => ResetExecute(
                GetResourceSafe("Zero Current"),
                () => batteryService.CalibrateZeroCurrent(realtimeMonitoringViewModel.Address, new Amper(decimal.Zero)));

        /// <summary>
        /// Scaled the same way as the charge current, so 2500 is sent as Amper 2.5.
        /// </summary>
        private void DsgCurrentCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("DSG Current"),
                () => batteryService.CalibrateDSGCurrent(realtimeMonitoringViewModel.Address, new Amper((decimal)SelectedDsgCurrent!.Value / 1000)));

        private void DsgCurrentResetExecute()
            => ResetExecute(
                GetResourceSafe("DSG Current"),
                () => batteryService.CalibrateDSGCurrent(realtimeMonitoringViewModel.Address, new Amper(decimal.Zero)));

        /// <summary>
        /// The chosen byte is passed unchanged to SetNumberOfBatteryStrings.
        /// </summary>
        private void CellNumberCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Cell Number"),
                () => batteryService.SetNumberOfBatteryStrings(realtimeMonitoringViewModel.Address, SelectedCellNumber!.Value));

        /// <summary>
        /// Set once in the constructor through the out parameter of ParamSetting.Get.
        /// </summary>
        private readonly short defaultStartCurrent;
        /// <summary>
        /// Unlike the charge, zero and discharge currents, the start current goes to Amper without
        /// dividing by 1000, so 50 becomes Amper 50.
        /// </summary>
        private void StartCurrentCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Start Current"),
                () => batteryService.SetCurrentLimiting(realtimeMonitoringViewModel.Address, new Amper(SelectedStartCurrent!.Value)));

        /// <summary>
        /// Reads the limit back and assigns it to SelectedStartCurrent, whose setter passes
        /// StartCurrentCalibrationCommand's refresh to SetProperty. A null result, or a value
        /// outside the short range, makes .Value or Convert.ToInt16 throw, and that surfaces as an
        /// error toast. For a fractional decimal or double, Convert.ToInt16 rounds to the nearest
        /// even integer, so 2.5 becomes 2.
        /// </summary>
        private void StartCurrentReadExecute()
            => MethodExecute(
                GetResourceSafe("Start Current"),
                GetResourceSafe("read"),
                () => SelectedStartCurrent = Convert.ToInt16(batteryService.GetCurrentLimiting(realtimeMonitoringViewModel.Address)!.Value.Value));

        /// <summary>
        /// The threshold byte is passed unchanged to SetCapacityReleasePercentage.
        /// </summary>
        private void GapChargeTresholdCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Gap Charge Treshold"),
                () => batteryService.SetCapacityReleasePercentage(realtimeMonitoringViewModel.Address, SelectedGapChargeTreshold!.Value));

        /// <summary>
        /// Converts each capacity in the response with ToMilliAH and stores the three results, and
        /// their setters refresh WriteCapacityCommand. An exception from the call or a null
        /// response ends up as an error toast.
        /// </summary>
        private void ReadCapacityExecute()
            => MethodExecute(
                GetResourceSafe("Capacity"),
                GetResourceSafe("read"),
                () =>
                {
                    var response = batteryService.GetPackCapacityInformation(realtimeMonitoringViewModel.Address);
                    SelectedDesignCapacity = response.PackDesignCapacity.ToMilliAH();
                    SelectedRemainCapacity = response.PackRemainingCapacity.ToMilliAH();
                    SelectedFullCapacity = response.PackFullCapacity.ToMilliAH();
                });

        /// <summary>
        /// The argument order is remain, full, design. Each int is divided by 1000m into a decimal,
        /// so 25000 becomes Capacity 25.
        /// </summary>
        private void WriteCapacityExecute()
            => MethodExecute(
                GetResourceSafe("Capacity"),
                GetResourceSafe("write"),
                () => batteryService.SetPackCapacityInformation(realtimeMonitoringViewModel.Address, new Capacity(SelectedRemainCapacity!.Value / 1000m), new Capacity(SelectedFullCapacity!.Value / 1000m), new Capacity(SelectedDesignCapacity!.Value / 1000m)));

        /// <summary>
        /// The cycle count is passed to SetChargeDischargeCycle unchanged as a ushort.
        /// </summary>
        private void BatteryCycleCalibrationExecute()
            => CalibrateExecute(
                GetResourceSafe("Battery Cycle"),
                () => batteryService.SetChargeDischargeCycle(realtimeMonitoringViewModel.Address, SelectedBatteryCycle!.Value));

        /// <summary>
        /// Pads with spaces to 20 characters, the StringLength maximum, so a 12-character serial
        /// gets 8 trailing spaces and a 20-character one passes unchanged.
        /// </summary>
        private void WriteBMSSerialNumberExecute()
            => MethodExecute(
                GetResourceSafe("BMS S/N"),
                GetResourceSafe("write"),
                () => batteryService.SetBMSProductInformation(realtimeMonitoringViewModel.Address, SelectedBMSSerialNumber!.PadRight(20, ' ')));

        /// <summary>
        /// Uses the same 20-character space padding as the BMS serial number.
        /// </summary>
        private void WritePackSerialNumberExecute()
            => MethodExecute(
                GetResourceSafe("PACK S/N"),
                GetResourceSafe("write"),
                () => batteryService.SetPackProductInformation(realtimeMonitoringViewModel.Address, SelectedPackSerialNumber!.PadRight(20, ' ')));

        /// <summary>
        /// The port and a fixed 9600 baud are set on the injected service before each call, because
        /// read and write share that service's settings. The returned InverterType is stored in
        /// SelectedInverterType, and its setter refreshes both inverter commands.
        /// </summary>
        private void ReadInverterTypeExecute()
            => MethodExecute(
                GetResourceSafe("Inverter Type"),
                GetResourceSafe("read"),
                () =>
                {
                    batteryInverterService.Port = SelectedInverterSerialPort;
                    batteryInverterService.BaudRate = 9600;
                    SelectedInverterType = batteryInverterService.ReadInverterType().InverterType;
                });

        /// <summary>
        /// Uses the same port and baud setup as the read before writing the selected type.
        /// </summary>
        private void WriteInverterTypeExecute()
            => MethodExecute(
                GetResourceSafe("Inverter Type"),
                GetResourceSafe("write"),
                () =>
                {
                    batteryInverterService.Port = SelectedInverterSerialPort;
                    batteryInverterService.BaudRate = 9600;
                    batteryInverterService.WriteInverterType(SelectedInverterType!.Value, 1);
                });
        #endregion
    }
}
