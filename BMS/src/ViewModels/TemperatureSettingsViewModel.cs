/*
 * Holds the six temperature selections (charging and discharging alarm, protect and release)
 * shared by temperature settings view models. Derived constructors fill the choice lists and the
 * protected default fields. SetDatas copies a TemperatureResponse into the selections, while Clear
 * and Default reset them after calling the base versions. Every setter routes its change callback
 * through the virtual RaisePropertiesChanged, so a derived override adds its own names to each
 * notification.
 */
using System.Collections.Generic;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using DataTypes = BMS.Logic.Models;
using BMS.Logic.Interfaces;

namespace BMS.ViewModels
{
    internal abstract class TemperatureSettingsViewModel : BaseSettingsViewModel
    {
        /// <summary>
        /// Null means no value has been read or chosen yet, which is also the state Clear() leaves.
        /// </summary>
        decimal? selectedChargingAlarm;
        decimal? selectedChargingProtect;
        decimal? selectedChargingRelease;
        decimal? selectedDischargingAlarm;
        decimal? selectedDischargingProtect;
        decimal? selectedDischargingRelease;

        public TemperatureSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager)
            : base(logger, parameters, resourceManager)
        {
        }

        /// <summary>
        /// Only declared here, so a derived constructor must assign these; otherwise they stay 0
        /// and Default() sets each selection to 0.
        /// </summary>
        protected decimal defaultChargingAlarm;
        /// <summary>
        /// Stays null unless a derived constructor sets it.
        /// </summary>
        public IList<decimal> ChargingAlarmValues { get; protected set; }
        protected decimal defaultChargingProtect;
        public IList<decimal> ChargingProtectValues { get; protected set; }
        protected decimal defaultChargingRelease;
        public IList<decimal> ChargingReleaseValues { get; protected set; }

        protected decimal defaultDischargingAlarm;
        public IList<decimal> DischargingAlarmValues { get; protected set; }
        protected decimal defaultDischargingProtect;
        public IList<decimal> DischargingProtectValues { get; protected set; }
        protected decimal defaultDischargingRelease;
        public IList<decimal> DischargingReleaseValues { get; protected set; }

        /// <summary>
        /// The callback passed to SetProperty calls RaisePropertiesChanged, so one change raises
        /// notifications for all six temperatures plus any names a derived override adds.
        /// </summary>
        public decimal? SelectedChargingAlarm { get => selectedChargingAlarm; set => SetProperty(ref selectedChargingAlarm, value, () => RaisePropertiesChanged()); }
        public decimal? SelectedChargingProtect { get => selectedChargingProtect; set => SetProperty(ref selectedChargingProtect, value, () => RaisePropertiesChanged()); }
        public decimal? SelectedChargingRelease { get => selectedChargingRelease; set => SetProperty(ref selectedChargingRelease, value, () => RaisePropertiesChanged()); }

        public decimal? SelectedDischargingAlarm { get => selectedDischargingAlarm; set => SetProperty(ref selectedDischargingAlarm, value, () => RaisePropertiesChanged()); }
        public decimal? SelectedDischargingProtect { get => selectedDischargingProtect; set => SetProperty(ref selectedDischargingProtect, value, () => RaisePropertiesChanged()); }
        public decimal? SelectedDischargingRelease { get => selectedDischargingRelease; set => SetProperty(ref selectedDischargingRelease, value, () => RaisePropertiesChanged()); }

        /// <summary>
        /// Raises only the six temperature names and does not call the base version; derived
        /// overrides that call this first add their own names after these.
        /// </summary>
        protected override void RaisePropertiesChanged()
        {
            RaisePropertyChanged(nameof(SelectedChargingAlarm));
            RaisePropertyChanged(nameof(SelectedChargingProtect));
            RaisePropertyChanged(nameof(SelectedChargingRelease));
            RaisePropertyChanged(nameof(SelectedDischargingAlarm));
            RaisePropertyChanged(nameof(SelectedDischargingProtect));
            RaisePropertyChanged(nameof(SelectedDischargingRelease));
        }

        /// <summary>
        /// The base reset runs first, then all six temperature selections are nulled.
        /// </summary>
        public override void Clear()
        {
            base.Clear();

            SelectedChargingAlarm = null;
            SelectedChargingProtect = null;
            SelectedChargingRelease = null;
            SelectedDischargingAlarm = null;
            SelectedDischargingProtect = null;
            SelectedDischargingRelease = null;
        }

        /// <summary>
        /// Base defaults are applied before the six temperature defaults taken from the protected
        /// fields.
        /// </summary>
        public override void Default()
        {
            base.Default();

            SelectedChargingAlarm = this.defaultChargingAlarm;
            SelectedChargingProtect = this.defaultChargingProtect;
            SelectedChargingRelease = this.defaultChargingRelease;
            SelectedDischargingAlarm = this.defaultDischargingAlarm;
            SelectedDischargingProtect = this.defaultDischargingProtect;
            SelectedDischargingRelease = this.defaultDischargingRelease;
        }

        /// <summary>
        /// IsChecked is true only when the response control is ENABLE. Each of the six response
        /// values is copied into its selection without scaling, unlike the millivolt values a
        /// derived Read converts.
        /// </summary>
        protected void SetDatas(DataTypes.TemperatureResponse response)
        {
            IsChecked = response.Control == DataTypes.BatteryEnableDisable.ENABLE;
            SelectedChargingAlarm = response.ChargingAlarm.Value;
            SelectedChargingProtect = response.ChargingProtection.Value;
            SelectedChargingRelease = response.ChargingRecovery.Value;
            SelectedDischargingAlarm = response.DischargingAlarm.Value;
            SelectedDischargingProtect = response.DischargingProtection.Value;
            SelectedDischargingRelease = response.DischargingRecovery.Value;
        }
    }
}
