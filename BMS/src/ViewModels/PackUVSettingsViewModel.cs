/*
 * Edits a battery's pack undervoltage settings, meaning alarm, protect and release voltages plus a
 * ushort delay, on top of ChargeSettingsViewModel's selections and enable flag. The constructor
 * fills the four choice lists and their defaults from the parameters. Read hands
 * GetOverallOverdischarge's response to the base SetDatas, and Write sends the selections through
 * SetOverallOverdischarge.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BMS.ViewModels
{
	internal class PackUVSettingsViewModel : ChargeSettingsViewModel
	{
		public PackUVSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
		{
			AlarmValues = ParamSetting.Get<PackUVSettingsViewModel, decimal>(parameters, nameof(SelectedAlarm), 15.0M, 50.0M, 0.01M, 43.2M, out defaultAlarm);
			ProtectValues = ParamSetting.Get<PackUVSettingsViewModel, decimal>(parameters, nameof(SelectedProtect), 15.0M, 50.0M, 0.01M, 40.0M, out defaultProtect);
			ReleaseValues = ParamSetting.Get<PackUVSettingsViewModel, decimal>(parameters, nameof(SelectedRelease), 15.0M, 50.0M, 0.01M, 48.0M, out defaultRelease);
			DelayValues = ParamSetting.Get<PackUVSettingsViewModel, ushort>(parameters, nameof(SelectedDelay), 1000, 20000, 500, 1000, out defaultDelay);
		}

		public override void Read(IBatteryService batteryService, byte address) => SetDatas(batteryService.GetOverallOverdischarge(address));

		public override void Write(IBatteryService batteryService, byte address)
		{
			// Voltages are wrapped in TotalVoltage and the delay is passed as its raw ushort;
			// every selection must be non-null or .Value throws.
			batteryService.SetOverallOverdischarge(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new TotalVoltage(SelectedAlarm.Value), new TotalVoltage(SelectedProtect.Value), new TotalVoltage(SelectedRelease.Value), SelectedDelay.Value);
		}
	}
}
