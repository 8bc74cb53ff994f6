/*
 * Edits a cell undervoltage alarm, protect and release voltage plus a protect delay, reusing the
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
    /// Validation for the inherited selections runs the opposite way to overvoltage: release must
    /// be at or above protect, stated from both sides, so the defaults 3.00 and 2.50 pass. Alarm
    /// and delay are only required.
    /// </summary>
    internal class CellUVSettingsViewModelMetadata
    {
        [FieldId("Cell UV alarm")]
        [RequiredProperty]
        public decimal? SelectedAlarm { get; set; }

        [FieldId("Cell UV protect")]
        [RequiredProperty]
        [Compare(nameof(SelectedRelease), CompareRelation.LessThanOrEqualTo)]
        public decimal? SelectedProtect { get; set; }

        [FieldId("Cell UVP release")]
        [RequiredProperty]
        [Compare(nameof(SelectedProtect), CompareRelation.GreaterThanOrEqualTo)]
        public decimal? SelectedRelease { get; set; }


        [FieldId("Cell UVP delay time")]
        [RequiredProperty]
        public ushort? SelectedDelay { get; set; }
    }

    internal class CellUVSettingsViewModel : ChargeSettingsViewModel
    {
        public CellUVSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
            // The voltage lists are in volts with two decimals. Each call's out argument fills the
            // inherited default field that Default() applies.
            this.AlarmValues = ParamSetting.Get<CellUVSettingsViewModel, decimal>(parameters,
                nameof(SelectedAlarm), 2.00M, 3.50M, 0.01M, 2.80M, out this.defaultAlarm);
            this.ProtectValues = ParamSetting.Get<CellUVSettingsViewModel, decimal>(parameters,
                nameof(SelectedProtect), 2.00M, 3.50M, 0.01M, 2.50M, out this.defaultProtect);
            this.ReleaseValues = ParamSetting.Get<CellUVSettingsViewModel, decimal>(parameters,
                nameof(SelectedRelease), 2.00M, 3.50M, 0.01M, 3.00M, out this.defaultRelease);

            // Delay choices are whole numbers and default to 1000.
            this.DelayValues = ParamSetting.Get<CellUVSettingsViewModel, ushort>(parameters,
                nameof(SelectedDelay), 1000, 20000, 500, 1000, out this.defaultDelay);
        }

        public override void Read(IBatteryService batteryService, byte address)
        {
            SetDatas(batteryService.GetMonomerOverdischarge(address));
        }

        public override void Write(IBatteryService batteryService, byte address)
        {
            // Every selection must be non-null here, or .Value throws InvalidOperationException.
            // IsChecked chooses between ENABLE and DISENABLE.
            batteryService.SetMonomerOverdischarge(address, IsChecked ? Logic.Models.BatteryEnableDisable.ENABLE : Logic.Models.BatteryEnableDisable.DISENABLE,
                new Logic.Models.TotalVoltage(SelectedAlarm.Value), new Logic.Models.TotalVoltage(SelectedProtect.Value),
                new Logic.Models.TotalVoltage(SelectedRelease.Value), SelectedDelay.Value);
        }
    }
}
