/*
 * An exception that flattens DataAnnotations results, including nested CompositeValidationResult
 * trees, into a list of field and message errors and lists them in its message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Ixledex.Validation
{
  public class ValidationException : Exception
  {
    /// <summary>
    /// Recurses into composites, passing each composite's MemberName as the prefix for its direct
    /// children; a leaf becomes one error whose field is prefix.firstMemberName, or only the first
    /// member name when there is no prefix. For example, a leaf naming Qty under the composite
    /// Lines[0] gives Lines[0].Qty.
    /// </summary>
    private static IEnumerable<ValidationError> Flat(ValidationResult validationResult, string memberName = null)
    {
      var result = new List<ValidationError>();
      if (validationResult is CompositeValidationResult compositeValidationResult)
      {
        foreach (var innerResult in compositeValidationResult.Results)
        {
          result.AddRange(Flat(innerResult, compositeValidationResult.MemberName));
        }
      }
      else
      {
        result.Add(new ValidationError(!string.IsNullOrEmpty(memberName) ? string.Join(".", memberName, validationResult.MemberNames?.FirstOrDefault()) : validationResult.MemberNames?.FirstOrDefault(), validationResult.ErrorMessage));
      }
      return result;
    }

    public static ValidationException Create(IEnumerable<ValidationResult> validationResults)
    {
      // One top-level result can yield many errors when it is a composite.
      var flatErrors = validationResults.SelectMany(i => Flat(i)).ToArray();

      return new ValidationException(flatErrors, "Invalid object: " + string.Join(',', flatErrors.Select(e => e.ToString())));
    }

    public ValidationException(IEnumerable<ValidationError> errors, string message) : base(message)
    {
      Errors = errors;
    }

    public ValidationException(ValidationError error, string message) : base(message)
    {
      Errors = new[] { error };
    }

    public IEnumerable<ValidationError> Errors { get; }
  }
}
