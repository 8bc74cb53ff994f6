using Ixledex.Http;

namespace BMS.Logic
{
    /// <summary>
    /// The program's sign-in, handed to the backend client as its token resolver.
    /// </summary>
    public interface IBmsTokenResolver : ITokenResolver
    {
    }
}
