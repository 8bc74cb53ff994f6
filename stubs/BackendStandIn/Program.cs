// Starts the backend stand-in: dotnet run --project stubs/BackendStandIn -- [url]
namespace BMS.Stubs.Backend
{
    public static class Program
    {
        public static void Main(string[] args)
            => Backend.Create(args.Length > 0 ? args[0] : "http://127.0.0.1:5080").Run();
    }
}
