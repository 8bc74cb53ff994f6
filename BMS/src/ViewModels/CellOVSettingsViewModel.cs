/*
 * Edits a cell overvoltage alarm, protect and release voltage plus a protect delay, reusing the
 * alarm, protect, release and delay selections of its base classes. The constructor fills the four
 * choice lists and their defaults. Read loads one charge response through SetDatas. Write sends
 * the enable state, the three voltages and the delay back in a single call.
 */
using BMS.MVVM;
using BMS.MVVM.Extensions;
using BMS.MVVM.ViewModels;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using DataTypes = BMS.Logic.Models;
using BMS.Logic.Interfaces;

namespace BMS.ViewModels
{
    /// <summary>
    /// Validation for the inherited selections: protect must be at or above release, stated from
    /// both sides, so the defaults 3.70 and 3.38 pass. Alarm and delay are only required.
    /// </summary>
    internal class CellOVSettingsViewModelMetadata
    {
        [FieldId("Cell OV alarm")]
        [RequiredProperty]
        public decimal? SelectedAlarm { get; set; }

        [FieldId("Cell OV protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedRelease), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedProtect { get; set; }

        [FieldId("Cell OVP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedProtect), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedRelease { get; set; }


        [FieldId("Cell OVP delay time")]
        [RequiredProperty]
        public ushort? SelectedDelay { get; set; }
    }

    internal class CellOVSettingsViewModel : ChargeSettingsViewModel
    {
        public CellOVSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
            // The voltage lists are in volts with two decimals. Each call's out argument fills the
            // inherited default field that Default() applies.
            this.AlarmValues = ParamSetting.Get<CellOVSettingsViewModel, decimal>(parameters,
                nameof(SelectedAlarm), 2.50M, 4.50M, 0.01M, 3.60M, out this.defaultAlarm);
            this.ProtectValues = ParamSetting.Get<CellOVSettingsViewModel, decimal>(parameters,
                nameof(SelectedProtect), 2.50M, 4.50M, 0.01M, 3.70M, out this.defaultProtect);
            this.ReleaseValues = ParamSetting.Get<CellOVSettingsViewModel, decimal>(parameters,
                nameof(SelectedRelease), 2.50M, 4.50M, 0.01M, 3.38M, out this.defaultRelease);

            // Delay choices are whole numbers and default to 1000.
            this.DelayValues = ParamSetting.Get<CellOVSettingsViewModel, ushort>(parameters,
                nameof(SelectedDelay), 1000, 20000, 500, 1000, out this.defaultDelay);
        }

        public override void Read(IBatteryService batteryService, byte address)
        {
            SetDatas(batteryService.GetMonomerOvercharge(address));
        }

        public override void Write(IBatteryService batteryService, byte address)
        {
            // Every selection must be non-null here, or .Value throws InvalidOperationException.
            // IsChecked chooses between ENABLE and DISENABLE.
            batteryService.SetMonomerOvercharge(address, IsChecked ? Logic.Models.BatteryEnableDisable.ENABLE : Logic.Models.BatteryEnableDisable.DISENABLE,
                new Logic.Models.TotalVoltage(SelectedAlarm.Value), new Logic.Models.TotalVoltage(SelectedProtect.Value),
                new Logic.Models.TotalVoltage(SelectedRelease.Value), SelectedDelay.Value);
        }
    }
}
