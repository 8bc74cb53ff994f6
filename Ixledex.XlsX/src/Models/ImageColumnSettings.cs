/*
 * An image column whose constructors mirror the base: one takes a selector for writing, and two
 * take a setter with one or several accepted header names for reading.
 */
namespace Ixledex.XlsX.Models;
using System;
using System.Collections.Generic;
using System.Drawing;

public class ImageColumnSettings<TModel> : ColumnSettings<TModel, Image>, IImageColumnSettings<TModel>
{
    public ImageColumnSettings(string colHeader, Func<TModel, Image> valueSelector)
        : base(colHeader, valueSelector)
    {
    }

    public ImageColumnSettings(ISet<string> colHeaders, Action<TModel, Image> valueSetter)
        : base(colHeaders, valueSetter)
    {
    }

    public ImageColumnSettings(string colHeader, Action<TModel, Image> valueSetter)
        : base(colHeader, valueSetter)
    {
    }
}
