/*
 * Gives each of the charging view model's property names for the alarm, protect and delay
 * selections a FieldId label and a RequiredProperty marker.
 */
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    class ChargingOvercurrentSettingsViewModelMetadata
    {
        [FieldId("CHG OC alarm")]
        [RequiredProperty]
        public decimal? SelectedAlarm { get; set; }

        [FieldId("CHG OC protect")]
        [RequiredProperty]
        public decimal? SelectedProtect { get; set; }

        [FieldId("CHG OCP delay time")]
        [RequiredProperty]
        public ushort? SelectedDelay { get; set; }
    }
}
