/*
 * Converts alarm states already stored on a PackInformationModel into DataAnnotations validation
 * results for the matching pack, temperature, current and cell voltage properties. Each public
 * method has the (value, ValidationContext) shape of a DataAnnotations custom validation method,
 * but it ignores the value it receives. It reads the alarm fields from context.ObjectInstance
 * instead and hands them to one of two private helpers. ValidateAlarm maps an alarm to a message,
 * and ValidateVoltageAlarm also folds in a cell's equilibrium flag. On success a result carries no
 * message; otherwise it names the property so the error attaches to that field.
 */
using BMS.Logic.Models;
using BMS.MVVM;
using System;
using System.ComponentModel.DataAnnotations;

namespace BMS.ViewModels
{
	public static class PackInformationModelValidator
	{
		#region Private methods

		/// <summary>
		/// Maps one alarm value to a result: NORMAL passes, the two limit alarms get their own
		/// localized texts, and any other enum value falls through to the default branch. The
		/// message text itself is the lookup key given to ResourceHelper.GetResourceSafe. The $
		/// prefix has no placeholders, so each key is a plain literal.
		/// </summary>
		private static ValidationResult ValidateAlarm(string propertyName, BatteryAlarm alarm)
		{
			try
			{
				switch (alarm)
				{
					case BatteryAlarm.NORMAL:
						return ValidationResult.Success;

					case BatteryAlarm.BELOW_LOWER_LIMIT:
						return new ValidationResult(ResourceHelper.GetResourceSafe($"Value is below than lower limit."), new[] { propertyName });

					case BatteryAlarm.ABOVE_UPPER_LIMIT:
						return new ValidationResult(ResourceHelper.GetResourceSafe($"Value is above than upper limit."), new[] { propertyName });

					default:
						// Every alarm value other than the three named ones, including values
						// added to the enum later, is reported with this one generic text.
						return new ValidationResult(ResourceHelper.GetResourceSafe($"User defined alarm."), new[] { propertyName });
				}
			}
			catch (Exception e)
			{
				// Any exception thrown here, such as one from the resource lookup, becomes a
				// failed result that carries the exception text. It has no member names, so the
				// error is not attached to propertyName.
				return new ValidationResult(e.Message);
			}
		}

		/// <summary>
		/// Works like ValidateAlarm, but a true equilibrium flag also counts as a problem. It turns
		/// a NORMAL alarm into a failure and appends an extra clause to every alarm message through
		/// the {0} placeholder.
		/// </summary>
		private static ValidationResult ValidateVoltageAlarm(string propertyName, BatteryAlarm alarm, bool equilibrium)
		{
			try
			{
				// The suffix is either the localized not-in-equilibrium clause or a bare full
				// stop, so each alarm sentence always ends with punctuation.
				var equalibrium = equilibrium ? ResourceHelper.GetResourceSafe($", not in equilibrium.") : ".";

				switch (alarm)
				{
					case BatteryAlarm.NORMAL:
						// With no alarm, only the flag decides: true yields the standalone
						// not-in-equilibrium message, and false yields success.
						return equilibrium ? new ValidationResult(ResourceHelper.GetResourceSafe($"Not in equilibrium."), new[] { propertyName }) : ValidationResult.Success;

					case BatteryAlarm.BELOW_LOWER_LIMIT:
						// For BELOW_LOWER_LIMIT with the flag true and untranslated texts, the
						// format gives "Value is below than lower limit, not in equilibrium." A
						// translation without {0} drops the suffix, and one with other
						// placeholders makes string.Format throw, which the catch below turns into
						// a result.
						return new ValidationResult(string.Format(ResourceHelper.GetResourceSafe("Value is below than lower limit{0}"), equalibrium), new[] { propertyName });

					case BatteryAlarm.ABOVE_UPPER_LIMIT:
						return new ValidationResult(string.Format(ResourceHelper.GetResourceSafe("Value is above than upper limit{0}"), equalibrium), new[] { propertyName });

					default:
						return new ValidationResult(string.Format(ResourceHelper.GetResourceSafe("User defined alarm{0}"), equalibrium), new[] { propertyName });
				}
			}
			catch (Exception e)
			{
				return new ValidationResult(e.Message);
			}
		}

		#endregion

		#region Public methods

		public static ValidationResult ValidatePackVoltage(decimal packVoltage, ValidationContext context)
		{
			// The cast lies outside any try, so an ObjectInstance that is not a
			// PackInformationModel throws InvalidCastException to the caller rather than producing
			// a failed result. The same pattern repeats in every public method.
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.PackVoltage), impl.PackVoltageAlarm);
		}

		public static ValidationResult ValidateTemperature1(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature1), impl.TemperatureAlarm1);
		}

		public static ValidationResult ValidateTemperature2(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature2), impl.TemperatureAlarm2);
		}

		public static ValidationResult ValidateTemperature3(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature3), impl.TemperatureAlarm3);
		}

		public static ValidationResult ValidateTemperature4(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature4), impl.TemperatureAlarm4);
		}

		public static ValidationResult ValidateTemperature5(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature5), impl.TemperatureAlarm5);
		}

		public static ValidationResult ValidateTemperature6(decimal temperature, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateAlarm(nameof(impl.Temperature6), impl.TemperatureAlarm6);
		}

		public static ValidationResult ValidatePackCurrent(decimal packCurrent, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;

			var result = ValidateAlarm(nameof(impl.PackCurrent), impl.PackChargingCurrentAlarm);
			// ValidationResult.Success is null, so this reference check means the charging alarm
			// was NORMAL. The discharging alarm is consulted only then; if both are alarmed, only
			// the charging message is reported for PackCurrent.
			if (result == ValidationResult.Success)
			{
				result = ValidateAlarm(nameof(impl.PackCurrent), impl.PackDischargingCurrentAlarm);
			}

			return result;
		}

		/// <summary>
		/// Cell voltages arrive as int while pack values arrive as decimal. The value is unused
		/// either way; the alarm and the equilibrium state for cell 1 decide the result.
		/// </summary>
		public static ValidationResult ValidateCellVoltage1(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage1), impl.CellVoltageAlarm1, impl.CellEquilibriumState1);
		}

		public static ValidationResult ValidateCellVoltage2(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage2), impl.CellVoltageAlarm2, impl.CellEquilibriumState2);
		}

		public static ValidationResult ValidateCellVoltage3(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage3), impl.CellVoltageAlarm3, impl.CellEquilibriumState3);
		}

		public static ValidationResult ValidateCellVoltage4(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage4), impl.CellVoltageAlarm4, impl.CellEquilibriumState4);
		}

		public static ValidationResult ValidateCellVoltage5(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage5), impl.CellVoltageAlarm5, impl.CellEquilibriumState5);
		}

		public static ValidationResult ValidateCellVoltage6(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage6), impl.CellVoltageAlarm6, impl.CellEquilibriumState6);
		}

		public static ValidationResult ValidateCellVoltage7(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage7), impl.CellVoltageAlarm7, impl.CellEquilibriumState7);
		}

		public static ValidationResult ValidateCellVoltage8(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage8), impl.CellVoltageAlarm8, impl.CellEquilibriumState8);
		}

		public static ValidationResult ValidateCellVoltage9(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage9), impl.CellVoltageAlarm9, impl.CellEquilibriumState9);
		}

		public static ValidationResult ValidateCellVoltage10(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage10), impl.CellVoltageAlarm10, impl.CellEquilibriumState10);
		}

		public static ValidationResult ValidateCellVoltage11(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage11), impl.CellVoltageAlarm11, impl.CellEquilibriumState11);
		}

		public static ValidationResult ValidateCellVoltage12(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage12), impl.CellVoltageAlarm12, impl.CellEquilibriumState12);
		}

		public static ValidationResult ValidateCellVoltage13(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage13), impl.CellVoltageAlarm13, impl.CellEquilibriumState13);
		}

		public static ValidationResult ValidateCellVoltage14(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage14), impl.CellVoltageAlarm14, impl.CellEquilibriumState14);
		}

		public static ValidationResult ValidateCellVoltage15(int voltage, ValidationContext context)
		{
			var impl = (PackInformationModel)context.ObjectInstance;
			return ValidateVoltageAlarm(nameof(impl.CellVoltage15), impl.CellVoltageAlarm15, impl.CellEquilibriumState15);
		}
		#endregion
	}
}
