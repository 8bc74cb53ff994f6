/*
 * Attribute that tags a property with an id, which ValidationHelper treats as a resource key for
 * the display name and returns from GetFieldIdValue.
 */
using System;

namespace BMS.ViewModels
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class FieldIdAttribute : Attribute
    {
        public FieldIdAttribute(string id)
        {
            Id = id;
        }
        public string Id { get; }
    }
}
