/*
 * Supplies only attributes for PackUVSettingsViewModel's four selections. The Compare signs are
 * the reverse of the overvoltage metadata, with -1 on protect and 1 on release, and the delay is
 * required like the voltages.
 */
using BMS.MVVM;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace BMS.ViewModels
{
	internal class PackUVSettingsViewModelMetadata
	{
		[FieldId("Pack UV alarm")]
		[RequiredProperty]
		public decimal? SelectedAlarm { get; set; }

		[FieldId("Pack UV protect")]
		[RequiredProperty]
		[Compare(nameof(PackUVSettingsViewModel.SelectedRelease), -1)]
		public decimal? SelectedProtect { get; set; }

		[FieldId("Pack UVP release")]
		[RequiredProperty]
		[Compare(nameof(PackUVSettingsViewModel.SelectedProtect), 1)]
		public decimal? SelectedRelease { get; set; }

		[FieldId("Pack UVP delay time")]
		[RequiredProperty]
		public ushort? SelectedDelay { get; set; }
	}
}

#pragma warning restore 1591
