/*
 * A non-generic column description usable without knowing the item type, plus a generic form that
 * creates typed column settings.
 */
using BMS.ViewModels;
using System;
using System.Linq.Expressions;
using Ixledex.XlsX.Models;

namespace BMS.MVVM.Models
{
    public interface IColumn
    {
        string Header { get; }
        string PropertyName { get; }
        Type ItemType { get; }
        bool IsTemplate { get; }
        string GetTemplateNameByValue(object value);
    }

    public interface IColumn<T> : IColumn
    {
        IColumnSettings<T> Create();
    }
}
