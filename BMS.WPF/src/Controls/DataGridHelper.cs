/*
 * Builds DataGrid columns from IColumn descriptions. RefreshColumns clears the grid and adds one
 * column per description. A plain description becomes a text column bound to PropertyName. An
 * IsTemplate description becomes a template column, whose PropertyTemplateSelector reads that
 * property on each row item and picks a DataTemplate resource named by the column.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using System.Linq.Expressions;
using BMS.MVVM.Models;

namespace BMS.WPF.Controls
{
    public class DataGridHelper
    {
        #region Fields

        private readonly DataGrid dataGrid;

        #endregion Fields

        #region Constructors

        public DataGridHelper(DataGrid dataGrid)
        {
            this.dataGrid = dataGrid;
        }

        #endregion Constructors

        protected int GetColumnCount => dataGrid.Columns.Count;

        protected void ClearColumns()
        {
            dataGrid.Columns.Clear();
        }

        protected void AddColumn(IColumn column)
        {
            // The grid itself is passed as the resource scope, so the selector finds templates
            // through the grid's resource lookup.
            DataGridColumn col = column.IsTemplate ? GetTemplateControlColumn(dataGrid, column) : GetControlColumn(column);
            dataGrid.Columns.Add(col);
        }

        #region Method

        /// <summary>
        /// A null sequence leaves the grid with no columns.
        /// </summary>
        public void RefreshColumns(IEnumerable<IColumn> columns)
        {
            // BeginInit and EndInit group the clear and the adds into one update. The finally
            // block makes sure EndInit runs even if building a column throws.
            dataGrid.BeginInit();
            try
            {
                ClearColumns();
                foreach (var col in columns ?? Enumerable.Empty<IColumn>())
                {
                    AddColumn(col);
                }
            }
            finally
            {
                dataGrid.EndInit();
            }
        }

        private static BindingBase GetBinding(IColumn column)
        {
            return new Binding(column.PropertyName);
        }

        private static DataGridColumn GetControlColumn(IColumn column)
        {
            return new DataGridTextColumn()
            {
                Binding = GetBinding(column),
                Header = column.Header,
            };
        }

        private static DataGridColumn GetTemplateControlColumn(FrameworkElement element, IColumn column)
        {
            return new DataGridTemplateColumn()
            {
                CellTemplateSelector = new PropertyTemplateSelector(element, column),
                Header = column.Header,
            };
        }

        #endregion Method
    }

    /// <summary>
    /// Picks a cell template by the value of one property on the row item. The template's resource
    /// key comes from column.GetTemplateNameByValue.
    /// </summary>
    public class PropertyTemplateSelector : DataTemplateSelector
    {
        #region Fields

        private readonly FrameworkElement element;
        private readonly IColumn column;

        /// <summary>
        /// A compiled getter, built on the first matching item and then reused for later items.
        /// </summary>
        private Delegate getPropertyValue;

        #endregion Fields

        #region Constructor
        public PropertyTemplateSelector(FrameworkElement element, IColumn column)
        {
            this.element = element;
            this.column = column;
        }

        #endregion Constructor

        #region Method
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Items that are not of the column's ItemType fall through to the base selector.
            if (column.ItemType.IsInstanceOfType(item))
            {
                if (getPropertyValue == null)
                {
                    // The expression is built against the runtime type of the item, not ItemType.
                    // This lets PropertyOrField find members declared on that type.
                    ParameterExpression pe = System.Linq.Expressions.Expression.Parameter(item.GetType(), "p");
                    LambdaExpression lambda = System.Linq.Expressions.Expression.Lambda(System.Linq.Expressions.Expression.PropertyOrField(pe, column.PropertyName), pe);
                    getPropertyValue = lambda.Compile();
                }
                var templateName = column.GetTemplateNameByValue(getPropertyValue.DynamicInvoke(item));
                // FindResource searches the element, its ancestors and the application resources.
                // It throws if no resource has that name.
                return (DataTemplate) element.FindResource(templateName);
            }
            return base.SelectTemplate(item, container);
        }

        #endregion Method
    }
}
