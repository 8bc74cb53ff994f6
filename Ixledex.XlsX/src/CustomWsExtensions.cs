/*
 * Moves typed model objects to and from ClosedXML worksheets, using a WsSettings description of
 * the columns, the header row and the styles. Writing runs AddTitle, then FillColumnHeaders, then
 * FillData, which calls SetCell and ApplyStyle for each cell. Reading handles one row per call
 * through Read. Read matches each used cell to a column setting by the header text in its column,
 * builds a new model and fills it through SetValue, then attaches the pictures anchored on that
 * row. HeaderRowPosition is the shared anchor: title rows sit above it and data starts on the next
 * row.
 */
using ClosedXML.Excel;
using ClosedXML.Excel.Drawings;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Ixledex.XlsX.Models;

namespace Ixledex.XlsX
{
    internal static class CustomWsExtensions
    {
        /// <summary>
        /// Column c takes setting c - 1, so three settings fill columns 1 to 3 in list order; Order
        /// is not consulted here.
        /// </summary>
        internal static void FillColumnHeaders<T>(this IXLWorksheet ws, WsSettings<T> wsSettings) where T : new()
        {
            for (int c = 1; c < wsSettings.ColumnSettings.Count() + 1; c++)
            {
                var colHeaderCell = ws.Cell(wsSettings.HeaderRowPosition, c);
                colHeaderCell.Value = wsSettings.ColumnSettings[c - 1].ColHeader;
                colHeaderCell.ApplyStyle(wsSettings.ColumnSettings[c - 1].HeaderStyle);
            }
        }

        internal static void AddTitle<T>(this IXLWorksheet ws, WsSettings<T> wsSetting) where T : new()
        {
            if (wsSetting.HeaderColumns == null) return;
            // The title rows end directly above the header row. With HeaderRowPosition 5 and two
            // title rows, they land on rows 3 and 4; a null HeaderColumns writes nothing.
            var i = wsSetting.HeaderRowPosition - wsSetting.HeaderColumns.Count;
            foreach (var row in wsSetting.HeaderColumns)
            {
                int colIndex = 1;
                // A row with one entry puts it in column 1, merged rightwards over
                // HorizontalMergeAmount extra columns when that amount is positive.
                if (row.Count == 1)
                {
                    if (row[0].HorizontalMergeAmount > 0)
                        ws.Range(i, colIndex, i, colIndex + row[0].HorizontalMergeAmount).Merge();

                    var cell = ws.Cell(i, colIndex);
                    cell.Value = row[0].CellValue;
                    cell.ApplyTitleStyle(row[0].TitleStyle);
                } else
                {
                    foreach (var cInfo in row)
                    {
                        if (cInfo.HorizontalMergeAmount > 0)
                            ws.Range(i, colIndex, i, colIndex + cInfo.HorizontalMergeAmount).Merge();

                        var cell = ws.Cell(i, colIndex);

                        cell.Value = cInfo.CellValue;
                        cell.ApplyTitleStyle(cInfo.TitleStyle);

                        // Skips past the merged block. An entry at column 1 with
                        // HorizontalMergeAmount 2 covers columns 1 to 3, so the next entry starts
                        // at column 4.
                        if (cInfo.HorizontalMergeAmount == 0)
                            ++colIndex;
                        else
                            colIndex += (cInfo.HorizontalMergeAmount + 1);
                    }
                }
                ++i;
            }
        }


        /// <summary>
        /// Writes one worksheet row per model, starting on the row after the header, with the
        /// columns in ColumnSettings list order.
        /// </summary>
        internal static void FillData<T>(this IXLWorksheet ws, WsSettings<T> wsSettings, IEnumerable<T> models) where T : new()
        {
            int row = wsSettings.HeaderRowPosition + 1;
            foreach (var model in models)
            {
                int col = 1;
                foreach (var setting in wsSettings.ColumnSettings)
                {
                    var cell = ws.Cell(row, col);
                    cell.SetCell(setting, model);
                    // A per-model CellStyleSelector, when present, replaces the column's fixed
                    // CellStyle for that cell.
                    var cellStyle = setting.CellStyleSelector != null ? setting.CellStyleSelector(model) : setting.CellStyle;
                    if (setting.HyperLinkSelector != null)
                        cell.Hyperlink = new XLHyperlink(setting.HyperLinkSelector(model));
                    cell.ApplyStyle(cellStyle);
                    col++;
                }
                row++;
            }
        }

        /// <summary>
        /// Reads the cell in the same column on the header row, trimmed and lower-cased, giving an
        /// empty string when the lookup yields null; both the cell join and the picture matching
        /// compare against this.
        /// </summary>
        private static string GetHeaderValue(IXLCell cell, int headerRowPosition) => cell.WorksheetColumn().Cell(headerRowPosition)?.GetString()?.Trim()?.ToLower() ?? String.Empty;
        
        internal static T Read<T>(this IXLRow row, WsSettings<T> wsSettings, Dictionary<IXLCell, IXLPicture> pictures) where T : new()
        {
            // Pairs each used cell with the setting whose trimmed, lower-cased ColHeader equals
            // the header above that cell. Cells under unknown headers, and settings with no cell,
            // are dropped. The join keeps the settings' Order sequence, so values are applied in
            // that order.
            var rowCells = wsSettings.ColumnSettings.OrderBy(i => i.Order)
                .Join(row.Cells(true, XLCellsUsedOptions.AllContents).ToArray(),
                    optCol => optCol.ColHeader?.Trim()?.ToLower(),
                    cell => GetHeaderValue(cell, wsSettings.HeaderRowPosition), (opt, val) => new { opt, val });

            // > Populate entity object
            T result = new T();
            // InitAction runs on the fresh model before any cell value is applied, so mapped
            // columns overwrite whatever it sets.
            wsSettings.InitAction?.Invoke(result);

            foreach (var mapping in rowCells) 
                mapping.val.SetValue(mapping.opt, result);
            // < Populate entity object
            
            // > Pictures
            if (pictures != null)
            {
                // Only image column settings receive pictures. Each picture anchored on this row
                // goes to the first image column whose header matches the header above the
                // picture's cell, and it is skipped when none matches.
                var cols = wsSettings.ColumnSettings.OfType<IImageColumnSettings<T>>().ToList();
                // ReSharper disable once InvertIf
                if (cols.Count > 0)
                    foreach (var id in pictures.Keys.Where(i => i.Address.RowNumber == row.RowNumber()))
                        (cols.FirstOrDefault(i => i.ColHeader?.Trim()?.ToLower() == GetHeaderValue(id, wsSettings.HeaderRowPosition)))?
                            .SetValue(result, System.Drawing.Image.FromStream(pictures[id].ImageStream));
            }
            // < Pictures

            return result;
        }

        /// <summary>
        /// For a formula cell the cached result is read instead of the formula, so a cell holding
        /// =A1*2 yields the number last computed. Nullable column types turn a null value into
        /// null, while non-nullable ones pass it straight to Convert.
        /// </summary>
        internal static void SetValue<TModel>(this IXLCell cell, IColumnSettings<TModel> setting, TModel model) where TModel : new()
        {
            // ajusta o valor de acordo com o tip da coluna
            var cachedValue = cell.HasFormula ? cell.CachedValue : cell.Value;
            switch (setting)
            {
                case IColumnSettings<TModel, decimal> dec:
                    dec.SetValue(model, Convert.ToDecimal(cachedValue));
                    break;
                case IColumnSettings<TModel, decimal?> col:
                    col.SetValue(model, cachedValue == null ? (decimal?)null : Convert.ToDecimal(cachedValue));
                    break;
                case IColumnSettings<TModel, DateTime> dateTime:
                    dateTime.SetValue(model, Convert.ToDateTime(cachedValue));
                    break;
                case IColumnSettings<TModel, DateTime?> col:
                    col.SetValue(model, cachedValue == null ? (DateTime?)null : Convert.ToDateTime(cachedValue));
                    break;
                case IColumnSettings<TModel, uint> u:
                    u.SetValue(model, Convert.ToUInt32(cachedValue));
                    break;
                case IColumnSettings<TModel, uint?> col:
                    col.SetValue(model, cachedValue == null ? (uint?)null : Convert.ToUInt32(cachedValue));
                    break;
                case IColumnSettings<TModel, ulong> ul:
                    ul.SetValue(model, Convert.ToUInt64(cachedValue));
                    break;
                case IColumnSettings<TModel, ulong?> col:
                    col.SetValue(model, cachedValue == null ? (ulong?)null : Convert.ToUInt64(cachedValue));
                    break;
                case IColumnSettings<TModel, int> i:
                    i.SetValue(model, Convert.ToInt32(cachedValue));
                    break;
                case IColumnSettings<TModel, int?> col:
                    col.SetValue(model, cachedValue == null ? (int?)null : Convert.ToInt32(cachedValue));
                    break;
                case IColumnSettings<TModel, string> txt:
                    txt.SetValue(model, cachedValue.ToString());
                    break;
                // Any column type not listed above receives the raw cell Value unconverted.
                default:
                    setting.SetValue(model, cell.Value);
                    break;
            }
        }

        /// <summary>
        /// Writes one model value into the cell according to the setting's concrete type, each
        /// typed case calling the matching typed SetValue overload.
        /// </summary>
        internal static void SetCell<TModel>(this IXLCell cell, IColumnSettings<TModel> setting, TModel model) where TModel : new()
        {
            try
            {
                switch (setting)
                {
                    // Calculated columns write the same formula text on every row, in R1C1 or A1
                    // notation as IsR1C1Format says.
                    case ICalcColumnSettings<TModel> o:
                            if (o.IsR1C1Format)
                                cell.SetFormulaR1C1(o.Formula);
                            else
                                cell.SetFormulaA1(o.Formula);
                        break;
                    case IImageColumnSettings<TModel> @is:

                        var imageValue = @is.Value(model);
                        // A null image leaves the cell empty.
                        if (imageValue == null)
                            break;

                        using (var ms = new MemoryStream())
                        {
                            // The image is saved in its own RawFormat, and the stream is rewound
                            // to 0 so AddPicture reads it from the start. Anchoring the picture at
                            // this cell is what lets Read find it again by row and header.
                            imageValue.Save(ms, imageValue.RawFormat);
                            ms.Position = 0;
                            cell.Worksheet.AddPicture(ms).MoveTo(cell);
                        }

                        break;

                    case IColumnSettings<TModel, decimal> dec:
                        cell.SetValue(dec.Value(model));
                        break;
                    case IColumnSettings<TModel, decimal?> dec:
                        cell.SetValue(dec.Value(model));
                        break;
                    case IColumnSettings<TModel, DateTime> dateTime:
                        cell.SetValue(dateTime.Value(model));
                        break;
                    case IColumnSettings<TModel, DateTime?> dateTime:
                        cell.SetValue(dateTime.Value(model));
                        break;
                    case IColumnSettings<TModel, uint> u:
                        cell.SetValue(u.Value(model));
                        break;
                    case IColumnSettings<TModel, uint?> u:
                        cell.SetValue(u.Value(model));
                        break;
                    case IColumnSettings<TModel, ulong> ul:
                        cell.SetValue(ul.Value(model));
                        break;
                    case IColumnSettings<TModel, ulong?> ul:
                        cell.SetValue(ul.Value(model));
                        break;
                    case IColumnSettings<TModel, int> i:
                        cell.SetValue(i.Value(model));
                        break;
                    case IColumnSettings<TModel, int?> i:
                        cell.SetValue(i.Value(model));
                        break;
                    case IColumnSettings<TModel, string> txt:
                        cell.SetValue(txt.Value(model));
                        break;
                    default:
                        // Other types go through the untyped GetValue.
                        cell.SetValue(setting.GetValue(model));
                        break;
                }
            }
            catch (Exception e)
            {
                // Any exception while getting or writing a value becomes cell text starting with
                // EXCEPTION:, so one failing value does not stop the export.
                cell.SetValue("EXCEPTION: " + e.Message);
            }
        }
        /// <summary>
        /// Title cells follow exactly the same styling rules as header and data cells.
        /// </summary>
        internal static void ApplyTitleStyle(this IXLCell cell, CellOptions cellStyle)
        {
            cell.ApplyStyle(cellStyle);
        }

        internal static void ApplyStyle(this IXLCell cell, CellOptions cellStyle)
        {
            // Styles only add to what the cell already has. A null CellOptions changes nothing,
            // and members that are zero, false, null or blank count as not set, so Bold and Italic
            // can be switched on here but never off.
            if (cellStyle == null) return;
            
            if (cellStyle.FontColor != null)
                cell.Style.Font.FontColor = XLColor.FromColor(cellStyle.FontColor.Value);

            if (cellStyle.FontSize != 0)
                cell.Style.Font.FontSize = cellStyle.FontSize;

            if (cellStyle.IsBold)
                cell.Style.Font.Bold = true;

            if (cellStyle.IsItalic)
                cell.Style.Font.Italic = true;

            if (cellStyle.BottomBorderStyle != 0)
                cell.Style.Border.BottomBorder = cellStyle.BottomBorderStyle;

            if (cellStyle.TopBorderStyle != 0)
                cell.Style.Border.TopBorder = cellStyle.TopBorderStyle;

            if (cellStyle.LeftBorderStyle != 0)
                cell.Style.Border.LeftBorder = cellStyle.LeftBorderStyle;

            if (cellStyle.RightBorderStyle != 0)
                cell.Style.Border.RightBorder = cellStyle.RightBorderStyle;

            if (cellStyle.HorizontalAlignment != 0)
                cell.Style.Alignment.Horizontal = cellStyle.HorizontalAlignment;

            if (cellStyle.VerticalAlignment != 0)
                cell.Style.Alignment.Vertical = cellStyle.VerticalAlignment;

            if (cellStyle.WrapText)
                cell.Style.Alignment.WrapText = true;

            // DateFormat is applied only when IsDateTime is true; the NumberFormat check below
            // runs on its own whenever that string is not blank.
            if (cellStyle.IsDateTime)
                cell.Style.DateFormat.Format = cellStyle.DateFormat;

            if (!String.IsNullOrWhiteSpace(cellStyle.NumberFormat))
                cell.Style.NumberFormat.Format = cellStyle.NumberFormat;

            if (cellStyle.BackgroundColor != null)
                cell.Style.Fill.BackgroundColor = XLColor.FromColor(cellStyle.BackgroundColor.Value);
        }
    }
}
