/*
 * JSON shapes for a password change request and an identity result carrying a success flag and a
 * list of coded error descriptions.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BMS.MVVM.Models
{
    public class ChangePasswordModel
    {
        [JsonPropertyName("oldPassword")]
        public string OldPassword { get; set; }

        /// <summary>
        /// The new password is sent under the JSON name "password", not a separate new-password
        /// key.
        /// </summary>
        [JsonPropertyName("password")]
        public string Password { get; set; }

        [JsonPropertyName("confirmPassword")]
        public string ConfirmPassword { get; set; }
    }

    public class IdentityResult
    {
        /// <summary>
        /// Nullable, so a payload without "succeeded" deserializes to null instead of false.
        /// </summary>
        [JsonPropertyName("succeeded")]
        public bool? Succeeded { get; set; }

        [JsonPropertyName("errors")]
        public ICollection<IdentityError> Errors { get; set; }
    }

    public class IdentityError
    {
        [JsonPropertyName("code")]
        public string Code { get; set; }

        [JsonPropertyName("description")]
        public string Description { get; set; }
    }
}
