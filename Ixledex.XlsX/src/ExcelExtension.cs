/*
 * Reads and writes spreadsheet workbooks. The static Read works on raw bytes through the Open XML
 * SDK without building a ClosedXML workbook, and for each worksheet it reports the name, the
 * trimmed first-row cells and the count of remaining rows. An instance wraps one ClosedXML
 * workbook, either new or loaded from a stream. AddSheet writes typed sheets from WsSettings, and
 * ReadSheet maps rows back to objects. ReadSheet changes the settings it is given (header
 * position, column list, header text), so a settings object carries state from one read into the
 * next.
 */
namespace Ixledex.XlsX;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Ixledex.XlsX.Models;

public class ExcelExtension : IDisposable
{
    private readonly XLWorkbook wb;

    /// <summary>
    /// Runs lazily: the stream and the document open when enumeration starts and close when it ends
    /// or the enumerator is disposed, so the byte array must stay unchanged until then.
    /// </summary>
    public static IEnumerable<XlsxWorksheetInfo> Read(byte[] binary)
    {
        using (var ms = new MemoryStream(binary))
        {

            using var spreadsheetDocument = SpreadsheetDocument.Open(ms, false);
            var workbookPart = spreadsheetDocument.WorkbookPart;
            // Shared-string cells hold an index into this table rather than text, so the table is
            // loaded once for the whole call.
            var sharedStrings = workbookPart.SharedStringTablePart.SharedStringTable.Elements<SharedStringItem>().ToList();
            foreach (Sheet worksheet in workbookPart.Workbook.Sheets)
            {
                // A chart sheet has no rows, so only worksheets are listed.
                if (!(workbookPart.GetPartById(worksheet.Id) is WorksheetPart worksheetPart)) continue;
                // Each SheetData element yields one entry, so one worksheet normally gives one
                // result.
                foreach (var sheetData in worksheetPart.Worksheet.Elements<SheetData>())
                {
                    var rows = sheetData.Elements<Row>();
                    ICollection<string> header = null;
                    var headerRow = rows.FirstOrDefault();
                    if (headerRow != null)
                    {
                        header = new List<string>();
                        foreach (var c in headerRow.Elements<Cell>())
                        {
                            // For a shared-string cell the stored value is a zero-based index: "3"
                            // selects the fourth shared item. Other cells give their raw value
                            // text, and a cell with no value gives null.
                            var text = c.DataType != null && c.DataType == CellValues.SharedString
                                    ? sharedStrings.ElementAt(int.Parse(c.CellValue.InnerText)).InnerText
                                    : c.CellValue?.InnerText;

                            header.Add(text?.Trim());
                        }
                    }

                    var info = new XlsxWorksheetInfo
                    {
                        Name = worksheet.Name,
                        HeaderNames = header,
                        RecordCount = rows.Count() - (header == null ? 0 : 1)
                    };

                    yield return info;
                }
            }
        }
    }

    public ExcelExtension()
    {
        this.wb = new XLWorkbook();
    }

    public ExcelExtension(Stream excelStream)
    {
        this.wb = new XLWorkbook(excelStream);
    }

    public XLWorkbook Workbook => this.wb;

    public IXLWorksheet AddSheet(string name)
    {
        return this.wb.Worksheets.Add(name);
    }

    public IXLWorksheet AddSheet<T>(WsSettings<T> wsSetting, IEnumerable<T> values)
        where T : new()
    {
        // Widths are fitted last so they reflect every cell written by the three calls before.
        var ws = this.wb.Worksheets.Add(wsSetting.Name);
        ws.FillColumnHeaders(wsSetting);
        ws.FillData(wsSetting, values);
        ws.AddTitle(wsSetting);
        ws.Columns().AdjustToContents();

        return ws;
    }

    /// <summary>
    /// Scans rows from the top and returns the first row in which every column setting matches,
    /// through IsHeader, at least one non-empty cell. For columns Id and Name, a row 3 holding
    /// "id", "NAME" and "Notes" gives position 3. With no match, position stays 0 and false is
    /// returned.
    /// </summary>
    private static bool TryDetectHeaderPosition<T>(WsSettings<T> wsSettings, IXLWorksheet ws, out int position)
        where T : new()
    {
        position = 0;
        for (int r = 1; r < ws.RowCount(); r++)
        {
            var row = ws.Row(r);

            if (wsSettings.ColumnSettings.All(cs => row.Cells(true, XLCellsUsedOptions.AllContents).Any(c => cs.IsHeader(c.Value?.ToString()))))
            {
                position = r;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// This is lazy like Read, so the missing-sheet and missing-header exceptions surface on first
    /// enumeration, not at the call. The settings object is updated in place as headers are
    /// matched.
    /// </summary>
    public IEnumerable<T> ReadSheet<T>(WsSettings<T> wsSettings, bool errorIfNotExists = false)
        where T : new()
    {
        if (!this.wb.TryGetWorksheet(wsSettings.Name, out var ws))
        {
            if (errorIfNotExists)
            {
                throw new ArgumentException("Excel sheet does not exists: " + wsSettings.Name);
            }

            yield break;
        }

        if (ws.RowsUsed().Any())
        {
            // A detected row replaces HeaderRowPosition. When detection fails, the configured
            // position is kept.
            if (wsSettings.AutoDetectHeaderRowPosition && TryDetectHeaderPosition(wsSettings, ws, out var rPos))
            {
                wsSettings.HeaderRowPosition = rPos;
            }

            var headers = ws.Row(wsSettings.HeaderRowPosition).CellsUsed().Select(c => c.Value.ToString()).ToList();

            // Each header cell is tied to the first matching setting, or to one built by
            // CreateColumnSettingFunc and appended to the list. Either way, that setting's
            // ColHeader is overwritten with the exact sheet text. Headers that match nothing and
            // get no new setting are ignored.
            foreach (var headerValue in headers)
            {
                var colSetting = wsSettings.ColumnSettings.FirstOrDefault(cs => cs.IsHeader(headerValue));
                if (colSetting == null) {
                    colSetting = wsSettings.CreateColumnSettingFunc?.Invoke(headerValue);
                    if (colSetting != null) {
                        wsSettings.ColumnSettings.Add(colSetting);
                    }
                }
                if (colSetting != null) {
                    colSetting.ColHeader = headerValue;
                }
            }

            // Required columns with no matching header are named by ColHeader, or by the first of
            // ColHeaders when ColHeader is null, and all of them go into one exception.
            var missingRequiredHeaders = wsSettings.ColumnSettings.Where(cs => cs.Required && !headers.Any(h => cs.IsHeader(h))).Select(cs => cs.ColHeader ?? cs.ColHeaders?.FirstOrDefault()).ToList();
            if (missingRequiredHeaders.Any())
            {
                throw new ArgumentException("Some required header are miss: " + String.Join(", ", missingRequiredHeaders));
            }
        }
        // Pictures are indexed by their top-left cell only when an image column exists; otherwise
        // null is passed on. Two pictures anchored at the same cell make Dictionary.Add throw.
        Dictionary<IXLCell, IXLPicture> pictures = null;
        if (wsSettings.ColumnSettings.Any(i => i is IImageColumnSettings<T>))
        {
            pictures = new Dictionary<IXLCell, IXLPicture>();
            foreach (var picture in ws.Pictures)
            {
                pictures.Add(picture.TopLeftCell, picture);
            }
        }

        // Skips as many used rows as HeaderRowPosition, so title and header rows are not read as
        // records.
        foreach (var row in ws.RowsUsed().Skip(wsSettings.HeaderRowPosition))
        {
            yield return row.Read(wsSettings, pictures);
        }
    }

    public void Dispose()
    {
        this.wb.Dispose();
    }
    /// <summary>
    /// Writes the whole workbook to memory and returns a copy of its bytes. The workbook stays open
    /// and usable afterwards.
    /// </summary>
    public byte[] GetRawData()
    {
        using var stream = new MemoryStream();
        this.wb.SaveAs(stream);
        stream.Position = 0;
        return stream.ToArray();
    }
}
