/*
 * Provides static range checks for SystemConfigViewModel properties, using the (value,
 * ValidationContext) signature of data-annotation custom validators. Each public method casts the
 * validated object to SystemConfigViewModel and reads the Min and Max of the matching range
 * object. It then hands these to ValidateRange, which builds a localized message using the
 * property's display name. Null values always pass.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
    public static class SystemConfigViewModelValidator
    {
        /// <summary>
        /// Bounds are inclusive: with min 10 and max 20, a value of 20 passes and 21 fails. Any
        /// exception, from resource lookup or the display-name lookup, becomes a failed result
        /// carrying the exception message, so this method itself does not throw.
        /// </summary>
        private static ValidationResult ValidateRange(string propertyName, int? value, decimal min, decimal max)
        {
            try
            {
                if (value.HasValue)
                {
                    if (value.Value < min || value.Value > max)
                    {
                        return new ValidationResult(string.Format(ResourceHelper.GetResourceSafe("The field {0} must be between {1} and {2}."),
                            ValidationHelper.GetDisplayNameForProperty(typeof(SystemConfigViewModel), propertyName), min, max));
                    }
                }

                return ValidationResult.Success;
            }
            catch (Exception ex)
            {
                return new ValidationResult(ex.Message);
            }
        }

        public static ValidationResult ValidateVrefRange(ushort? value, ValidationContext context)
        {
            // The validated object must be a SystemConfigViewModel, because this cast runs outside
            // ValidateRange's catch and would throw otherwise.
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            // The ushort? value converts implicitly to int?, so null stays null and passes.
            return ValidateRange(nameof(SystemConfigViewModel.SelectedVref), value, instane.VoltageReference.Min, instane.VoltageReference.Max);
        }

        public static ValidationResult ValidatePackVoltage(ushort? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedPackVoltage), value, instane.TotalVoltage.Min, instane.TotalVoltage.Max);
        }

        public static ValidationResult ValidateChgCurrent(ushort? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedChgCurrent), value, instane.ChgCurrent.Min, instane.ChgCurrent.Max);
        }

        public static ValidationResult ValidateZeroCurrent(ushort? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedZeroCurrent), value, instane.ZeroCurrent.Min, instane.ZeroCurrent.Max);
        }

        public static ValidationResult ValidateDsgCurrent(ushort? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedDsgCurrent), value, instane.DsgCurrent.Min, instane.DsgCurrent.Max);
        }

        /// <summary>
        /// Capacities use int? rather than ushort?, but they go through the same inclusive check.
        /// </summary>
        public static ValidationResult ValidateDesignCapacity(int? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedDesignCapacity), value, instane.DesignCapacity.Min, instane.DesignCapacity.Max);
        }

        public static ValidationResult ValidateRemainCapacity(int? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedRemainCapacity), value, instane.RemainCapacity.Min, instane.RemainCapacity.Max);
        }

        public static ValidationResult ValidateFullCapacity(int? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedFullCapacity), value, instane.FullCapacity.Min, instane.FullCapacity.Max);
        }

        public static ValidationResult ValidateBatteryCycle(ushort? value, ValidationContext context)
        {
            SystemConfigViewModel instane = (SystemConfigViewModel)context.ObjectInstance;
            return ValidateRange(nameof(SystemConfigViewModel.SelectedBatteryCycle), value, instane.BatteryCycle.Min, instane.BatteryCycle.Max);
        }
    }
}
