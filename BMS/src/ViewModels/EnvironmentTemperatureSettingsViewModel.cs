/*
 * Edits the ambient temperature limits of a battery at a given address. There are two trios of
 * alarm, protect and release values, one high and one low, plus the enable flag held by the base
 * class. The constructor builds each choice list and its default from the parameters. Read fills
 * the selections from GetAmbientTemperature, and Write sends them back through
 * SetAmbientTemperature. Clear empties all six selections, Default restores the defaults captured
 * by the constructor, and every setter passes a callback that re-raises change notifications for
 * the whole set.
 */
using BMS.Logic.Interfaces;
using BMS.Logic.Models;
using BMS.MVVM;
using BMS.MVVM.ViewModels;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Collections.Generic;

namespace BMS.ViewModels
{
	internal class EnvironmentTemperatureSettingsViewModel : BaseSettingsViewModel
	{
		/// <summary>
		/// Defaults filled by the constructor through ParamSetting.Get's out argument; Default
		/// copies them into the matching selections.
		/// </summary>
		protected decimal defaultHighAlarm;
		protected decimal defaultHighProtect;
		protected decimal defaultHighRelease;
		protected decimal defaultLowAlarm;
		protected decimal defaultLowProtect;
		protected decimal defaultLowRelease;

		public EnvironmentTemperatureSettingsViewModel(ILogger logger, IOptions<Parameters> parameters, IResourceManager resourceManager) : base(logger, parameters, resourceManager)
		{
			// Each call gets the parameters, the property name and four literals. The high trio
			// shares 20, 100 and 1, and the low trio shares -35, 30 and 1. Only the last literal
			// differs per setting: 65, 70 and 65 for the high trio, and -20, -25 and -20 for the
			// low trio.
			HighAlarmValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedHighAlarm), 20.0M, 100.0M, 1M, 65M, out defaultHighAlarm);
			HighProtectValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedHighProtect), 20.0M, 100.0M, 1M, 70M, out defaultHighProtect);
			HighReleaseValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedHighRelease), 20.0M, 100.0M, 1M, 65M, out defaultHighRelease);
			LowAlarmValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedLowAlarm), -35.0M, 30.0M, 1M, -20M, out defaultLowAlarm);
			LowProtectValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedLowProtect), -35.0M, 30.0M, 1M, -25M, out defaultLowProtect);
			LowReleaseValues = ParamSetting.Get<EnvironmentTemperatureSettingsViewModel, decimal>(parameters, nameof(SelectedLowRelease), -35.0M, 30.0M, 1M, -20M, out defaultLowRelease);
		}

		/// <summary>
		/// Choice lists built in the constructor; the protected setters let derived classes replace
		/// them.
		/// </summary>
		public IList<decimal> HighAlarmValues { get; protected set; }
		public IList<decimal> HighProtectValues { get; protected set; }
		public IList<decimal> HighReleaseValues { get; protected set; }

		public IList<decimal> LowAlarmValues { get; protected set; }
		public IList<decimal> LowProtectValues { get; protected set; }
		public IList<decimal> LowReleaseValues { get; protected set; }

		private decimal? selectedHighAlarm;
		[FieldId("ENV OT alarm")]
		[RequiredProperty]
		public decimal? SelectedHighAlarm
		{
			get => selectedHighAlarm;
			// SetProperty receives RaisePropertiesChanged as its callback, so one setter can
			// refresh all six selections, not only its own.
			set => SetProperty(ref selectedHighAlarm, value, nameof(SelectedHighAlarm), RaisePropertiesChanged);
		}

		private decimal? selectedHighProtect;
		/// <summary>
		/// Protect and release name each other in Compare with opposite signs, 1 here and -1 on
		/// release, so the pair is linked from both sides. The low pair uses the reverse signs.
		/// </summary>
		[FieldId("ENV OT protect")]
		[RequiredProperty]
		[Compare(nameof(SelectedHighRelease), 1)]
		public decimal? SelectedHighProtect
		{
			get => selectedHighProtect;
			set => SetProperty(ref selectedHighProtect, value, nameof(SelectedHighProtect), RaisePropertiesChanged);
		}

		private decimal? selectedHighRelease;
		[FieldId("ENV OTP release")]
		[RequiredProperty]
		[Compare(nameof(SelectedHighProtect), -1)]
		public decimal? SelectedHighRelease
		{
			get => selectedHighRelease;
			set => SetProperty(ref selectedHighRelease, value, nameof(SelectedHighRelease), RaisePropertiesChanged);
		}

		private decimal? selectedLowAlarm;
		[FieldId("ENV UT alarm")]
		[RequiredProperty]
		public decimal? SelectedLowAlarm
		{
			get => selectedLowAlarm;
			set => SetProperty(ref selectedLowAlarm, value, nameof(SelectedLowAlarm), RaisePropertiesChanged);
		}

		private decimal? selectedLowProtect;
		[FieldId("ENV UT protect")]
		[RequiredProperty]
		[Compare(nameof(SelectedLowRelease), -1)]
		public decimal? SelectedLowProtect
		{
			get => selectedLowProtect;
			set => SetProperty(ref selectedLowProtect, value, nameof(SelectedLowProtect), RaisePropertiesChanged);
		}

		private decimal? selectedLowRelease;
		[FieldId("ENV UTP release")]
		[RequiredProperty]
		[Compare(nameof(SelectedLowProtect), 1)]
		public decimal? SelectedLowRelease
		{
			get => selectedLowRelease;
			set => SetProperty(ref selectedLowRelease, value, nameof(SelectedLowRelease), RaisePropertiesChanged);
		}

		/// <summary>
		/// Resets base state first, then nulls every selection; Write needs all six set again
		/// before it can run.
		/// </summary>
		public override void Clear()
		{
			base.Clear();
			SelectedHighAlarm = null;
			SelectedHighProtect = null;
			SelectedHighRelease = null;
			SelectedLowAlarm = null;
			SelectedLowProtect = null;
			SelectedLowRelease = null;
		}

		/// <summary>
		/// Base defaults come first, then the six values stored by the constructor.
		/// </summary>
		public override void Default()
		{
			base.Default();
			SelectedHighAlarm = defaultHighAlarm;
			SelectedHighProtect = defaultHighProtect;
			SelectedHighRelease = defaultHighRelease;
			SelectedLowAlarm = defaultLowAlarm;
			SelectedLowProtect = defaultLowProtect;
			SelectedLowRelease = defaultLowRelease;
		}

		/// <summary>
		/// Notifies all six selections together, so a change to one also refreshes bindings on the
		/// values it is compared with.
		/// </summary>
		protected override void RaisePropertiesChanged()
		{
			RaisePropertyChanged(nameof(SelectedHighAlarm));
			RaisePropertyChanged(nameof(SelectedHighProtect));
			RaisePropertyChanged(nameof(SelectedHighRelease));
			RaisePropertyChanged(nameof(SelectedLowAlarm));
			RaisePropertyChanged(nameof(SelectedLowProtect));
			RaisePropertyChanged(nameof(SelectedLowRelease));
		}

		/// <summary>
		/// IsChecked is true only when Control equals ENABLE; any other control value leaves it
		/// unchecked. The selections are filled high trio first, each from the Value of its
		/// response field.
		/// </summary>
		public override void Read(IBatteryService batteryService, byte address)
		{
			var response = batteryService.GetAmbientTemperature(address);
			IsChecked = response.Control == BatteryEnableDisable.ENABLE;
			SelectedHighAlarm = response.AmbientHighAlarm.Value;
			SelectedHighProtect = response.EnvironmentalHighProtection.Value;
			SelectedHighRelease = response.EnvironmentalHighRecovery.Value;
			SelectedLowAlarm = response.AmbientLowAlarm.Value;
			SelectedLowProtect = response.EnvironmentalLowProtection.Value;
			SelectedLowRelease = response.EnvironmentalLowRecovery.Value;
		}

		/// <summary>
		/// Sends the low trio before the high trio, the reverse of Read's order. Each selection is
		/// read through .Value, so a null left by Clear throws InvalidOperationException.
		/// </summary>
		public override void Write(IBatteryService batteryService, byte address) => batteryService.SetAmbientTemperature(address, IsChecked ? BatteryEnableDisable.ENABLE : BatteryEnableDisable.DISENABLE, new Temperature(SelectedLowAlarm.Value), new Temperature(SelectedLowProtect.Value), new Temperature(SelectedLowRelease.Value), new Temperature(SelectedHighAlarm.Value), new Temperature(SelectedHighProtect.Value), new Temperature(SelectedHighRelease.Value));
	}
}
