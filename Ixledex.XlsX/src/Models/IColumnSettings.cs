/*
 * Defines the column contracts: an untyped one that lets sheet code read and write values as
 * object, a typed one that adds the selector and the setter, and the formula details for
 * calculated columns.
 */
namespace Ixledex.XlsX.Models;

using System;
using System.Collections.Generic;

public interface IColumnSettings<TModel>
{
    bool IsHeader(string value);

    ISet<string> ColHeaders { get; }

    string ColHeader { get; set; }

    CellOptions CellStyle { get; }

    Func<TModel, CellOptions> CellStyleSelector { get; }

    CellOptions HeaderStyle { get; }

    /// <summary>
    /// Tells untyped callers which type SetValue expects.
    /// </summary>
    Type CellType { get; }

    object GetValue(TModel model);
    void SetValue(TModel instance, object value);
    Func<TModel, string> HyperLinkSelector { get; }
    bool Required { get; }
    public int Order { get; }
}

public interface IColumnSettings<TModel, TValue> : IColumnSettings<TModel>
{
    Func<TModel, TValue> ValueSelector { get; }
    Action<TModel, TValue> ValueSetter { get; }

    TValue Value(TModel model);
    void SetValue(TModel instance, TValue value);
}

public interface IFormulaSettings
{
    bool IsR1C1Format { get; }

    string Formula { get; }
}
