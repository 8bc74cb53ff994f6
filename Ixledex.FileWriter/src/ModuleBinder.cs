/*
 * Registers only the factory as a singleton; each IFileWriter<T> must be registered separately for
 * the factory to find it.
 */
using Microsoft.Extensions.DependencyInjection;
using Ixledex.FileWriter.Implementations;

namespace Ixledex.FileWriter
{
    public static class ModuleBinder
    {
        public static void AddFileWriterServices(this IServiceCollection services)
        {
            services.AddSingleton<IFileWriterFactory, FileWriterFactory>();
        }
    }
}
