/*
 * Status of one remote session; SessionId has no JSON name attribute, so unlike the other
 * properties its name follows the serializer's naming policy.
 */
using System;
using System.Text.Json.Serialization;

namespace BMS.Abstractions.Interfaces
{
    public class SessionInfo
    {
        [JsonPropertyName("created")]
        public DateTimeOffset Created { get; set; }

        public string SessionId { get; set; }

        [JsonPropertyName("state")]
        public SessionState State { get; set; }

        [JsonPropertyName("error")]
        public string Error { get; set; }

        [JsonPropertyName("errorCode")]
        public string ErrorCode { get; set; }

        [JsonPropertyName("successResponse")]
        public string SuccessResponse { get; set; }
    }
}
