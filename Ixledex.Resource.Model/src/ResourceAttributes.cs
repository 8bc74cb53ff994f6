/*
 * Supplies the [Secret] and [ResourceIgnore] property markers and ResourceInfo. ResourceInfo
 * describes one property of an object by key, secrecy flag, current value and resulting value.
 * Create reads the value by reflection. When an update is supplied for the key, it writes that
 * update into the object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Ixledex.Json;

namespace Ixledex.Resource.Model
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SecretAttribute : Attribute
    {
        public const string SecretValue = "******";
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ResourceIgnoreAttribute : Attribute
    { }

    public class ResourceInfo
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        /// <summary>
        /// Wraps any non-null value in a TypedObject and unwraps it on read, so Value holds the
        /// serialized form.
        /// </summary>
        [JsonIgnore]
        public object ObjectValue
        {
            get => Value?.Value;
            set => Value = value == null ? null : new TypedObject(value);
        }

        [JsonIgnore]
        public object NewValue { get; set; }

        [JsonPropertyName("isSecret")]
        public bool IsSecret { get; set; }

        [JsonPropertyName("value")]
        public TypedObject Value { get; set; }

        /// <summary>
        /// ObjectValue keeps the value from before the update and NewValue the value after it; the
        /// two are equal when no update applies. GetSetMethod() returns only a public setter, so
        /// properties with a private setter or no setter are never written.
        /// </summary>
        [SuppressMessage("MicrosoftCodeAnalysisCorrectness", "RS1035:Do not use banned APIs", Justification = "<Pending>")]
        internal static ResourceInfo Create(object value, string propertyName, PropertyInfo propertyInfo, IDictionary<string, object> updateValues)
        {
            // Basic properties
            var resource = new ResourceInfo
            {
                Key = propertyName,
                IsSecret = propertyInfo.GetCustomAttribute<SecretAttribute>() != null,
                ObjectValue = value == null ? null : propertyInfo.GetValue(value)
            };

            // Update value
            // A missing object (no child was created for it) has nothing to write to.
            if (value != null && propertyInfo.GetSetMethod() != null && updateValues != null && updateValues.TryGetValue(resource.Key, out var newValue))
            {
                propertyInfo.SetValue(value, newValue);
                resource.NewValue = newValue;
            }
            else
            {
                resource.NewValue = resource.ObjectValue;
            }


            return resource;
        }
    }


}
