/*
 * Holds a nullable last-communication time, which stays null when unset.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model;

public class DeviceRemoteStatus : ValidateObject
{
    [JsonPropertyName("lastCommunication")]
    public DateTimeOffset? LastCommunication { get; set; }
}
