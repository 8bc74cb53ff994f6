/*
 * Static wrappers around the DataAnnotations Validator that check a whole object or one named
 * property. Results come back as a bool, as the list of failures, as the first error message, or
 * as a thrown ValidationException. The property overloads that take only a name read the current
 * value through reflection, then call the overload that takes the value explicitly.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Ixledex.Validation
{
  public static class ValidationHelper
  {
    public static object GetPropertyValue(object obj, string propertyName)
    {
      // Returns null when obj has no public property with that name.
      var pi = obj.GetType().GetProperty(propertyName);
      return pi?.GetValue(obj, null);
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
      var context = new ValidationContext(obj, null, null) { MemberName = propertyName };
      // A null results list makes the call return only the bool without collecting failures.
      return Validator.TryValidateProperty(value, context, null);
    }

    public static bool IsValid(object obj, object value, string propertyName, out IList<ValidationResult> validationResults)
    {
      validationResults = new List<ValidationResult>();
      var context = new ValidationContext(obj, null, null) { MemberName = propertyName };
      return Validator.TryValidateProperty(value, context, validationResults);
    }

    public static bool IsValid(object obj)
    {
      var context = new ValidationContext(obj, null, null);
      // The true flag checks every attribute, not only Required.
      return Validator.TryValidateObject(obj, context, null, true);
    }

    public static bool IsValid(object obj, out IList<ValidationResult> validationResults)
    {
      validationResults = new List<ValidationResult>();
      var context = new ValidationContext(obj, null, null);
      return Validator.TryValidateObject(obj, context, validationResults, true);
    }

    public static string GetDataErrorInfo(object obj, string propertyName)
    {
      // Returns null when the value is valid, otherwise the message of the first failure.
      return IsValid(obj, propertyName, out var result) || result.Count == 0 ? null : result.First().ErrorMessage;
    }

    public static string GetDataErrorInfo(object obj)
    {
      // Same as the property version, but for the whole object with all of its attributes.
      return IsValid(obj, out var result) || result.Count == 0 ? null : result.First().ErrorMessage;
    }

    public static void Validate(object obj)
    {
      var validationContext = new ValidationContext(obj);
      var results = new List<ValidationResult>();
      // On failure, every result, nested composites included, is flattened into the thrown
      // exception.
      if (!Validator.TryValidateObject(obj, validationContext, results, true))
      {
        throw ValidationException.Create(results);
      }
    }
  }
}
