using System;

namespace Ixledex.WebApi.Abstractions.Exceptions
{
    /// <summary>
    /// A failed web API call with its HTTP status.
    /// </summary>
    public class IxledexException : Exception
    {
        public IxledexException(int status, string message) : base(message)
        {
            Status = status;
        }

        public int Status { get; }
    }
}
