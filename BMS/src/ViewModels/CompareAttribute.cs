/*
 * Validation attribute that compares a property with another property of the same object. The sign
 * of Equality picks the relation (negative less, zero equal, positive greater), and OrEqual widens
 * it to include equality. The other value is read by reflection, and the comparison is delegated
 * to IParamType for that property's type. On failure it resolves display names for both properties
 * and builds a localized message that names both members.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using BMS.MVVM;
using BMS.MVVM.Extensions;

namespace BMS.ViewModels
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class CompareAttribute : ValidationAttribute
    {
        /// <summary>
        /// Equality keeps only its sign's meaning: -5 and -1 both mean "less than".
        /// </summary>
        public CompareAttribute(string otherProperty, int equality = 0)
            : base(ResourceHelper.GetResourceSafe("'{0}' must be {1} '{2}'."))
        {
            OtherProperty = otherProperty ?? throw new ArgumentNullException("otherProperty");
            Equality = equality;
        }
        /// <summary>
        /// Maps LessThanOrEqualTo to -1 and any other relation to 1, and always sets OrEqual, so
        /// this form never yields a strict comparison.
        /// </summary>
        public CompareAttribute(string otherProperty, CompareRelation relation)
            : this(otherProperty, relation == CompareRelation.LessThanOrEqualTo ? -1 : 1)
        {
            OrEqual = true;
        }

        public string OtherProperty { get; private set; }
        /// <summary>
        /// Also accepts equal values, as the CompareRelation form asks.
        /// </summary>
        public bool OrEqual { get; private set; }
        public int Equality { get; private set; }
        public string PropertyDisplayName { get; internal set; }
        public string OtherPropertyDisplayName { get; internal set; }

        public override string FormatErrorMessage(string name)
        {
            // Produces text such as "'End' must be greater than or equal to 'Start'", using the
            // other property's raw name when no display name was resolved.
            return string.Format(ResourceHelper.GetResourceSafe("'{0}' must be {1} '{2}'."),
                name, GetOperationName(), OtherPropertyDisplayName ?? OtherProperty);
        }

        string GetOperationName()
        {
            if (Equality < 0) return ResourceHelper.GetResourceSafe(OrEqual ? "less than or equal to" : "less than");
            else if (Equality == 0) return ResourceHelper.GetResourceSafe("equal to");
            else return ResourceHelper.GetResourceSafe(OrEqual ? "greater than or equal to" : "greater than");
        }

        public override bool RequiresValidationContext
        {
            get { return true; }
        }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // The lookup uses exact property names on the runtime object type; an unknown name
            // becomes a validation error rather than an exception.
            var property = validationContext.ObjectType.GetProperty(OtherProperty);
            if (property == null)
            {
                return new ValidationResult(string.Format(ResourceHelper.GetResourceSafe("Unknown property: '{0}'"), OtherProperty));
            }
            var instance = property.GetValue(validationContext.ObjectInstance, null);
            var paramType = IParamType.Create(property.PropertyType);
            // Only the sign of comparation is used below, with value as the left operand and the
            // other property's value as the right.
            int comparation = paramType.Compare(value, instance);
            bool valid;

            // Invalid when the sign of the comparison differs from the sign of Equality; for
            // example Equality 1 with comparation 0 fails, unless OrEqual allows it.
            valid = !((comparation < 0 && Equality >= 0) || (comparation == 0 && Equality != 0 && !OrEqual) || (comparation > 0 && Equality <= 0));

            // Worked case: Equality -1, OrEqual true, comparation 0 is valid; comparation 1 with
            // the same settings is invalid.
            if (!valid)
            {
                // Display names are stored on the attribute, so once resolved they are reused by
                // later failures on the same attribute instance.
                if (validationContext.DisplayName != validationContext.MemberName)
                    PropertyDisplayName = validationContext.DisplayName;
                if (PropertyDisplayName == null)
                    PropertyDisplayName = ValidationHelper.GetDisplayNameForProperty(validationContext.ObjectType, validationContext.MemberName);
                if (OtherPropertyDisplayName == null)
                    OtherPropertyDisplayName = ValidationHelper.GetDisplayNameForProperty(validationContext.ObjectType, OtherProperty);
                string errorMessage = FormatErrorMessage(PropertyDisplayName);
                // Both member names are listed, so error displays can flag the field being
                // validated and the field it is compared with.
                return new ValidationResult(errorMessage, new[] { validationContext.MemberName, OtherProperty });
            }
            return ValidationResult.Success;
        }
    }
}
