/*
 * Holds only attributes for the MOSFET view model's SelectedAlarm, SelectedProtect and
 * SelectedRelease: field ids, required flags, and a Compare pair that ties protect and release to
 * each other with signs 1 and -1.
 */
using BMS.MVVM;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace BMS.ViewModels
{
	internal class MOSFETTemperatureSettingsViewModelMetadata
	{
		[FieldId("MOS OT alarm")]
		[RequiredProperty]
		public decimal? SelectedAlarm { get; set; }

		[FieldId("MOS OT protect")]
		[RequiredProperty]
		[Compare(nameof(MOSFETTemperatureSettingsViewModel.SelectedRelease), 1)]
		public decimal? SelectedProtect { get; set; }

		[FieldId("MOS OTP release")]
		[RequiredProperty]
		[Compare(nameof(MOSFETTemperatureSettingsViewModel.SelectedProtect), -1)]
		public decimal? SelectedRelease { get; set; }
	}
}

#pragma warning restore 1591
