/*
 * Discharging overcurrent settings, spread over three pairs of battery calls. The inherited alarm,
 * protect and delay go through Get/SetDischargingOvercurrent. A second protection level and its
 * delay go through Get/SetDischargeOvercurrent. A short-circuit delay goes through
 * Get/SetShortCircuitDelay. The constructor builds all six choice lists from the options or from
 * built-in ranges and stores each default through the out argument. Read fills the selections in
 * that order and Write sends them in the same order, with currents multiplied by 100 on the way in
 * and divided by 100 on the way out.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    class DischargingOvercurrentSettingsViewModel : AlarmProtectDelaySettingsViewModel
    {
        private decimal? selectedDischargeProtection;

        private ushort? selectedDischargeDelay;

        private ushort? selectedSCPDelay;

        /// <summary>
        /// Readonly defaults, set once in the constructor and copied back by Default.
        /// </summary>
        private readonly decimal defaultDischargeProtection;

        private readonly ushort defaultDischargeDelay;

        private readonly ushort defaultSCPDelay;

        public DischargingOvercurrentSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
            AlarmValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, decimal>(parameters, nameof(SelectedAlarm), defaultMin:1.0m, defaultMax:150.0m, defaultInterval:1.00m, defaultValue:55.0m, out this.defaultAlarm);
            ProtectValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, decimal>(parameters, nameof(SelectedProtect), defaultMin:1.0m, defaultMax:150.0m, defaultInterval:1.00m, defaultValue:60.0m, out this.defaultProtect);
            // The built-in range 500 to 25000 in steps of 500 gives 50 entries, starting lower
            // than the charging delay's 1000.
            DelayValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, ushort>(parameters, nameof(SelectedDelay), defaultMin:500, defaultMax:25000, defaultInterval:500, defaultValue:1000, out this.defaultDelay);
            // The built-in range 5 to 300 in steps of 5 gives 60 entries, with 80 as the default.
            DischargeProtectionValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, decimal>(parameters, nameof(SelectedDischargeProtection), defaultMin:5.0m, defaultMax:300.0m, defaultInterval:5.00m, defaultValue:80.0m, out this.defaultDischargeProtection);
            DischargeDelayValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, ushort>(parameters, nameof(SelectedDischargeDelay), defaultMin:100, defaultMax:2000, defaultInterval:100, defaultValue:100, out this.defaultDischargeDelay);
            // 100 to 500 in steps of 50 gives 9 entries (100, 150, ..., 500), with 300 as the
            // default.
            SCPDelayValues = ParamSetting.Get<DischargingOvercurrentSettingsViewModel, ushort>(parameters, nameof(SelectedSCPDelay), defaultMin:100, defaultMax:500, defaultInterval:50, defaultValue:300, out this.defaultSCPDelay);
        }

        public IList<decimal> DischargeProtectionValues { get; protected set; } = null!;

        public IList<ushort> DischargeDelayValues { get; protected set; } = null!;

        public IList<ushort> SCPDelayValues { get; protected set; } = null!;


        /// <summary>
        /// Unlike the inherited selections, these three carry their FieldId and RequiredProperty
        /// attributes directly on this class.
        /// </summary>
        [FieldId("DSG OC 2 protect")]
        [RequiredProperty]
        public decimal? SelectedDischargeProtection
        {
            get => selectedDischargeProtection;
            set => SetProperty(ref selectedDischargeProtection, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        [FieldId("DSG OCP 2 delay time")]
        [RequiredProperty]
        public ushort? SelectedDischargeDelay
        {
            get => selectedDischargeDelay;
            set => SetProperty(ref selectedDischargeDelay, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        [FieldId("SCP delay time")]
        [RequiredProperty]
        public ushort? SelectedSCPDelay
        {
            get => selectedSCPDelay;
            set => SetProperty(ref selectedSCPDelay, value, raisePropertiesChanged: RaisePropertiesChanged);
        }

        public override void Read(IBatteryService batteryService, byte address)
        {
            // value1 supplies the enable flag together with the first alarm, protect and delay
            // levels.
            var value1 = batteryService.GetDischargingOvercurrent(address);

            IsChecked = value1.Control == BatteryEnableDisable.ENABLE;
            // Math.Abs drops any sign the device reports, so -0.55 shows as 55; Write then sends
            // the positive 0.55.
            SelectedAlarm = Math.Abs(value1.Alarm.Value) * 100;
            SelectedProtect = Math.Abs(value1.Protection.Value) * 100;
            SelectedDelay = value1.Delay;

            var value2 = batteryService.GetDischargeOvercurrent(address);

            SelectedDischargeProtection = Math.Abs(value2.DischargeProtection.Value) * 100;
            SelectedDischargeDelay = value2.DischargeDelay;

            var value3 = batteryService.GetShortCircuitDelay(address);

            SelectedSCPDelay = value3.Value;
        }

        public override void Write(IBatteryService batteryService, byte address)
        {
            // Every Selected value must be non-null. The three calls run in turn, so if a later
            // one throws, the earlier writes have already reached the battery.
            batteryService.SetDischargingOvercurrent(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new Amper(SelectedAlarm!.Value / 100), new Amper(SelectedProtect!.Value / 100), SelectedDelay!.Value);
            batteryService.SetDischargeOvercurrent(address, new Amper(SelectedDischargeProtection!.Value / 100), SelectedDischargeDelay!.Value);
            batteryService.SetShortCircuitDelay(address, SelectedSCPDelay!.Value);
        }

        protected override void RaisePropertiesChanged()
        {
            // The base raises SelectedAlarm, SelectedProtect and SelectedDelay, and then the three
            // names declared here follow.
            base.RaisePropertiesChanged();
            RaisePropertyChanged(nameof(SelectedDischargeProtection));
            RaisePropertyChanged(nameof(SelectedDischargeDelay));
            RaisePropertyChanged(nameof(SelectedSCPDelay));
        }

        public override void Clear()
        {
            base.Clear();
            SelectedDischargeProtection = null;
            SelectedDischargeDelay = null;
            SelectedSCPDelay = null;
        }

        public override void Default()
        {
            base.Default();
            SelectedDischargeProtection = defaultDischargeProtection;
            SelectedDischargeDelay = defaultDischargeDelay;
            SelectedSCPDelay = defaultSCPDelay;
        }
    }
}
