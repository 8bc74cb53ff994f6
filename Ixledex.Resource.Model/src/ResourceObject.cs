/*
 * Builds the flat list of resource entries for a type by reflecting over its public properties. It
 * also gives resource-aware classes a base that routes filtering and updating to
 * ResourceObjectHelper. Keys are dotted paths that start with the type name. Nested resource
 * objects and enum lists recurse through their own static ResourceInfos with an extended prefix,
 * while plain properties become single entries. When update values are passed, missing nested
 * objects are created so the updates have somewhere to land.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public interface IResourceObject<T> : IResourceObject
    {
        public static IReadOnlyList<ResourceInfo> ResourceInfos(object value, string prefix = null, IDictionary<string, object> updateValues = null)
        {
            var result = new List<ResourceInfo>();
            // The default prefix is the type name plus a dot, for example "Company."; nested calls
            // always pass their own prefix.
            if (string.IsNullOrEmpty(prefix)) prefix = ResourceObjectHelper.ResourceName<T>() + ".";
            foreach (var prop in typeof(T).GetProperties())
            {
                var resourceIgnore = prop.GetCustomAttribute<ResourceIgnoreAttribute>();
                if (resourceIgnore != null)
                {
                    continue;
                }
                string propertyName = prop.Name;
                var propertyType = prop.PropertyType;
                // Both lookups run before branching. An enum list also implements
                // IResourceObject<>, so the enum branch is tested first to make it use the
                // enum-keyed entries.
                var enumResourceType = propertyType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumResourceList<,>));
                var resourceObjectType = propertyType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IResourceObject<>));
                if (enumResourceType != null)
                {
                    var enumToUpdate = value == null ? null : prop.GetValue(value);
                    var enumResourceListPrefix = prefix + propertyName + ".";
                    // A null list is created only when some update under its prefix is non-null,
                    // the parent exists and the property has a public setter. Otherwise
                    // enumToUpdate stays null and the entries carry default values.
                    if (value != null && updateValues != null && updateValues.Any(i => i.Key.StartsWith(enumResourceListPrefix) && i.Value != null) && enumToUpdate == null && prop.GetSetMethod() != null)
                    {
                        enumToUpdate = Activator.CreateInstance(propertyType);
                        prop.SetValue(value, enumToUpdate);
                    }
                    // The static method is looked up on the closed interface type and invoked with
                    // a null target, because static interface members have no instance.
                    var resourceInfosMethod = enumResourceType.GetMethod(nameof(IResourceObject<object>.ResourceInfos), [typeof(object), typeof(string), typeof(IDictionary<string, object>)]);
                    var res = resourceInfosMethod.Invoke(null, [enumToUpdate, enumResourceListPrefix, updateValues]);
                    if (res is IEnumerable<ResourceInfo> collection) result.AddRange(collection);
                }
                else if (resourceObjectType != null)
                {
                    var resourceObjectToUpdate = value == null ? null : prop.GetValue(value);
                    var resourceObjectPrefix = prefix + propertyName + ".";
                    if (value != null && updateValues != null && updateValues.Any(i => i.Key.StartsWith(resourceObjectPrefix) && i.Value != null) && resourceObjectToUpdate == null && prop.GetSetMethod() != null)
                    {
                        resourceObjectToUpdate = Activator.CreateInstance(propertyType);
                        prop.SetValue(value, resourceObjectToUpdate);
                    }
                    var resourceInfosMethod = resourceObjectType.GetMethod(nameof(IResourceObject<object>.ResourceInfos), [typeof(object), typeof(string), typeof(IDictionary<string, object>)]);
                    var res = resourceInfosMethod.Invoke(null, [resourceObjectToUpdate, resourceObjectPrefix, updateValues]);
                    if (res is IEnumerable<ResourceInfo> collection) result.AddRange(collection);
                }
                else
                {
                    // Non-generic resource objects are expanded one level only, each of their
                    // properties becoming "prefix.Property.Sub" without deeper recursion.
                    if (typeof(IResourceObject).IsAssignableFrom(propertyType))
                    {
                        var resourceObjectValue = value == null ? null : prop.GetValue(value);
                        result.AddRange(propertyType.GetProperties().Select(pi => ResourceInfo.Create(resourceObjectValue, $"{prefix}{propertyName}.{pi.Name}", pi, updateValues)));
                    }
                    else
                    {
                        // A leaf key looks like "Company.Name". The value may be null, as when
                        // Hash collects keys only.
                        result.Add(ResourceInfo.Create(value, prefix + propertyName, prop, updateValues));
                    }
                }
            }

            return result;
        }
    }

    /// <summary>
    /// T is the derived model type, returned by Self, so the helper's reflection walks the derived
    /// class's properties.
    /// </summary>
    public abstract class ResourceObject<T> : ValidateObject, IResourceObject<T> where T : class, IResourceObject
    {
        #region IResourceObject

        /// <summary>
        /// Self object for IResourceObject
        /// </summary>
        protected abstract T Self();

        /// <summary>
        /// Keys returned here are added to the authorized set during Filter and Update; the default
        /// null adds none.
        /// </summary>
        protected virtual ISet<string> VisibleResources()
        {
            return null;
        }

        #endregion

        #region IResourceObject

        ISet<string> IResourceObject.VisibleResources()
        {
            return this.VisibleResources();
        }

        IReadOnlyList<ResourceInfo> IResourceObject.ResourceInfos(object value, string prefix, IDictionary<string, object> updateValues)
        {
            return IResourceObject<T>.ResourceInfos(value, prefix, updateValues);
        }

        /// <summary>
        /// Filter resource object
        /// </summary>
        void IResourceObject.Filter(ISet<string> authorizedResources)
        {
            // Filter and Update both act on Self(), so T's properties are walked.
            ResourceObjectHelper.Filter(this.Self(), authorizedResources);
        }

        void IResourceObject.Update(object newValue, ISet<string> authorizedResources)
        {
            ResourceObjectHelper.Update(this.Self(), newValue, authorizedResources);
        }
        #endregion
    }
}
