/*
 * Abstract base that concrete format writers derive from, leaving the extension and serialization
 * to each one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixledex.FileWriter.Implementations
{
    public abstract class FileWriter<T> : IFileWriter<T>
    {
        public abstract string FileExtension { get; }
        public abstract Task<FileResponse> WriteAsync(IEnumerable<T> items);
    }
}
