/*
 * One title cell: its value, style and horizontal merge amount.
 */
namespace Ixledex.XlsX.Models;

public class Title
{
    public object CellValue { get; set; }
    public CellOptions TitleStyle { get; set; }
    public int HorizontalMergeAmount { get; set; }
}
