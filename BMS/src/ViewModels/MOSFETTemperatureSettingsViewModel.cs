/*
 * Edits the MOSFET high-temperature alarm, protect and release values of a battery, reusing the
 * selections, defaults and enable flag of AlarmProtectReleaseSettingsViewModel. The constructor
 * fills the three choice lists and their defaults from the parameters. Read copies
 * GetMOSFETHighTemperature's response into the selections, and Write sends them back as
 * Temperature values.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BMS.ViewModels
{
	internal class MOSFETTemperatureSettingsViewModel : AlarmProtectReleaseSettingsViewModel
	{
		public MOSFETTemperatureSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
		{
			AlarmValues = ParamSetting.Get<MOSFETTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedAlarm), 30.0M, 120.0M, 1M, 100M, out defaultAlarm);
			ProtectValues = ParamSetting.Get<MOSFETTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedProtect), 30.0M, 120.0M, 1M, 115M, out defaultProtect);
			ReleaseValues = ParamSetting.Get<MOSFETTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedRelease), 30.0M, 120.0M, 1M, 95M, out defaultRelease);
		}

		public override void Read(IBatteryService batteryService, byte address)
		{
			var response = batteryService.GetMOSFETHighTemperature(address);
			// Only ENABLE checks the box; any other control value clears it.
			IsChecked = response.Control == BatteryEnableDisable.ENABLE;
			SelectedAlarm = response.Alarm.Value;
			SelectedProtect = response.Protection.Value;
			SelectedRelease = response.Recovery.Value;
		}

		/// <summary>
		/// Arguments go alarm, protect, release; .Value throws if any selection is still null.
		/// </summary>
		public override void Write(IBatteryService batteryService, byte address) => batteryService.SetMOSFETHighTemperature(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new Temperature(SelectedAlarm.Value), new Temperature(SelectedProtect.Value), new Temperature(SelectedRelease.Value));
	}
}
