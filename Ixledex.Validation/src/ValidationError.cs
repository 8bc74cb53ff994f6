/*
 * A flattened validation failure that pairs a field path with its message.
 */
namespace Ixledex.Validation
{
  public class ValidationError
  {
    public string Field { get; }

    public string Message { get; }

    public ValidationError(string field, string message)
    {
      // An empty field is stored as null, so errors without a field have no Field.
      Field = field != string.Empty ? field : null;
      Message = message;
    }

    public override string ToString()
    {
      return "field: " + Field + " error: " + Message;
    }
  }
}
