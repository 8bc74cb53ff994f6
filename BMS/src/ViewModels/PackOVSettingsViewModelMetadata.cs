/*
 * Supplies only attributes for PackOVSettingsViewModel's four selections. The Compare targets use
 * nameof on that class, so renaming its properties breaks this file at compile time. Protect
 * carries sign 1 and release carries -1.
 */
using BMS.MVVM;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace BMS.ViewModels
{
	internal class PackOVSettingsViewModelMetadata
	{
		[FieldId("Pack OV alarm")]
		[RequiredProperty]
		public decimal? SelectedAlarm { get; set; }

		[FieldId("Pack OV protect")]
		[RequiredProperty]
		[Compare(nameof(PackOVSettingsViewModel.SelectedRelease), 1)]
		public decimal? SelectedProtect { get; set; }

		[FieldId("Pack OVP release")]
		[RequiredProperty]
		[Compare(nameof(PackOVSettingsViewModel.SelectedProtect), -1)]
		public decimal? SelectedRelease { get; set; }

		[FieldId("Pack OVP delay time")]
		[RequiredProperty]
		public ushort? SelectedDelay { get; set; }
	}
}

#pragma warning restore 1591
