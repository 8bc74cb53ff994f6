/*
 * Holds the low temperature screen's selections and moves them between the user and a battery unit
 * at a given address. Read fills the six temperatures through the base SetDatas, then takes
 * full-charge voltage, full-charge current and the low-charge alarm from the alarms response.
 * Write sends the temperatures with the enable state in one call and the other three values in a
 * second call. Clear and Default run the base version first, then set the three extra selections
 * to null or to the defaults captured by the constructor's ParamSetting.Get calls. Every setter
 * raises change for all nine selections.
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
    /// On the low temperature screen the order is reversed: protect must be at or below release, so
    /// -5 protect with 0 release passes.
    /// </summary>
    internal class BatteryLowTemperatureSettingsViewModelMetadata
    {
        [FieldId("CHG UT alarm")]
        [RequiredProperty]
        public decimal? SelectedChargingAlarm { get; set; }

        /// <summary>
        /// Protect is checked against release with LessThanOrEqualTo, so -5 against 0 passes and 5
        /// against 0 fails.
        /// </summary>
        [FieldId("CHG UT protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedChargingRelease), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedChargingProtect { get; set; }

        /// <summary>
        /// This mirrors the protect rule from the release side, so the pair is checked whichever of
        /// the two fields is edited.
        /// </summary>
        [FieldId("CHG UTP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedChargingProtect), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedChargingRelease { get; set; }


        [FieldId("DSG UT alarm")]
        [RequiredProperty]
        public decimal? SelectedDischargingAlarm { get; set; }

        /// <summary>
        /// The discharging defaults, -25 protect and -20 release, satisfy this rule, since -25 is
        /// at or below -20.
        /// </summary>
        [FieldId("DSG UT protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedDischargingRelease), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedDischargingProtect { get; set; }

        [FieldId("DSG UTP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedDischargingProtect), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedDischargingRelease { get; set; }
    }

    /// <summary>
    /// Low temperature thresholds, plus full-charge voltage and current and the low-charge alarm,
    /// which are written through the battery alarms call.
    /// </summary>
    internal class BatteryLowTemperatureSettingsViewModel : TemperatureSettingsViewModel
    {
        /// <summary>
        /// These back the three extra selections; they stay null until Read or Default sets them.
        /// </summary>
        decimal? selectedPackFullChargeVoltage;
        decimal? selectedPackFullChargeCurrent;
        byte? selectedLowValueAlarm;

        /// <summary>
        /// Each ParamSetting.Get call hands its default back through an out parameter into a
        /// default field, which Default later copies into the matching selection.
        /// </summary>
        public BatteryLowTemperatureSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
            // The charging defaults are 0 alarm, -5 protect and 0 release, so protect at or below
            // release holds from the start.
            this.ChargingAlarmValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingAlarm), -35.0M, 30.0M, 1, 0.0M, out this.defaultChargingAlarm);
            this.ChargingProtectValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingProtect), -35.0M, 30.0M, 1, -5.0M, out this.defaultChargingProtect);
            this.ChargingReleaseValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedChargingRelease), -35.0M, 30.0M, 1, 0.0M, out this.defaultChargingRelease);

            this.DischargingAlarmValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingAlarm), -35.0M, 30.0M, 1, -20.0M, out this.defaultDischargingAlarm);
            this.DischargingProtectValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingProtect), -35.0M, 30.0M, 1, -25.0M, out this.defaultDischargingProtect);
            this.DischargingReleaseValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedDischargingRelease), -35.0M, 30.0M, 1, -20.0M, out this.defaultDischargingRelease);

            // The pack voltage goes up to 65.00 V; times 1000 that is 65000, which still fits the
            // UInt16 conversion used in Write.
            this.PackFullChargeVoltageValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedPackFullChargeVoltage), 20.0M, 65.0M, 0.01M, 56.0M, out this.defaultPackFullChargeVoltage);
            // Current runs from 0.5 to 5.0 in 0.5 steps with a default of 1.0, and Write passes it
            // to Amper without scaling.
            this.PackFullChargeCurrentValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, decimal>(parameters,
                nameof(SelectedPackFullChargeCurrent), 0.5M, 5.0M, 0.5M, 1.0M, out this.defaultPackFullChargeCurrent);

            // Steps of 1 from 0 to 100 with a default of 5, stored as a byte.
            this.LowValueAlarmValues = ParamSetting.Get<BatteryLowTemperatureSettingsViewModel, byte>(parameters,
                nameof(SelectedLowValueAlarm), 0, 100, 1, 5, out this.defaultLowValueAlarm);

        }

        public IList<decimal> PackFullChargeVoltageValues { get; protected set; }
        public IList<decimal> PackFullChargeCurrentValues { get; protected set; }
        public IList<byte> LowValueAlarmValues { get; protected set; }

        /// <summary>
        /// Assigned only in the constructor through the out parameters, so they cannot change
        /// afterwards.
        /// </summary>
        readonly decimal defaultPackFullChargeVoltage;
        readonly decimal defaultPackFullChargeCurrent;
        readonly byte defaultLowValueAlarm;

        [FieldId("Pack Fullcharge voltage")]
        [RequiredProperty]
        public decimal? SelectedPackFullChargeVoltage { get => selectedPackFullChargeVoltage; set => SetProperty(ref selectedPackFullChargeVoltage, value, () => RaisePropertiesChanged()); }

        [FieldId("Pack Fullcharge current")]
        [RequiredProperty]
        public decimal? SelectedPackFullChargeCurrent { get => selectedPackFullChargeCurrent; set => SetProperty(ref selectedPackFullChargeCurrent, value, () => RaisePropertiesChanged()); }

        [FieldId("SOC Low alarm")]
        [RequiredProperty]
        public byte? SelectedLowValueAlarm { get => selectedLowValueAlarm; set => SetProperty(ref selectedLowValueAlarm, value, () => RaisePropertiesChanged()); }


        /// <summary>
        /// Two separate queries are made; the temperatures are applied before the alarms query
        /// runs, so if GetBatteryAlarms throws, the new temperatures are already shown while the
        /// three extra fields keep their earlier values.
        /// </summary>
        public override void Read(IBatteryService batteryService, byte address)
        {
            var response = batteryService.GetBatteryLowTemperature(address);
            SetDatas(response);

            var alarmResponse = batteryService.GetBatteryAlarms(address);
            // The cut-off voltage comes in millivolts, so 56000 reads as 56.00 V; the cut-off
            // current is used as-is.
            SelectedPackFullChargeVoltage = (decimal)alarmResponse.CutOffVoltage.Value / 1000;
            // No scaling is applied here, which matches Write passing the current straight to
            // Amper.
            SelectedPackFullChargeCurrent = alarmResponse.CutOffCurrent.Value;
            SelectedLowValueAlarm = alarmResponse.LowVolumeAlarm;
        }

        /// <summary>
        /// All nine selections must be non-null, because each is read with .Value and a null
        /// throws. If SetBatteryAlarms fails, the temperature call before it has already been
        /// applied.
        /// </summary>
        public override void Write(IBatteryService batteryService, byte address)
        {
            // IsChecked picks between ENABLE and DISENABLE.
            batteryService.SetBatteryLowTemperature(address, IsChecked ? Logic.Models.BatteryEnableDisable.ENABLE : Logic.Models.BatteryEnableDisable.DISENABLE,
                new Logic.Models.Temperature(SelectedChargingAlarm.Value), new Logic.Models.Temperature(SelectedChargingProtect.Value), new Logic.Models.Temperature(SelectedChargingRelease.Value),
                new Logic.Models.Temperature(SelectedDischargingAlarm.Value), new Logic.Models.Temperature(SelectedDischargingProtect.Value), new Logic.Models.Temperature(SelectedDischargingRelease.Value));
            // The voltage is scaled back to millivolts, so 56.00 becomes 56000, while the current
            // is passed unscaled to Amper.
            batteryService.SetBatteryAlarms(address, new Logic.Models.MilliVoltage(Convert.ToUInt16(SelectedPackFullChargeVoltage.Value * 1000)),
                new Logic.Models.Amper(SelectedPackFullChargeCurrent.Value), SelectedLowValueAlarm.Value);
        }

        /// <summary>
        /// The base raises the six temperature names first, then these three follow, so a change to
        /// any one selection notifies all nine.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            base.RaisePropertiesChanged();
            RaisePropertyChanged(nameof(SelectedPackFullChargeVoltage));
            RaisePropertyChanged(nameof(SelectedPackFullChargeCurrent));
            RaisePropertyChanged(nameof(SelectedLowValueAlarm));
        }

        public override void Clear()
        {
            // The base nulls the six temperatures before the three fields below are cleared.
            base.Clear();

            SelectedPackFullChargeVoltage = null;
            SelectedPackFullChargeCurrent = null;
            SelectedLowValueAlarm = null;
        }

        public override void Default()
        {
            // The base fills the six temperatures from their defaults before the three values
            // below are set.
            base.Default();

            SelectedPackFullChargeVoltage = this.defaultPackFullChargeVoltage;
            SelectedPackFullChargeCurrent = this.defaultPackFullChargeCurrent;
            SelectedLowValueAlarm = this.defaultLowValueAlarm;
        }
    }
}
