/*
 * Defines contact records. BaseContact carries a required name, email and phone with format
 * checks. Contact<T> adds a required enum Type, written as its name. Contact fixes T to
 * ContactType for lists keyed by that enum.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Ixledex.Validation;

namespace Ixledex.Resource.Model;

public class BaseContact : ValidateObject
{
    [Required]
    [ValidateObject]
    [JsonPropertyName("name")]
    public Name Name { get; set; }

    [JsonPropertyName("gender")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public GenderType? Gender { get; set; }

    [Required]
    [EmailAddress]
    [JsonPropertyName("email")]
    public string Email { get; set; }
    
    /// <summary>
    /// Needs "+" or "00", then 10 to 14 digits: "+36201234567" and "0036201234567" both pass.
    /// </summary>
    [Required]
    [RegularExpression("^([+]|00)[0-9]{1,5}[0-9]{9}$")]
    [JsonPropertyName("phone")]
    public string Phone { get; set; }
}

public class Contact<T> : BaseContact, IEnumObject<T>
    where T: struct, Enum
{
    [Required]
    [JsonPropertyName("type")]
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public T Type { get; set; } 
}

public class Contact : Contact<ContactType>
{}
