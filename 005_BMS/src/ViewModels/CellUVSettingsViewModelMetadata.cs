using BMS.MVVM;
using System.Runtime.CompilerServices;

#pragma warning disable 1591

namespace BMS.ViewModels
{
	internal class CellUVSettingsViewModelMetadata
	{
		[FieldId("Cell UV alarm")]
		[RequiredProperty]
		public decimal? SelectedAlarm { get; set; }

		/// <summary>
		/// Protect is compared against release with sign -1, so an undervoltage cutoff is expected
		/// to sit below the voltage at which it releases.
		/// </summary>
		[FieldId("Cell UV protect")]
		[RequiredProperty]
		[Compare(nameof(CellUVSettingsViewModel.SelectedRelease), -1)]
		public decimal? SelectedProtect { get; set; }

		[FieldId("Cell UVP release")]
		[RequiredProperty]
		[Compare(nameof(CellUVSettingsViewModel.SelectedProtect), 1)]
		public decimal? SelectedRelease { get; set; }

		[FieldId("Cell UVP delay time")]
		[RequiredProperty]
		public ushort? SelectedDelay { get; set; }
	}
}

#pragma warning restore 1591
