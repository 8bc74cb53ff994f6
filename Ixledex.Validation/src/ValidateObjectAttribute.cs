/*
 * A validation attribute that validates a property's nested object, or each item of a property
 * holding a collection, and wraps the failures in CompositeValidationResult. Objects implementing
 * IValidateObject first get their MemberName set to a path built from the parent's own path, so
 * attributes on their properties extend that path one level further.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Ixledex.Validation
{
  public class ValidateObjectAttribute : ValidationAttribute
  {
    /// <summary>
    /// Prefixes memberName with the parent's stored path when the parent implements IValidateObject
    /// and has one; for example, parent path Order and Lines[2] give Order.Lines[2].
    /// </summary>
    private static string GetMemberName(object obj, string memberName)
    {
      if (obj is IValidateObject validateObject)
      {
        return string.IsNullOrEmpty(validateObject.MemberName)
            ? memberName
            : validateObject.MemberName + "." + memberName;
      }
      return memberName;
    }

    protected override ValidationResult IsValid(object value, ValidationContext validationContext)
    {
      // A null value passes, as there is nothing nested to validate.
      if (value == null)
      {
        return ValidationResult.Success;
      }

      var results = new List<ValidationResult>();

      // Values that are not enumerable are validated as one object; enumerables are validated item
      // by item in the else branch.
      if (!(value is IEnumerable valueList))
      {
        var context = new ValidationContext(value, null, null)
        {
          MemberName = validationContext.MemberName,
          DisplayName = validationContext.DisplayName
        };

        if (value is IValidateObject validateObject)
        {
          validateObject.MemberName = GetMemberName(validationContext.ObjectInstance, validationContext.MemberName);
          context.MemberName = validateObject.MemberName;
        }

        // The true argument checks all property attributes, not only Required ones.
        Validator.TryValidateObject(value, context, results, true);
        if (results.Count != 0)
        {
          var compositeResults = new CompositeValidationResult($"Validation for {context.DisplayName} failed!", context.MemberName);
          results.ForEach(compositeResults.AddResult);

          return compositeResults;
        }
      }
      else
      {
        // index counts every item, null ones included, so each path matches the item's position in
        // the collection.
        var index = 0;

        var compositeResults = new CompositeValidationResult($"Validation for {validationContext.DisplayName} failed!", validationContext.MemberName);
        foreach (var item in valueList)
        {
          // The same results list is reused for every item, so it has to be cleared before each
          // one.
          results.Clear();

          // A null item has nothing to validate.
          if (item == null)
          {
            index++;
            continue;
          }

          var context = new ValidationContext(item, null, null)
          {
            MemberName = validationContext.MemberName,
            DisplayName = validationContext.DisplayName
          };

          if (item is IValidateObject validateObject)
          {
            // For example, the item at position 2 of Lines under the parent path Order gets
            // Order.Lines[2].
            validateObject.MemberName = GetMemberName(validationContext.ObjectInstance, $"{validationContext.MemberName}[{index}]");
            context.MemberName = validateObject.MemberName;
          }

          Validator.TryValidateObject(item, context, results, true);

          if (results.Count != 0)
          {
            var objectResults = new CompositeValidationResult($"Validation for {context.DisplayName} failed!", context.MemberName);
            results.ForEach(objectResults.AddResult);

            // Each failing item adds its own composite, so collection failures nest one level
            // deeper than single-object failures.
            compositeResults.AddResult(objectResults);
          }

          index++;
        }

        // The outer composite is returned only if at least one item failed.
        if (compositeResults.Results?.Any() == true)
        {
          return compositeResults;
        }
      }

      return ValidationResult.Success;
    }
  }
}
