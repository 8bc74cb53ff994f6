/*
 * One opening interval within a day, with both ends required in 24-hour HH:mm form.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class OpenDayValue : ValidateObject
    {
        /// <summary>
        /// Accepts 00:00 through 23:59 with two-digit hours, so "24:00" and "8:00" fail.
        /// </summary>
        [Required]
        [RegularExpression("^((0[0-9])|([1][0-9])|(2[0-3]))[:][0-5][0-9]$")]
        [JsonPropertyName("from")]
        public string From { get; set; }

        [Required]
        [RegularExpression("^((0[0-9])|([1][0-9])|(2[0-3]))[:][0-5][0-9]$")]
        [JsonPropertyName("to")]
        public string To { get; set; }
        /// <summary>
        /// Gives, for example, "08:00-12:00", which the open-hours validation messages embed.
        /// </summary>
        public override string ToString() => From + "-" + To;
    }
}
