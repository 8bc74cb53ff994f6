/*
 * Describes one sheet for both writing and reading: its name, its column settings, optional title
 * rows above the header, and the header row position, which each constructor raises so the header
 * sits below any titles.
 */
namespace Ixledex.XlsX.Models;

using System;
using System.Collections.Generic;

public class WsSettings<TModel>
    where TModel : new()
{
    public string Name { get; set; }

    public List<IColumnSettings<TModel>> ColumnSettings { get; set; }

    public int HeaderRowPosition { get; set; }
    public bool AutoDetectHeaderRowPosition { get; set; }
    public List<List<Title>> HeaderColumns { get; set; }
    public Action<TModel> InitAction { get; set; }
    /// <summary>
    /// ReadSheet calls this for a sheet header that no setting matches; returning null makes that
    /// header ignored.
    /// </summary>
    public Func<string, IColumnSettings<TModel>> CreateColumnSettingFunc { get; set; }

    public WsSettings(string name, List<IColumnSettings<TModel>> columnSettings, int headerRowPosition = 1)
    {
        this.Name = name ?? throw new System.ArgumentNullException(nameof(name));
        this.ColumnSettings = columnSettings ?? throw new System.ArgumentNullException(nameof(columnSettings));
        // Positions below 1 become 1.
        this.HeaderRowPosition = headerRowPosition < 1 ? 1 : headerRowPosition;
    }

    /// <summary>
    /// A non-null title moves the header to row 2 or later. A null title leaves the floor at 1 yet
    /// still stores a list holding a null entry.
    /// </summary>
    public WsSettings(string name, List<IColumnSettings<TModel>> columnSettings, Title header, int headerRowPosition = 2)
        : this(name, columnSettings, headerRowPosition)
    {
        this.HeaderColumns = new List<List<Title>>() { new List<Title>() { header } };
        if (header != null)
        {
            this.HeaderRowPosition = headerRowPosition < 2 ? 2 : headerRowPosition;
        }
    }

    /// <summary>
    /// The header goes below all title rows: three title rows with the default 0 give
    /// HeaderRowPosition 4.
    /// </summary>
    public WsSettings(string name, List<IColumnSettings<TModel>> columnSettings, List<List<Title>> headers, int headerRowPosition = 0)
        : this(name, columnSettings, 1)
    {
        this.HeaderColumns = headers ?? throw new System.ArgumentNullException(nameof(headers));
        this.HeaderRowPosition = headerRowPosition < this.HeaderColumns.Count + 1 ? this.HeaderColumns.Count + 1 : headerRowPosition;
    }
}
