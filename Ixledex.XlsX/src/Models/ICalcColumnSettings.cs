/*
 * Marks a string column that also carries formula details.
 */
namespace Ixledex.XlsX.Models;


public interface ICalcColumnSettings<TModel> : IColumnSettings<TModel, string>, IFormulaSettings
{
}
