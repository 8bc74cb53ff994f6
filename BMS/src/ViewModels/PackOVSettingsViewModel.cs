/*
 * Edits a battery's pack overvoltage settings, meaning alarm, protect and release voltages plus a
 * ushort delay, on top of ChargeSettingsViewModel's selections and enable flag. The constructor
 * fills the four choice lists and their defaults from the parameters. Read hands
 * GetOverallOvercharge's response to the base SetDatas, and Write sends the selections through
 * SetOverallOvercharge.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BMS.ViewModels
{
	internal class PackOVSettingsViewModel : ChargeSettingsViewModel
	{
		public PackOVSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
		{
			AlarmValues = ParamSetting.Get<PackOVSettingsViewModel, decimal>(parameters, nameof(SelectedAlarm), 20.0M, 65.0M, 0.01M, 57.6M, out defaultAlarm);
			ProtectValues = ParamSetting.Get<PackOVSettingsViewModel, decimal>(parameters, nameof(SelectedProtect), 20.0M, 65.0M, 0.01M, 58.4M, out defaultProtect);
			ReleaseValues = ParamSetting.Get<PackOVSettingsViewModel, decimal>(parameters, nameof(SelectedRelease), 20.0M, 65.0M, 0.01M, 54.0M, out defaultRelease);
			DelayValues = ParamSetting.Get<PackOVSettingsViewModel, ushort>(parameters, nameof(SelectedDelay), 1000, 20000, 500, 1000, out defaultDelay);
		}

		public override void Read(IBatteryService batteryService, byte address) => SetDatas(batteryService.GetOverallOvercharge(address));

		public override void Write(IBatteryService batteryService, byte address)
		{
			// Voltages are wrapped in TotalVoltage and the delay is passed as its raw ushort;
			// every selection must be non-null or .Value throws.
			batteryService.SetOverallOvercharge(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new TotalVoltage(SelectedAlarm.Value), new TotalVoltage(SelectedProtect.Value), new TotalVoltage(SelectedRelease.Value), SelectedDelay.Value);
		}
	}
}
