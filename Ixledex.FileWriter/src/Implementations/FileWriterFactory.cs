/*
 * Resolves a writer for a file name from the DI container by matching its extension, then stamps
 * the name onto the writer's output.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace Ixledex.FileWriter.Implementations
{
    public class FileWriterFactory : IFileWriterFactory
    {
        private readonly IServiceProvider serviceProvider;

        public FileWriterFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public IFileWriter<T> Create<T>(string fileName)
        {
            // Compares case-insensitively, so report.XLSX matches .xlsx; when several
            // registrations match, the first one returned wins.
            var service = serviceProvider.GetServices<IFileWriter<T>>()
                .FirstOrDefault(r => string.Equals(Path.GetExtension(fileName), r.FileExtension, StringComparison.OrdinalIgnoreCase));
            if (service == null)
            {
                throw new Exception("Unknown file format");
            }
            return service;
        }

        public async Task<FileResponse> WriteAsync<T>(string fileName, System.Collections.Generic.IEnumerable<T> items)
        {
            var writer = Create<T>(fileName);
            var response = await writer.WriteAsync(items);
            // Writers leave FileName unset, so the full name passed in, directory included, is
            // copied here.
            response.FileName = fileName;
            return response;
        }
    }
}
