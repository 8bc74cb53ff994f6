/*
 * Wraps the JSON "settings" array as a list of ParamSetting entries; the list stays null if the
 * key is absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using BMS.ViewModels;

namespace BMS.MVVM
{
    public class Parameters
    {
        [JsonPropertyName("settings")]
        public List<ParamSetting> Settings { get; set; }
    }
}
