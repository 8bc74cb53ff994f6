/*
 * Charging overcurrent settings. Unless the options override them, the constructor builds alarm
 * and protect lists from 1 to 150 in steps of 1 and a delay list from 1000 to 20000 in steps of
 * 500 (39 entries), and captures each default. Read copies the battery's values in with currents
 * multiplied by 100, and Write sends them back divided by 100.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BMS.ViewModels
{
    class ChargingOvercurrentSettingsViewModel : AlarmProtectDelaySettingsViewModel
    {
        public ChargingOvercurrentSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
        {
            AlarmValues = ParamSetting.Get<ChargingOvercurrentSettingsViewModel, decimal>(parameters, nameof(SelectedAlarm), defaultMin:1.0m, defaultMax:150.0m, defaultInterval:1.00m, defaultValue:55.0m, out this.defaultAlarm);
            ProtectValues = ParamSetting.Get<ChargingOvercurrentSettingsViewModel, decimal>(parameters, nameof(SelectedProtect), defaultMin:1.0m, defaultMax:150.0m, defaultInterval:1.00m, defaultValue:60.0m, out this.defaultProtect);
            DelayValues = ParamSetting.Get<ChargingOvercurrentSettingsViewModel, ushort>(parameters, nameof(SelectedDelay), defaultMin:1000, defaultMax:20000, defaultInterval:500, defaultValue:1000, out this.defaultDelay);
        }

        public override void Read(IBatteryService batteryService, byte address)
        {
            var value = batteryService.GetChargingOvercurrent(address);
            IsChecked = value.Control == BatteryEnableDisable.ENABLE;
            // The stored current is multiplied by 100 to match the list. For example, an
            // Alarm.Value of 0.55 shows as 55, and Write divides 55 by 100 to send 0.55 back.
            SelectedAlarm = value.Alarm.Value * 100;
            SelectedProtect = value.Protection.Value * 100;
            SelectedDelay = value.Delay;
        }

        public override void Write(IBatteryService batteryService, byte address)
        {
            // Every selection must be non-null here; after Clear, .Value throws
            // InvalidOperationException.
            batteryService.SetChargingOvercurrent(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new Amper(SelectedAlarm!.Value / 100), new Amper(SelectedProtect!.Value / 100), SelectedDelay!.Value);
        }
    }
}
