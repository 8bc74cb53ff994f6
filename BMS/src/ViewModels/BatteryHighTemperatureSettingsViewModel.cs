/*
 * Edits a battery's high-temperature alarm, protect and release points for both charging and
 * discharging, along with sleep and cell-balancing settings, as one set of nullable selections.
 * The constructor builds each choice list and its default. Read pulls three device responses into
 * the selections, and Write sends them back as three calls in the same order. Clear and Default
 * first hand the six temperature values to the base class, then handle the four added here. A
 * change to any property raises notifications for all ten selections through the overridden
 * RaisePropertiesChanged.
 */
using BMS.MVVM;
using BMS.MVVM.Extensions;
using BMS.MVVM.ViewModels;
using System;
using System.Collections.Generic;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BMS.Logic.Interfaces;

namespace BMS.ViewModels
{
    /// <summary>
    /// Declares validation attributes for the six temperature selections under the view model's own
    /// property names. Each Compare pair states one rule from both sides: protect must be at or
    /// above release. With the built-in defaults, charging 55 ≥ 50 and discharging 60 ≥ 55 both
    /// pass. Alarm values are only required and are not ordered against protect or release.
    /// </summary>
    internal class BatteryHighTemperatureSettingsViewModelMetadata
    {
        [FieldId("CHG OT alarm")]
        [RequiredProperty]
        public decimal? SelectedChargingAlarm { get; set; }

        [FieldId("CHG OT protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedChargingRelease), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedChargingProtect { get; set; }

        [FieldId("CHG OTP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedChargingProtect), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedChargingRelease { get; set; }


        [FieldId("DSG OT alarm")]
        [RequiredProperty]
        public decimal? SelectedDischargingAlarm { get; set; }

        [FieldId("DSG OT protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedDischargingRelease), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedDischargingProtect { get; set; }

        [FieldId("DSG OTP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedDischargingProtect), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedDischargingRelease { get; set; }
    }

    internal class BatteryHighTemperatureSettingsViewModel : TemperatureSettingsViewModel
    {
        /// <summary>
        /// Backing fields for the four selections added by this class; null means nothing has been
        /// read or chosen yet, which is also what Clear() leaves.
        /// </summary>
        decimal? selectedBalanceThreshold;
        ushort? selectedBalanceVCell;
        decimal? selectedSleepVCell;
        ushort? selectedDelayTime;

        public BatteryHighTemperatureSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
            // Each call keys a choice list by the property name and fills the matching default
            // field through its out argument; Default() later assigns those defaults. The six
            // temperature lists and default fields are declared in the base class and assigned
            // only here.
            this.ChargingAlarmValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingAlarm), 20.0M, 100.0M, 1, 50.0M, out this.defaultChargingAlarm);
            this.ChargingProtectValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingProtect), 20.0M, 100.0M, 1, 55.0M, out this.defaultChargingProtect);
            this.ChargingReleaseValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingRelease), 20.0M, 100.0M, 1, 50.0M, out this.defaultChargingRelease);

            this.DischargingAlarmValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingAlarm), 20.0M, 100.0M, 1, 55.0M, out this.defaultDischargingAlarm);
            this.DischargingProtectValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingProtect), 20.0M, 100.0M, 1, 60.0M, out this.defaultDischargingProtect);
            this.DischargingReleaseValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingRelease), 20.0M, 100.0M, 1, 55.0M, out this.defaultDischargingRelease);

            // The balance threshold is held in volts with two decimals, 3.40 by default; Write
            // scales it by 1000 into millivolts.
            this.BalanceThresholdValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedBalanceThreshold), 3.30M, 4.50M, 0.01M, 3.40M, out this.defaultBalanceThreshold);
            // This list holds whole numbers. Read and Write pass the value through unscaled, so it
            // stays in the unit the device reports.
            this.BalanceVCellValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, ushort>(parameters,
                nameof(SelectedBalanceVCell), 20, 500, 5, 30, out this.defaultBalanceVCell);

            // The sleep cell voltage is held in volts, 3.10 by default, and is written to the
            // device as 3100.
            this.SleepVCellValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedSleepVCell), 2.0M, 4.0M, 0.01M, 3.10M, out this.defaultSleepVCell);
            this.DelayTimeValues = ParamSetting.Get<BatteryHighTemperatureSettingsViewModel, ushort>(parameters,
                nameof(SelectedDelayTime), 1, 120, 1, 5, out this.defaultDelayTime);
        }

        public IList<decimal> SleepVCellValues { get; protected set; }
        public IList<ushort> DelayTimeValues { get; protected set; }
        public IList<decimal> BalanceThresholdValues { get; protected set; }
        public IList<ushort> BalanceVCellValues { get; protected set; }

        /// <summary>
        /// Being readonly, these can be assigned only in the constructor, which fills them through
        /// the out arguments; Default() then applies them.
        /// </summary>
        private readonly decimal defaultBalanceThreshold;
        private readonly ushort defaultBalanceVCell;
        private readonly decimal defaultSleepVCell;
        private readonly ushort defaultDelayTime;

        /// <summary>
        /// Sleep Vcell setting
        /// </summary>                   
        [FieldId("Sleep Vcell")]
        [RequiredProperty]
        public decimal? SelectedSleepVCell { get => selectedSleepVCell; set => SetProperty(ref selectedSleepVCell, value, () => RaisePropertiesChanged()); }

        /// <summary>
        /// Delay time setting
        /// </summary>                   
        [FieldId("Delay time")]
        [RequiredProperty]
        public ushort? SelectedDelayTime { get => selectedDelayTime; set => SetProperty(ref selectedDelayTime, value, () => RaisePropertiesChanged()); }

        /// <summary>
        /// Balance threshold setting
        /// </summary>
        [FieldId("Balance threshold")]
        [RequiredProperty]
        public decimal? SelectedBalanceThreshold { get => selectedBalanceThreshold; set => SetProperty(ref selectedBalanceThreshold, value, () => RaisePropertiesChanged()); }

        /// <summary>
        /// Balance VCell setting
        /// </summary>
        [FieldId("Balance ΔVcell")]
        [RequiredProperty]
        public ushort? SelectedBalanceVCell { get => selectedBalanceVCell; set => SetProperty(ref selectedBalanceVCell, value, () => RaisePropertiesChanged()); }

        /// <summary>
        /// Reads three responses from the same address in order: the temperature limits go through
        /// the base SetDatas, then the sleep parameters, then the balancing parameters. Every
        /// assignment fires notifications for all ten selections.
        /// </summary>
        public override void Read(IBatteryService batteryService, byte address)
        {
            var response = batteryService.GetBatteryHighTemperature(address);
            SetDatas(response);

            var sleepResponse = batteryService.GetSleepParameters(address);
            // The device value is in millivolts, and decimal division by 1000 gives volts; for
            // example, 3100 becomes 3.1.
            SelectedSleepVCell = (decimal)sleepResponse.SleepingCellVoltage.Value / 1000;
            SelectedDelayTime = sleepResponse.SleepDelayTime;

            var equalizationResponse = batteryService.GetEqualization(address);
            SelectedBalanceThreshold = (decimal)equalizationResponse.TurnOn.Value / 1000;
            // Stored as reported, with no scaling, unlike the threshold on the line above.
            SelectedBalanceVCell = equalizationResponse.OpeningDifferentialPresure.Value;
        }

        /// <summary>
        /// Every selection must be non-null here, because .Value on an empty nullable throws
        /// InvalidOperationException, as it would right after Clear(). The three writes are issued
        /// in sequence, so if a later call throws, the earlier ones have already gone out.
        /// </summary>
        public override void Write(IBatteryService batteryService, byte address)
        {
            batteryService.SetBatteryHighTemperature(address, IsChecked ? Logic.Models.BatteryEnableDisable.ENABLE : Logic.Models.BatteryEnableDisable.DISENABLE,
                new Logic.Models.Temperature(SelectedChargingAlarm.Value), new Logic.Models.Temperature(SelectedChargingProtect.Value), new Logic.Models.Temperature(SelectedChargingRelease.Value),
                new Logic.Models.Temperature(SelectedDischargingAlarm.Value), new Logic.Models.Temperature(SelectedDischargingProtect.Value), new Logic.Models.Temperature(SelectedDischargingRelease.Value));
            // Volts are scaled back to millivolts: 3.10 × 1000 = 3100. Convert.ToUInt16 rounds any
            // fractional result to the nearest integer and throws OverflowException above 65535.
            batteryService.SetSleepParameters(address, new Logic.Models.MilliVoltage(Convert.ToUInt16(SelectedSleepVCell.Value * 1000)),
                SelectedDelayTime.Value);
            // The threshold is scaled the same way (3.40 gives 3400), while the balance difference
            // is wrapped without scaling, matching how Read stores it.
            batteryService.SetEqualization(address, new Logic.Models.MilliVoltage(Convert.ToUInt16(SelectedBalanceThreshold.Value * 1000)),
                new Logic.Models.MilliVoltage(SelectedBalanceVCell.Value));
        }

        /// <summary>
        /// Raises the base notifications for the six temperature selections first, then the four
        /// added here. Every property setter in both classes calls this override.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            base.RaisePropertiesChanged();
            RaisePropertyChanged(nameof(SelectedSleepVCell));
            RaisePropertyChanged(nameof(SelectedDelayTime));
            RaisePropertyChanged(nameof(SelectedBalanceThreshold));
            RaisePropertyChanged(nameof(SelectedBalanceVCell));
        }

        /// <summary>
        /// The base reset runs first, then the four added selections are nulled. They stay empty
        /// until Read or Default fills them again.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            SelectedSleepVCell = null;
            SelectedDelayTime = null;
            SelectedBalanceThreshold = null;
            SelectedBalanceVCell = null;
        }

        /// <summary>
        /// The base restores the temperature defaults before the four added ones are set; each
        /// assignment raises every notification again.
        /// </summary>
        public override void Default()
        {
            base.Default();

            this.SelectedSleepVCell = this.defaultSleepVCell;
            this.SelectedDelayTime = this.defaultDelayTime;
            this.SelectedBalanceThreshold = this.defaultBalanceThreshold;
            this.SelectedBalanceVCell = this.defaultBalanceVCell;
        }
    }
}
