/*
 * Applies authorization keys to resource objects. It lists the entries a caller may see, hashes
 * all entries, strips or masks unauthorized and secret properties, and merges authorized changes
 * from another instance. Filter and Update share the same key handling: authorized plus visible
 * keys, with the leading type-name segment removed, then split per nested property and passed down
 * recursively. Update filters its incoming value first, so only authorized, unmasked values can
 * reach the source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixledex.Json;
using Ixledex.Systems;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public static class ResourceObjectHelper
    {
        /// <summary>
        /// Creates a SHA256 hash based on all resources of the object.
        /// </summary>
        /// <typeparam name="T">Resource object type</typeparam>
        /// <param name="source">Object whose resources are hashed.</param>
        /// <returns>String with size of 64.</returns>
        public static string Hash<T>(T source) where T : class, IResourceObject
        {
            // ResourceInfos(null) yields every key without reading values, so all entries are
            // included. Sorting by key keeps the serialized form, and so the hash, stable.
            var resourceInfos = ResourceObjectHelper.Resources(source, IResourceObject<T>.ResourceInfos(null).Select(i => i.Key).ToHashSet());
            return System.Text.Json.JsonSerializer.Serialize(resourceInfos?.OrderBy(i => i.Key), TypedObject.Options).Sha256();
        }

        /// <summary>
        /// Resource name for an object.
        /// </summary>
        public static string ResourceName<T>() => typeof(T).Name;

        /// <summary>
        /// Return the resource infos of the object the user is authorized for.
        /// </summary>
        public static IReadOnlyList<ResourceInfo> Resources<T>(T source, ISet<string> authorizedResources) where T : class, IResourceObject
        {
            var resourceInfos = IResourceObject<T>.ResourceInfos(source);
            // Matches full dotted keys such as "Company.Address.Street".
            return resourceInfos.Where(i => authorizedResources.Contains(i.Key)).ToList();
        }

        /// <summary>
        /// Removes all non authorized resources.
        /// </summary>
        public static void Filter<T>(T source, ISet<string> authorizedResources) where T : class, IResourceObject
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (authorizedResources == null) throw new ArgumentNullException(nameof(authorizedResources));
            HashSet<string> authResources = new HashSet<string>(authorizedResources);
            if (source.VisibleResources() != null)
                authResources.AddRange(source.VisibleResources());

            // Removes a leading "TypeName." regardless of case: for type Company,
            // "company.Address.Street" becomes "Address.Street". Keys without that prefix stay as
            // they are.
            HashSet<string> resources = authResources.Select(i => Regex.Replace(i, "^" + Regex.Escape($"{ResourceObjectHelper.ResourceName<T>()}."), string.Empty, RegexOptions.IgnoreCase)).ToHashSet();

            foreach (var prop in typeof(T).GetProperties())
            {
                var resourceIgnore = prop.GetCustomAttribute<ResourceIgnoreAttribute>();
                if (resourceIgnore != null)
                {
                    continue;
                }

                string propertyName = prop.Name;
                if (typeof(IResourceObject).IsAssignableFrom(prop.PropertyType))
                {
                    // A nested object receives only its own keys, with the property segment
                    // removed: "Address.Street" becomes "Street" for Address, and an enum list
                    // gets bare enum names. A nested object with no matching keys is stripped
                    // entirely.
                    var resForProperty = resources.Where(i => i.StartsWith(propertyName + ".")).Select(i => Regex.Replace(i, "^" + Regex.Escape(propertyName + "."), string.Empty, RegexOptions.IgnoreCase)).ToHashSet();
                    var val = prop.GetValue(source);
                    if (val != null) ((IResourceObject)val).Filter(resForProperty);
                    continue;
                }

                if (!resources.Contains(propertyName))
                {
                    // Unauthorized leaves are set to null only when they have a public setter;
                    // read-only ones keep their value.
                    if (prop.GetSetMethod() != null) prop.SetValue(source, null);
                }
                else
                {
                    var isSecret = prop.GetCustomAttribute<SecretAttribute>() != null;
                    // Authorized secret values are replaced by the placeholder, so the real value
                    // is not exposed.
                    if (isSecret && prop.GetSetMethod() != null) prop.SetValue(source, SecretAttribute.SecretValue);
                }
            }
        }

        public static void Update<T>(T source, object newValue, ISet<string> authorizedResources) where T : class, IResourceObject
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            // A null new value leaves nothing to merge.
            if (newValue == null) return;
            if (authorizedResources == null) throw new ArgumentNullException(nameof(authorizedResources));
            var typedNewValue = newValue as T;
            if (typedNewValue == null) throw new ArgumentException(string.Format("Invalid type excepted: {0} current: {1}", typeof(T), newValue.GetType()));
            ((IResourceObject)typedNewValue).Filter(authorizedResources);
            // By this point the incoming object has been filtered in place, which changes the
            // caller's instance: unauthorized leaves are null and secrets hold the placeholder.
            HashSet<string> authResources = new HashSet<string>(authorizedResources);
            if (source.VisibleResources() != null)
                authResources.AddRange(source.VisibleResources());
            HashSet<string> resources = authResources.Select(i => Regex.Replace(i, "^" + Regex.Escape($"{ResourceObjectHelper.ResourceName<T>()}."), string.Empty, RegexOptions.IgnoreCase)).ToHashSet();

            // Only properties with a public setter take part, including nested resource objects.
            foreach (var pi in typeof(T).GetProperties().Where(pi => pi.GetSetMethod() != null))
            {
                var resourceIgnore = pi.GetCustomAttribute<ResourceIgnoreAttribute>();
                if (resourceIgnore != null)
                {
                    continue;
                }

                string propertyName = pi.Name;
                if (typeof(IResourceObject).IsAssignableFrom(pi.PropertyType))
                {
                    var resForProperty = resources.Where(i => i.StartsWith(propertyName + ".")).Select(i => Regex.Replace(i, "^" + Regex.Escape(propertyName + "."), string.Empty, RegexOptions.IgnoreCase)).ToHashSet();
                    var sourceObject = pi.GetValue(source);
                    var newObject = pi.GetValue(typedNewValue);
                    // A missing source object takes the filtered new one whole. Otherwise the
                    // nested object merges in place, and nothing happens when both are null.
                    if (sourceObject == null && newObject != null)
                    {
                        ((IResourceObject)newObject).Filter(resForProperty);
                        pi.SetValue(source, newObject);
                    }
                    else
                    {
                        ((IResourceObject)sourceObject)?.Update(newObject, resForProperty);
                    }
                    continue;
                }

                // Unauthorized properties keep their source value.
                if (!resources.Contains(propertyName))
                {
                    continue;
                }
                var isSecret = pi.GetCustomAttribute<SecretAttribute>() != null;
                // Secrets are skipped so the placeholder left by filtering never overwrites the
                // stored value. Null new values are ignored, so Update cannot clear a leaf: a
                // source Name of "X" with a new Name of null stays "X".
                if (!isSecret)
                {
                    var val = pi.GetValue(typedNewValue);
                    if (val != null)
                    {
                        pi.SetValue(source, val);
                    }
                }
            }
        }
    }
}
