/*
 * Localization settings bound from JSON: culture name, language workbook file and default country
 * code, each falling back to its default here when its key is absent.
 */
using System.Text.Json.Serialization;

namespace BMS.MVVM
{
    public class Localization
    {
        [JsonPropertyName("cultureInfo")]
        public string CultureInfo { get; set; } = "en-US";

        [JsonPropertyName("languageFile")]
        public string LanguageFile { get; set; } = "language.xlsx";

        [JsonPropertyName("defaultCountry")]
        public string DefaultCountry { get; set; } = "HU";
    }
}
