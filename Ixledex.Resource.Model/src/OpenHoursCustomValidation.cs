/*
 * Cross-field validation for an OpenHours value, using the (object, ValidationContext) signature
 * that CustomValidation attributes call. The checks run in a fixed order: duplicate days, each
 * day's intervals, then Except entries, then Plus entries. The first failure is returned with the
 * member name it concerns. Any exception, including a failed cast or time parse, becomes a
 * General.Error result instead of propagating.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Ixledex.Resource.Model
{
    public static class OpenHoursCustomValidation
    {
        public static ValidationResult Validate(object obj, ValidationContext context)
        {
            try
            {
                var openHours = (OpenHours)obj;
                if (openHours == null) return ValidationResult.Success;
                if (openHours.Days?.Any() == true)
                {
                    // Only the first day that appears more than once is reported.
                    var group = openHours.Days.GroupBy(d => d.Day).FirstOrDefault(g => g.Count() > 1);
                    if (group != null)
                    {
                        return new ValidationResult($"TooManyDays: {group.Key}!", new string[] { "days" });
                    }

                    foreach (var day in openHours.Days)
                    {
                        // A listed day must have at least one interval, so both null and empty
                        // lists fail.
                        if (day.Values?.Any() != true)
                        {
                            return new ValidationResult($"{day.Day} ValuesMissing!", new string[] { "day" });
                        }

                        // Equal ends pass; only a From later than its To fails, for example
                        // 12:00-08:00.
                        var invalidValues = day.Values.FirstOrDefault(d => TimeSpan.Parse(d.From) > TimeSpan.Parse(d.To));
                        if (invalidValues != null)
                        {
                            return new ValidationResult($"{day.Day} InvalidIntervall {invalidValues}!", new string[] { "day" });
                        }

                        // Sorting the HH:mm strings orders them by time because the format fixes
                        // two-digit hours and minutes. Adjacent intervals may touch: 08:00-12:00
                        // then 12:00-14:00 pass, while 08:00-12:00 then 11:30-13:00 fail.
                        var orderedValues = day.Values.OrderBy(v => v.From).ToList();
                        for (int index = 0; index < orderedValues.Count - 1; index++)
                        {
                            var current = orderedValues[index];
                            var next = orderedValues[index + 1];
                            if (TimeSpan.Parse(next.From) < TimeSpan.Parse(current.To))
                            {
                                return new ValidationResult($"{day.Day} InvalidIntervall {next}!", new string[] { "day" });
                            }
                        }
                    }
                }

                if (openHours.Except?.Any() == true)
                {
                    // An Except entry must be either a Day on its own or a From and To pair
                    // without a Day. Mixed or half-filled entries fail, and a pair may not end
                    // before it starts.
                    var invalid = openHours.Except.FirstOrDefault(i => i.Day != null && (i.From != null || i.To != null));
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidExcept: {invalid}!", new string[] { "except" });
                    }
                    invalid = openHours.Except.FirstOrDefault(i => i.Day == null && (i.From == null || i.To == null));
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidExcept: {invalid}!", new string[] { "except" });
                    }
                    invalid = openHours.Except.FirstOrDefault(i => i.From != null && i.To != null && i.From > i.To);
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidExcept: {invalid}!", new string[] { "except" });
                    }
                }

                if (openHours.Plus?.Any() == true)
                {
                    // Plus entries follow the same three rules as Except entries.
                    var invalid = openHours.Plus.FirstOrDefault(i => i.Day != null && (i.From != null || i.To != null));
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidPlus: {invalid}!", new string[] { "plus" });
                    }
                    invalid = openHours.Plus.FirstOrDefault(i => i.Day == null && (i.From == null || i.To == null));
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidPlus: {invalid}!", new string[] { "plus" });
                    }
                    invalid = openHours.Plus.FirstOrDefault(i => i.From != null && i.To != null && i.From > i.To);
                    if (invalid != null)
                    {
                        return new ValidationResult($"InvalidPlus: {invalid}!", new string[] { "plus" });
                    }
                }
                return ValidationResult.Success;
            }
            catch (Exception ex)
            {
                // The message carries the full exception text.
                return new ValidationResult($"General.Error: {ex}");
            }
        }
    }
}
