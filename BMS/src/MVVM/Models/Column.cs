/*
 * Describes a grid column over items of type T by a header and a property-access expression. The
 * expression yields the property name for binding, and its compiled form is passed into the column
 * settings that Create returns. An optional selector maps a cell value to a template name.
 */
using BMS.ViewModels;
using System;
using System.Linq.Expressions;
using Ixledex.XlsX.Models;

namespace BMS.MVVM.Models
{
    public class Column<T, TValue> : IColumn<T>
    {
        public Column(string header, Expression<Func<T, TValue>> propertyNameExpression)
        {
            Header = header;
            PropertyNameExpression = propertyNameExpression;
        }

        public string Header { get; set; }
        public Expression<Func<T, TValue>> PropertyNameExpression { get; }
        /// <summary>
        /// Recomputed from the expression on every read.
        /// </summary>
        public string PropertyName => NotifyPropertyChangeHelper.GetPropertyNameCore(PropertyNameExpression);
        public Type ItemType => typeof(T);
        public bool IsTemplate => TemplateSelectorFunc != null;
        /// <summary>
        /// Unboxes the value to TValue, so a value of another type throws InvalidCastException;
        /// with no selector set, it returns null.
        /// </summary>
        string IColumn.GetTemplateNameByValue(object value) => TemplateSelectorFunc?.Invoke((TValue)value);
        public Func<TValue, string> TemplateSelectorFunc { get; set; }

        public IColumnSettings<T> Create()
        {
            // Compiles the expression on every call, so each settings object gets its own
            // delegate.
            return new ColumnSettings<T, TValue>(Header, PropertyNameExpression.Compile());
        }
    }
}
