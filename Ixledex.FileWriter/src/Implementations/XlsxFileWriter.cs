/*
 * Builds a single-sheet XLSX workbook from items using column definitions supplied by each
 * concrete subclass, styles the first row as a header, and returns the bytes with the spreadsheet
 * MIME type; no file name is set.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixledex.XlsX;
using Ixledex.XlsX.Models;

namespace Ixledex.FileWriter.Implementations
{
    public class XlsxFileWriterSettings
    {
        public const string FileExtension = ".xlsx";
        public string WorkbookName { get; set; } = "Munka1";
    }

    public abstract class XlsxFileWriter<T> : FileWriter<T> where T : new()
    {
        public XlsxFileWriter()
        {
            Settings = new XlsxFileWriterSettings();
        }

        public XlsxFileWriter(XlsxFileWriterSettings settings)
        {
            Settings = settings;
        }

        public override string FileExtension => XlsxFileWriterSettings.FileExtension;

        public XlsxFileWriterSettings Settings { get; }
        
        /// <summary>
        /// Read twice per write, for the sheet layout and for the header width, so it must report
        /// the same columns both times.
        /// </summary>
        public abstract List<IColumnSettings<T>> ColumnsSettings { get; }

        public override Task<FileResponse> WriteAsync(IEnumerable<T> items)
        {
            byte[] content;
            using (var excel = new ExcelExtension())
            {
                // Row 1 is styled as the header across ColumnsSettings.Count columns, for example
                // columns 1 to 3 for three definitions.
                excel.AddSheet(new WsSettings<T>(Settings.WorkbookName, ColumnsSettings, 1), items).Range(1, 1, 1, ColumnsSettings.Count).SetHeaderStyle();
                
                content = excel.GetRawData();
            }
            return Task.FromResult(new FileResponse
            {
                Content = content,
                ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
            });
        }
    }
}
