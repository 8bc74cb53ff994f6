/*
 * Static helpers that run DataAnnotations validation over TypeDescriptor properties and resolve
 * display names. Single-property checks collect the ValidationAttributes on the property's
 * descriptor and pass them to Validator.TryValidateValue, with a context carrying the member name.
 * Whole-object checks loop over every property and stop at the first failing one. GetErrors and
 * GetDataErrorInfo turn those results into message strings. Display-name lookups go through an
 * associated-metadata descriptor, so attributes declared on a metadata class count as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace BMS.ViewModels
{
    public static class ValidationHelper
    {
        public static object GetPropertyValue(object obj, string propertyName)
        {
            // Any failure while reading the property, including one thrown by its getter, is
            // swallowed and yields null.
            try
            {
                // Find with ignoreCase false makes this lookup case-sensitive; an unknown name
                // gives null.
                return GetPropertyValue(obj, TypeDescriptor.GetProperties(obj).Find(propertyName, false));
            }
            catch
            {
                return null;
            }
        }

        static object GetPropertyValue(object obj, PropertyDescriptor property)
        {
            if (property == null) return null;
            return property.GetValue(obj);
        }

        public static bool IsValid(object obj, string propertyName)
        {
            return IsValid(obj, GetPropertyValue(obj, propertyName), propertyName);
        }

        public static bool IsValid(object obj, string propertyName, out IList<ValidationResult> validationResults)
        {
            return IsValid(obj, GetPropertyValue(obj, propertyName), propertyName, out validationResults);
        }

        public static bool IsValid(object obj, object value, string propertyName)
        {
            // The discard drops the result list, so only the pass or fail outcome reaches the
            // caller.
            return IsValid(obj, value, propertyName, out _);
        }

        public static bool IsValid(object obj, object value, string propertyName, out IList<ValidationResult> validationResults)
        {
            validationResults = new List<ValidationResult>();
            var property = TypeDescriptor.GetProperties(obj)[propertyName];
            // An unknown property name counts as valid and leaves the result list empty.
            if(property == null) return true;
            return IsValid(obj, value, property, validationResults);
        }

        static bool IsValid(object obj, PropertyDescriptor property, out IList<ValidationResult> validationResults)
        {
            validationResults = new List<ValidationResult>();
            if (property == null) return true;
            return IsValid(obj, GetPropertyValue(obj, property), property, validationResults);
        }

        static bool IsValid(object obj, object value, PropertyDescriptor property, IList<ValidationResult> validationResults)
        {
            // Only ValidationAttributes take part; other attributes on the descriptor, such as
            // FieldIdAttribute, are ignored.
            List<ValidationAttribute> list = new List<ValidationAttribute>();
            foreach (object attribute in property.Attributes)
            {
                if (attribute is ValidationAttribute item) list.Add(item);
            }
            // A property without validation attributes is valid without calling the validator.
            if (list.Count == 0) return true;
            // The context's MemberName is set so attributes can read it and name the failing
            // field.
            return Validator.TryValidateValue(value, new ValidationContext(obj, null, null)
            {
                MemberName = property.Name
            }, validationResults, list);
        }

        public static bool IsValid(object obj)
        {
            return IsValid(obj, false, out _);
        }

        /// <summary>
        /// With allError false, the loop returns at the first failing property, so
        /// validationResults holds only that property's errors. The public callers in this class
        /// always pass false.
        /// </summary>
        static bool IsValid(object obj, bool allError, out IList<ValidationResult> validationResults)
        {
            validationResults = new List<ValidationResult>();
            bool valid = true;
            var properties = TypeDescriptor.GetProperties(obj);
            for (int i = 0; i < properties.Count; i++)
            {
                if (!IsValid(obj, properties[i], out var r))
                {
                    valid = false;
                    foreach (var item in r) validationResults.Add(item);
                    if (!allError) return valid;
                }
            }
            return valid;
        }

        public static IEnumerable<string> GetErrors(object obj, string propertyName)
        {
            IsValid(obj, propertyName, out var errors);
            // The returned sequence is deferred but reads a list already filled, so it does not
            // revalidate.
            return errors.Select(i=>i.ErrorMessage);
        }

        public static string GetDataErrorInfo(object obj, string propertyName)
        {
            // Returns null when valid; otherwise the first error message, the form expected by
            // IDataErrorInfo indexers.
            return IsValid(obj, propertyName, out var errors) || errors.Count == 0 ? null : errors.First().ErrorMessage;
        }

        public static string GetDataErrorInfo(object obj)
        {
            // Reports only the first error of the first invalid property, or null when every
            // property passes.
            return IsValid(obj, false, out var errors) || errors.Count == 0 ? null : errors.First().ErrorMessage;
        }

        public static ICustomTypeDescriptor GetTypeDescriptor(Type type)
        {
            // Reads the type's attributes together with any declared on its associated metadata
            // class.
            return new AssociatedMetadataTypeTypeDescriptionProvider(type).GetTypeDescriptor(type);
        }

        public static string GetDisplayNameForProperty(Type containerType, string propertyName)
        {
            // The name match here ignores case, unlike the case-sensitive lookup in
            // GetPropertyValue.
            var propertyDescriptor = GetTypeDescriptor(containerType).GetProperties().Find(propertyName, true);
            if(propertyDescriptor == null)
            {
                throw new ArgumentException(
                    string.Format(ResourceHelper.GetResourceSafe("Property not found: {0}.{1}"), containerType.FullName, propertyName));
            }

            // Precedence is FieldIdAttribute (used as a resource key), then DisplayAttribute, then
            // DisplayNameAttribute, then the raw property name.
            var attributes = propertyDescriptor.Attributes.Cast<Attribute>();
            var fieldIdAttribute = attributes.OfType<FieldIdAttribute>().FirstOrDefault();
            if (fieldIdAttribute != null)
                return ResourceHelper.GetResourceSafe(fieldIdAttribute.Id);

            var displayAttribute = attributes.OfType<DisplayAttribute>().FirstOrDefault();
            if (displayAttribute != null)
                return displayAttribute.GetName();

            var displayNameAttribute = attributes.OfType<DisplayNameAttribute>().FirstOrDefault();
            if (displayNameAttribute != null)
                return displayNameAttribute.DisplayName;

            return propertyName;
        }

        public static string GetFieldIdValue(Type containerType, string propertyName)
        {
            var propertyDescriptor = GetTypeDescriptor(containerType).GetProperties().Find(propertyName, true);
            if (propertyDescriptor == null)
            {
                throw new ArgumentException(
                    string.Format(ResourceHelper.GetResourceSafe("Property not found: {0}.{1}"), containerType.FullName, propertyName));
            }

            var attributes = propertyDescriptor.Attributes.Cast<Attribute>();
            var fieldIdAttribute = attributes.OfType<FieldIdAttribute>().FirstOrDefault();
            // Falls back to the property name when no FieldIdAttribute is present.
            return fieldIdAttribute?.Id ?? propertyName;
        }
    }
}
