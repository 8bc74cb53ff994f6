/*
 * Validation attribute that rejects null values and, unless AllowEmptyStrings is set, strings that
 * are empty or contain only whitespace. Values of any other type, including zero or empty
 * collections, pass. On failure it resolves a display name and returns a localized message tied to
 * the member.
 */
using System;
using System.ComponentModel.DataAnnotations;
using BMS.MVVM;

namespace BMS.ViewModels
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RequiredPropertyAttribute : ValidationAttribute
    {
        public RequiredPropertyAttribute()
            : base(ResourceHelper.GetResourceSafe("The {0}' field is required."))
        {

        }

        public bool AllowEmptyStrings { get; set; }
        public string PropertyDisplayName { get; internal set; }

        public override bool RequiresValidationContext
        {
            get { return true; }
        }

        public override string FormatErrorMessage(string name)
        {
            return string.Format(ResourceHelper.GetResourceSafe("The {0}' field is required."), name);
        }

        bool IsValidValue(object value)
        {
            if (value == null) return false;
            var str = value as string;
            // With AllowEmptyStrings false, "   " trims to length 0 and fails, while "a " passes.
            if (str != null && !AllowEmptyStrings && str.Trim().Length == 0)
                return false;
            
            return true;
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (IsValidValue(value)) return ValidationResult.Success;
            // The context's display name is used when it differs from the member name; otherwise
            // one is looked up from the property's attributes.
            if (validationContext.DisplayName != validationContext.MemberName)
                PropertyDisplayName = validationContext.DisplayName;
            // The resolved name is stored on the attribute and reused by later failures of the
            // same instance.
            if (PropertyDisplayName == null)
                PropertyDisplayName = ValidationHelper.GetDisplayNameForProperty(validationContext.ObjectType, validationContext.MemberName);
            string errorMessage = FormatErrorMessage(PropertyDisplayName);
            return new ValidationResult(errorMessage, new[] { validationContext.MemberName });
        }
    }

}
