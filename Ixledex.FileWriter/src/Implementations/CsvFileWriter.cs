/*
 * Serializes items of any type into semicolon-delimited CSV bytes held in memory, with a header
 * row derived from T, and wraps them in a FileResponse whose name is left for the caller to fill.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;

namespace Ixledex.FileWriter.Implementations
{
    public class CsvFileWriterSettings
    {
        public string Delimiter { get; set; } = ";";
    }

    public class CsvFileWriter<T> : FileWriter<T>
    {
        public CsvFileWriter()
        {
            Settings = new CsvFileWriterSettings();
        }

        public CsvFileWriter(CsvFileWriterSettings settings)
        {
            Settings = settings;
        }

        public override string FileExtension => ".csv";
        public CsvFileWriterSettings Settings { get; }

        private byte[] WriteCsv(IEnumerable<T> items)
        {
            using var stream = new MemoryStream();
            // Invariant culture keeps formatting independent of the host, so 1.5 is written as 1.5
            // rather than 1,5.
            var configuration = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                MissingFieldFound = null,
                Delimiter = Settings.Delimiter
            };
            using (var writer = new StreamWriter(stream))
            using (var csv = new CsvWriter(writer, configuration, false))
            {
                csv.WriteHeader<T>();
                csv.NextRecord();
                csv.WriteRecords(items);
            }

            // Read only after the using block, because disposing the writers flushes buffered
            // text; ToArray still works on the closed MemoryStream.
            return stream.ToArray();
        }

        public override Task<FileResponse> WriteAsync(IEnumerable<T> items)
        {
            return Task.FromResult(new FileResponse
            {
                Content = WriteCsv(items),
                ContentType = "application/csv"
            });
        }
    }
}
