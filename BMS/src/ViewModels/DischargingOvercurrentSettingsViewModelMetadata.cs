/*
 * Gives the inherited alarm, protect and delay property names of the discharging view model
 * FieldId labels for the first discharge level and RequiredProperty markers.
 */
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    class DischargingOvercurrentSettingsViewModelMetadata
    {
        [FieldId("DSG OC alarm")]
        [RequiredProperty]
        public decimal? SelectedAlarm { get; set; }

        [FieldId("DSG OC 1 protect")]
        [RequiredProperty]
        public decimal? SelectedProtect { get; set; }

        [FieldId("DSG OCP 1 delay time")]
        [RequiredProperty]
        public ushort? SelectedDelay { get; set; }
    }
}
