/*
 * Provides shared number and date presets, plus three fixed range styles for header, footer and
 * group-footer rows.
 */
namespace Ixledex.XlsX;

using ClosedXML.Excel;
using Ixledex.XlsX.Models;

public static class XlsxExtensions
{
    /// <summary>
    /// These presets are mutable static instances shared by every caller. Copy one with the
    /// CellOptions copy constructor before changing it.
    /// </summary>
    public static CellOptions DecFormat = new CellOptions { NumberFormat = "#,##0.00" };
    public static CellOptions IntFormat = new CellOptions { NumberFormat = "#,##0" };
    public static CellOptions DateFormat = new CellOptions { IsDateTime = true };

    /// <summary>
    /// Only the properties set here change; other style settings of the range are kept. Text is
    /// bold white on fill 79,129,189, with thin borders inside and out, and centred both ways.
    /// </summary>
    public static void SetHeaderStyle(this IXLRange range)
    {
        range.Style.Font.FontSize = 11;
        range.Style.Font.FontName = "Calibri";
        range.Style.Font.FontColor = XLColor.White;
        range.Style.Font.Bold = true;
        range.Style.Fill.BackgroundColor = XLColor.FromArgb(79, 129, 189);
        range.Style.Border.OutsideBorder = XLBorderStyleValues.Thin;
        range.Style.Border.InsideBorder = XLBorderStyleValues.Thin;
        range.Style.Alignment.Vertical = XLAlignmentVerticalValues.Center;
        range.Style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
    }
    /// <summary>
    /// Keeps the header font size and face but uses black text on a lighter fill. The edges use the
    /// header fill colour: a thin line above and a double line below.
    /// </summary>
    public static void SetFooterStyle(this IXLRange range)
    {
        range.Style.Font.FontSize = 11;
        range.Style.Font.FontName = "Calibri";
        range.Style.Font.Bold = true;
        range.Style.Font.FontColor = XLColor.Black;
        range.Style.Fill.BackgroundColor = XLColor.FromArgb(149, 179, 215);
        range.Style.Border.TopBorder = XLBorderStyleValues.Thin;
        range.Style.Border.TopBorderColor = XLColor.FromArgb(79, 129, 189);
        range.Style.Border.BottomBorder = XLBorderStyleValues.Double;
        range.Style.Border.BottomBorderColor = XLColor.FromArgb(79, 129, 189);
    }

    /// <summary>
    /// Draws a double top border in the header fill colour and clears the inner borders. No bottom
    /// border is set, unlike the footer.
    /// </summary>
    public static void SetGroupFooterStyle(this IXLRange range)
    {
        range.Style.Font.FontSize = 11;
        range.Style.Font.FontName = "Calibri";
        range.Style.Font.Bold = true;
        range.Style.Font.FontColor = XLColor.Black;
        range.Style.Fill.BackgroundColor = XLColor.FromArgb(183, 222, 232);
        range.Style.Border.TopBorder = XLBorderStyleValues.Double;
        range.Style.Border.InsideBorder = XLBorderStyleValues.None;
        range.Style.Border.TopBorderColor = XLColor.FromArgb(79, 129, 189);
    }
}
