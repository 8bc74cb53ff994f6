/*
 * Declares lookup by enum value and replacement by type for enum-keyed lists. It also builds one
 * resource entry per declared enum value and applies pending updates to the list while doing so.
 * GetValue supplies each entry's current item, and ChangeItem and Remove carry out the updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixledex.Validation;

namespace Ixledex.Resource.Model
{
    public interface IEnumResourceList<T, TEnum> : IResourceObject<T>, IList<T> where T : IEnumObject<TEnum> where TEnum : struct, Enum
    {
        /// <summary>
        /// get enum object by type
        /// </summary>
        /// <param name="type">enum value</param>
        public T Get(TEnum type);

        /// <summary>
        /// remove(if exists) and add new enum object
        /// </summary>
        /// <param name="item">an enum object</param>
        public void ChangeItem(T item);

        /// <summary>
        /// Resource info list based on type
        /// </summary>
        /// <param name="value">source object</param>
        /// <param name="prefix">resource prefix</param>
        public new static IReadOnlyList<ResourceInfo> ResourceInfos(object value, string prefix, IDictionary<string, object> updateValues)
        {
            var result = new List<ResourceInfo>();

            var typedValue = value as IEnumResourceList<T, TEnum>;

            foreach (var i in Enum.GetValues(typeof(TEnum)).OfType<TEnum>())
            {
                // The key is the prefix plus the enum name, so prefix "Company.Phones." and value
                // Mobile give "Company.Phones.Mobile". Every declared value gets an entry, whether
                // or not the list holds an item for it.
                var itemKey = $"{prefix}{i}";
                var item = new ResourceInfo
                {
                    Key = itemKey,
                    IsSecret = false,
                    ObjectValue = GetValue(i, value)
                };

                // A T value replaces the item of that type and becomes NewValue. Null removes the
                // item and leaves NewValue unset, and any other value changes nothing. Without a
                // matching update, NewValue mirrors the current item.
                if (typedValue != null && updateValues != null && updateValues.TryGetValue(itemKey, out var newObjectValue))
                {
                    if (newObjectValue is T newEnumValue)
                    {
                        typedValue.ChangeItem(newEnumValue);
                        item.NewValue = newEnumValue;
                    }
                    else if (newObjectValue == null)
                    {
                        var existingItem = typedValue.Get(i);
                        if (existingItem != null) typedValue.Remove(existingItem);
                    }
                }
                else
                {
                    item.NewValue = item.ObjectValue;
                }

                result.Add(item);
            }

            return result;
        }

        public static T GetValue(TEnum e, object value)
        {
            // A null source, or one that is not this list type, yields default(T), so entries for
            // a missing list still appear with empty values.
            if (value == null) return default(T);

            var list = value as IEnumResourceList<T, TEnum>;
            if (list == null) return default(T);
            return list.Get(e);
        }
    }
}
