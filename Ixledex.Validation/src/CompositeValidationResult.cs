/*
 * Groups nested validation results under one error message and member name, so a failed nested
 * object is reported as a single entry.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Ixledex.Validation
{
  public class CompositeValidationResult : ValidationResult
  {
    private readonly List<ValidationResult> results = new List<ValidationResult>();

    public IEnumerable<ValidationResult> Results
    {
      get
      {
        return results;
      }
    }

    /// <summary>
    /// The member name becomes the only item of the base MemberNames and is also kept in
    /// MemberName.
    /// </summary>
    public CompositeValidationResult(string errorMessage, string memberName) : base(errorMessage, new[] { memberName })
    {
      MemberName = memberName;
    }

    public string MemberName { get; }

    public void AddResult(ValidationResult validationResult)
    {
      results.Add(validationResult);
    }
  }
}
