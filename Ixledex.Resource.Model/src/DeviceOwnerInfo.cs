/*
 * Describes a party linked to a device by id, name, hash, a validated address and an optional
 * date. DeviceDto uses it for both OwnerInfo and PremiseInfo. CustomerDeviceOwnerInfo only adds a
 * distinct type name.
 */
using System;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model;

public class DeviceOwnerInfo : ValidateObject
{
	[JsonPropertyName("id")]
	public string Id { get; set; }
	
	[JsonPropertyName("name")]
	public string Name { get; set; } 

	[JsonPropertyName("hash")]
	public string Hash { get; set; }

	[ValidateObject]
	[JsonPropertyName("address")]
	public BaseAddress Address { get; set; }

	[JsonPropertyName("date")]
	public DateTimeOffset? Date { get; set; }
}

public class CustomerDeviceOwnerInfo : DeviceOwnerInfo
{}
