/*
 * Binds one spreadsheet column to a model: header names for matching, a getter for writing, a
 * setter for reading, and styles, a required flag and an order. Code that only knows the model
 * type reaches the typed members through IColumnSettings<TModel>.
 */
namespace Ixledex.XlsX.Models;

using System;
using System.Collections.Generic;
using System.Linq;

public class ColumnSettings<TModel, TValue> : IColumnSettings<TModel, TValue>
{
    /// <summary>
    /// Matches ColHeader or any entry of ColHeaders, ignoring case ordinally. A null value matches
    /// a setting whose ColHeader is null.
    /// </summary>
    public bool IsHeader(string value)
    {
        return string.Equals(value, this.ColHeader, System.StringComparison.OrdinalIgnoreCase)
            || this.ColHeaders?.Any(h => string.Equals(value, h, System.StringComparison.OrdinalIgnoreCase)) == true;
    }

    public bool IsImage { get; protected set; }

    public ISet<string> ColHeaders { get; set; }

    public string ColHeader { get; set; }

    public CellOptions CellStyle { get; set; }
    public CellOptions HeaderStyle { get; set; }

    public Func<TModel, TValue> ValueSelector { get; set; }

    public Action<TModel, TValue> ValueSetter { get; set; }

    public Func<TModel, CellOptions> CellStyleSelector { get; set; }

    public Type CellType => typeof(TValue);
    public Func<TModel, string> HyperLinkSelector { get; set; }

    public bool Required { get; set; }

    public int Order { get; set; }

    protected ColumnSettings()
    {
    }

    /// <summary>
    /// This is the writing constructor, and a null selector throws at once.
    /// </summary>
    public ColumnSettings(string colHeader, Func<TModel, TValue> valueSelector)
    {
        this.ColHeader = colHeader;
        this.ValueSelector = valueSelector ?? throw new System.NullReferenceException();
    }

    public ColumnSettings(ISet<string> colHeaders, Action<TModel, TValue> valueSetter)
    {
        this.ColHeaders = colHeaders;
        this.ValueSetter = valueSetter;
    }

    public ColumnSettings(string colHeader, Action<TModel, TValue> valueSetter)
    {
        this.ColHeader = colHeader;
        this.ValueSetter = valueSetter;
    }

    public TValue Value(TModel model)
    {
        return this.ValueSelector(model);
    }

    object IColumnSettings<TModel>.GetValue(TModel model)
    {
        return this.Value(model);
    }

    /// <summary>
    /// The object is cast straight to TValue, so the caller must convert it first using CellType. A
    /// boxed double given to an int column throws InvalidCastException, and null given to a
    /// value-type column throws NullReferenceException.
    /// </summary>
    void IColumnSettings<TModel>.SetValue(TModel instance, object value)
    {
        try
        {
            this.SetValue(instance, (TValue)value);
        }
        catch(Exception)
        {
            throw;
        }
    }

    public void SetValue(TModel instance, TValue value)
    {
        this.ValueSetter(instance, value);
    }
}
