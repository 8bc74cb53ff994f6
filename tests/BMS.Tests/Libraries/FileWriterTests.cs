/*
 * Tests the file-writer factory end to end: Factory builds a container holding an xlsx writer and
 * a csv writer for Row, and WriteAsync picks one by the file name's extension. The xlsx test reads
 * the bytes back both as sheet summaries and as typed rows. It also checks that a header made of
 * rich-text runs reads back as one name. The csv test checks the separator and the line layout,
 * and the last test checks that an unmatched extension is refused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Ixledex.FileWriter;
using Ixledex.FileWriter.Implementations;
using Ixledex.XlsX;
using Ixledex.XlsX.Models;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace BMS.Tests.Libraries
{
    public class FileWriterTests
    {
        public class Row
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public double Value { get; set; }
        }

        /// <summary>
        /// Maps each Row property to a named column; the column order here is the header order the
        /// xlsx test expects.
        /// </summary>
        private class RowXlsxWriter : XlsxFileWriter<Row>
        {
            public override List<IColumnSettings<Row>> ColumnsSettings => new List<IColumnSettings<Row>>
            {
                new ColumnSettings<Row, int>("Id", r => r.Id),
                new ColumnSettings<Row, string>("Name", r => r.Name),
                new ColumnSettings<Row, double>("Value", r => r.Value),
            };
        }

        private static readonly Row[] Rows = { new Row { Id = 1, Name = "x", Value = 2.5 }, new Row { Id = 2, Name = "y", Value = -1 } };

        private static IFileWriterFactory Factory()
        {
            var services = new ServiceCollection();
            services.AddFileWriterServices();
            // Both writers are registered under the same service type, so the factory gets them
            // together and tells them apart by file format.
            services.AddSingleton<IFileWriter<Row>, RowXlsxWriter>();
            services.AddSingleton<IFileWriter<Row>, CsvFileWriter<Row>>();
            return services.BuildServiceProvider().GetRequiredService<IFileWriterFactory>();
        }

        [Fact]
        public async Task XlsxIsWrittenAndReadBack()
        {
            // The upper-case extension still selects the xlsx writer, and the response keeps the
            // file name exactly as given.
            var response = await Factory().WriteAsync("rows.XLSX", Rows);
            Assert.Equal("rows.XLSX", response.FileName);

            var info = ExcelExtension.Read(response.Content).Single();
            Assert.Equal("Munka1", info.Name);
            Assert.Equal(new[] { "Id", "Name", "Value" }, info.HeaderNames);
            Assert.Equal(2, info.RecordCount);

            using var excel = new ExcelExtension(new MemoryStream(response.Content));
            // Id is read back as a double and then cast to int.
            var read = excel.ReadSheet(new WsSettings<Row>("Munka1", new List<IColumnSettings<Row>>
            {
                new ColumnSettings<Row, double>("Id", (r, v) => r.Id = (int)v),
                new ColumnSettings<Row, string>("Name", (r, v) => r.Name = v),
                new ColumnSettings<Row, double>("Value", (r, v) => r.Value = v),
            })).ToList();
            // Invariant formatting keeps 2.5 from being printed with a culture's decimal comma.
            Assert.Equal(new[] { "1 x 2.5", "2 y -1" }, read.Select(r => FormattableString.Invariant($"{r.Id} {r.Name} {r.Value}")));

            // A header cell built from a bold run and a plain run must read back as the single
            // name the runs join to.
            using var rich = new ExcelExtension();
            var text = rich.AddSheet("Rich").Cell(1, 1).RichText;
            text.AddText("Na").SetBold();
            text.AddText("me");
            using var saved = new MemoryStream();
            rich.Workbook.SaveAs(saved);
            Assert.Equal(new[] { "Name" }, ExcelExtension.Read(saved.ToArray()).Single().HeaderNames);
        }

        [Fact]
        public async Task CsvHasHeaderLineThenRows()
        {
            var response = await Factory().WriteAsync("rows.csv", Rows);
            // The byte-order mark is trimmed and the text is split on CRLF; the expected lines
            // show a semicolon separator and 2.5 written with a dot.
            var lines = Encoding.UTF8.GetString(response.Content).TrimStart('\uFEFF').Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(new[] { "Id;Name;Value", "1;x;2.5", "2;y;-1" }, lines);
        }

        [Fact]
        public async Task UnknownExtensionIsRefused()
        {
            var e = await Assert.ThrowsAsync<Exception>(() => Factory().WriteAsync("rows.pdf", Rows));
            Assert.Equal("Unknown file format", e.Message);
        }
    }
}
