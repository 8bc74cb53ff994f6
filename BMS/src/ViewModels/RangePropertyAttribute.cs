/*
 * Range validation attribute for int, double, or any IComparable type given as strings with an
 * OperandType. The bounds are turned into comparables lazily: the first IsValid or
 * FormatErrorMessage call runs SetupConversion. That call picks a conversion by bound type, parses
 * string bounds, checks that min does not exceed max, and caches the converter. Null and
 * empty-string values count as valid, so absence is left to RequiredPropertyAttribute.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using BMS.MVVM;

namespace BMS.ViewModels
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class RangePropertyAttribute : ValidationAttribute
    {
        public object Minimum { get; private set; }
        public object Maximum { get; private set; }
        public Type OperandType { get; private set; }
        /// <summary>
        /// Null until SetupConversion runs; once set, it marks the bounds as already converted.
        /// </summary>
        private Func<object, object> Conversion { get; set; }

        public RangePropertyAttribute(int minimum, int maximum)
            : this()
        {
            Minimum = minimum;
            Maximum = maximum;
            // OperandType is recorded but not used on this path, since SetupConversion branches on
            // the runtime type of Minimum first.
            OperandType = typeof(int);
        }

        public RangePropertyAttribute(double minimum, double maximum)
            : this()
        {
            Minimum = minimum;
            Maximum = maximum;
            OperandType = typeof(double);
        }

        public RangePropertyAttribute(Type type, string minimum, string maximum)
            : this()
        {
            // Bounds stay strings here until SetupConversion parses them with OperandType's
            // TypeConverter.
            OperandType = type;
            Minimum = minimum;
            Maximum = maximum;
        }

        RangePropertyAttribute()
            : base(()=>ResourceHelper.GetResourceSafe("The field {0} must be between {1} and {2}."))
        {
           
        }
        void Initialize(IComparable minimum, IComparable maximum, Func<object, object> conversion)
        {
            // Rejects reversed bounds. For example (10, 1) throws on first use, while equal bounds
            // such as (5, 5) accept only 5.
            if (minimum.CompareTo(maximum) > 0) throw new InvalidOperationException(string.Format(ResourceHelper.GetResourceSafe("The maximum value '{0}' must be greater than or equal to the minimum value '{1}'."), maximum, minimum));
            // Replaces string bounds with their parsed values, so later calls compare typed
            // values.
            Minimum = minimum;
            Maximum = maximum;
            Conversion = conversion;
        }

        public override bool IsValid(object value)
        {
            SetupConversion();
            // Null, or an empty string, passes; a whitespace-only string is not treated as empty
            // here and goes on to conversion.
            if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
            {
                return true;
            }

            object convertedValue;
            // Failed conversions are reported as invalid rather than thrown. For example "abc"
            // against an int range gives a FormatException, so the result is false.
            try
            {
                convertedValue = Conversion(value);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (NotSupportedException)
            {
                return false;
            }
            IComparable minComparable = (IComparable)Minimum;
            IComparable maxComparable = (IComparable)Maximum;
            // Both ends are inclusive. With range (1, 10), the value "5" converts to 5, and 1 <= 5
            // <= 10 gives true; 11 gives false.
            return minComparable.CompareTo(convertedValue) <= 0 && maxComparable.CompareTo(convertedValue) >= 0;
        }
        public string PropertyDisplayName { get; internal set; }

        public override string FormatErrorMessage(string name)
        {
            // Called before formatting so that string bounds appear as parsed values.
            SetupConversion();
            return string.Format(ErrorMessageString, name, Minimum, Maximum);
        }

        public override bool RequiresValidationContext
        {
            get { return true; }
        }

        protected override ValidationResult  IsValid(object value, ValidationContext validationContext)
        {
            if(IsValid(value))
                return ValidationResult.Success;
            // A context display name that differs from the member name is preferred; otherwise the
            // helper resolves one from attributes.
            if (validationContext.DisplayName != validationContext.MemberName)
                PropertyDisplayName = validationContext.DisplayName;
            if (PropertyDisplayName == null)
                PropertyDisplayName = ValidationHelper.GetDisplayNameForProperty(validationContext.ObjectType, validationContext.MemberName);
            string errorMessage = FormatErrorMessage(PropertyDisplayName);
            return new ValidationResult(errorMessage, new[] { validationContext.MemberName });
        }

        void SetupConversion()
        {
            if (Conversion != null)
            {
                return;
            }
            var minimum = Minimum;
            var maximum = Maximum;
            if (minimum == null || maximum == null)
            {
                throw new InvalidOperationException(ResourceHelper.GetResourceSafe("The minimum and maximum values must be set."));
            }
            // The branch follows the runtime type of Minimum, which the int and double
            // constructors set directly.
            var type = minimum.GetType();

            if (type == typeof(int))
            {
                // Values are converted with the invariant culture, so "1.5" is read with a dot as
                // the decimal separator.
                Initialize((int)minimum, (int)maximum, v => Convert.ToInt32(v, CultureInfo.InvariantCulture));
                return;
            }

            if (type == typeof(double))
            {
                Initialize((double)minimum, (double)maximum, v => Convert.ToDouble(v, CultureInfo.InvariantCulture));
                return;
            }

            var operandType = OperandType;
            if (operandType == null)
            {
                throw new InvalidOperationException(ResourceHelper.GetResourceSafe("The OperandType must be set when strings are used for minimum and maximum values."));
            }
            var baseType = typeof(IComparable);

            if (!baseType.IsAssignableFrom(operandType))
            {
                throw new InvalidOperationException(string.Format(ResourceHelper.GetResourceSafe("The type {0} must implement {1}."), operandType.FullName, baseType.FullName));
            }
            var converter = TypeDescriptor.GetConverter(operandType);

            var min = (IComparable)converter.ConvertFromString((string)minimum);
            var max = (IComparable)converter.ConvertFromString((string)maximum);
            // Values already of OperandType pass through unchanged; anything else goes through the
            // converter. For example, with decimal bounds "0" and "10", the string "2.5" converts
            // to 2.5m.
            Func<object, object> convertMethod = value => value != null && value.GetType() == operandType ? value : converter.ConvertFrom(value);

            Initialize(min, max, convertMethod);
        }
    }

    

}
