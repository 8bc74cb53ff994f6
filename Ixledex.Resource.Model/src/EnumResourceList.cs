/*
 * Holds at most one intended item per enum value of TEnum, matched by the enum name of each item's
 * Type, and lets authorization keys made of those names decide which items stay. Filter and Update
 * rebuild or replace items through the base List methods, ChangeItem swaps the item for one type,
 * and Get finds it. Every type comparison goes through the Type's string form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public class EnumResourceList<T, TEnum> : List<T>, IEnumResourceList<T, TEnum>, IValidateObject where T : IEnumObject<TEnum> where TEnum : struct, Enum
    {
        /// <summary>
        /// first enum object of the given type
        /// </summary>
        public T Get(TEnum type)
        {
            // Compares enum names rather than enum values, and returns default(T) when no item has
            // that type.
            return this.FirstOrDefault(i => i.Type.ToString() == type.ToString());
        }
        private static Func<T, string> ResourceTypeSelector
        {
            get
            {
                return (c) => c.Type.ToString();
            }
        }

        #region Interface Implementation

        /// <summary>
        /// Resource info list based on type
        /// </summary>
        /// <param name="value">source object</param>
        /// <param name="prefix">resource prefix</param>
        IReadOnlyList<ResourceInfo> IResourceObject.ResourceInfos(object value, string prefix, IDictionary<string, object> updateValues)
        {
            // Delegates to the property walk of IResourceObject<T>, so the keys come from T's
            // properties rather than from the enum values.
            return IResourceObject<T>.ResourceInfos(value, prefix, updateValues);
        }

        /// <summary>
        /// Remove resources
        /// </summary>
        void IResourceObject.Filter(ISet<string> authorizedResources)
        {
            if (authorizedResources == null) throw new ArgumentNullException(nameof(authorizedResources));
            // The items are copied first because the list is cleared before it is refilled. Keys
            // here are bare enum names: with authorized {"Mobile"}, items {Mobile, Fax} become
            // {Mobile}, and an empty set leaves the list empty.
            List<T> previousItems = new List<T>(this);
            this.Clear();
            if (!authorizedResources.Any()) return;
            base.AddRange(previousItems.Where(i => authorizedResources.Contains(ResourceTypeSelector(i))));
        }

        /// <summary>
        /// Replace authorized items with the ones of the new value
        /// </summary>
        void IResourceObject.Update(object newValue, ISet<string> authorizedResources)
        {
            if (newValue == null) return;
            if (authorizedResources == null) throw new ArgumentNullException(nameof(authorizedResources));
            var newItems = newValue as EnumResourceList<T, TEnum>;
            if (newItems == null) throw new ArgumentException(string.Format("Invalid type excepted: {0} current: {1}", typeof(EnumResourceList<T, TEnum>), newValue.GetType()));
            ((IResourceObject)newItems).Filter(authorizedResources);
            foreach (var item in this.Where(i => authorizedResources.Contains(ResourceTypeSelector(i))).ToList())
                base.Remove(item);
            base.AddRange(newItems);
        }

        public void ChangeItem(T item)
        {
            // Only the first item with the same type name is removed, and the new item is
            // appended, so it moves to the end of the list.
            var existingItem = this.FirstOrDefault(i => ResourceTypeSelector(i) == ResourceTypeSelector(item));
            if (existingItem != null) base.Remove(existingItem);
            base.Add(item);
        }

        ISet<string> IResourceObject.VisibleResources()
        {
            // Null means no keys are added beyond the authorized ones.
            return null;
        }

        string IValidateObject.MemberName { get; set; }
        #endregion
    }
}
