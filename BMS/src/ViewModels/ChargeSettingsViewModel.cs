/*
 * Shared base for charge-style settings that copies a device ChargeResponse into the inherited
 * alarm, protect, release and delay selections and the enable flag.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using BMS.ViewModels;
using DataTypes = BMS.Logic.Models;

namespace BMS.ViewModels
{
    internal abstract class ChargeSettingsViewModel : AlarmProtectReleaseDelaySettingsViewModel
    {
        public ChargeSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
        }

        protected void SetDatas(DataTypes.ChargeResponse response)
        {
            // IsChecked is true only for ENABLE; any other control value clears it.
            IsChecked = response.Control == DataTypes.BatteryEnableDisable.ENABLE;
            SelectedAlarm = response.Alarm.Value;
            SelectedProtect = response.Protection.Value;
            SelectedRelease = response.Recovery.Value;
            SelectedDelay = response.Delay;
        }
    }
}
