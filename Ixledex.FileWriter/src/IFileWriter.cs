/*
 * Contracts for per-format writers, each tagged with a file extension, and a factory that picks
 * one by file name and writes the items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixledex.FileWriter
{
    public interface IFileWriterFactory
    {
        IFileWriter<T> Create<T>(string fileName);
        Task<FileResponse> WriteAsync<T>(string fileName, IEnumerable<T> items);
    }

    public interface IFileWriter<T>
    {
        string FileExtension { get; }
        Task<FileResponse> WriteAsync(IEnumerable<T> items);
    }
}
