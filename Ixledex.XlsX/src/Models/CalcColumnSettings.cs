/*
 * Describes a column filled by a formula, given in R1C1 notation unless isR1C1 is false; no value
 * selector or setter is set.
 */
namespace Ixledex.XlsX.Models;
public class CalcColumnSettings<TModel> : ColumnSettings<TModel, string>, ICalcColumnSettings<TModel>
{
    public bool IsR1C1Format { get; }

    public string Formula { get; }

    public CalcColumnSettings(string colHeader, string formula, bool isR1C1 = true)
    {
        this.ColHeader = colHeader;
        this.Formula = formula;
        this.IsR1C1Format = isR1C1;
    }
}
