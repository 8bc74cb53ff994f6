/*
 * Holds per-cell formatting choices: the four border styles, alignment, wrapping, font weight,
 * slant, size and colour, fill colour, number format, and whether the value is a date along with
 * its date pattern.
 */
namespace Ixledex.XlsX.Models;

using System.Drawing;
using ClosedXML.Excel;

public class CellOptions
{
    /// <summary>
    /// A fresh instance starts with this pattern, and the copy constructor carries over whatever
    /// the source holds.
    /// </summary>
    public string DateFormat { get; set; } = "yyyy/MM/dd HH:mm";
    public CellOptions()
    {
    }

    /// <summary>
    /// Copies every property of the source, DateFormat included, so a shared preset such as those
    /// in XlsxExtensions can be cloned and changed without touching the original. A null source
    /// throws NullReferenceException.
    /// </summary>
    public CellOptions(CellOptions cellOptions)
    {
        this.LeftBorderStyle = cellOptions.LeftBorderStyle;
        this.TopBorderStyle = cellOptions.TopBorderStyle;
        this.RightBorderStyle = cellOptions.RightBorderStyle;
        this.BottomBorderStyle = cellOptions.BottomBorderStyle;
        this.VerticalAlignment = cellOptions.VerticalAlignment;
        this.HorizontalAlignment = cellOptions.HorizontalAlignment;
        this.WrapText = cellOptions.WrapText;
        this.IsBold = cellOptions.IsBold;
        this.IsItalic = cellOptions.IsItalic;
        this.FontSize = cellOptions.FontSize;
        this.FontColor = cellOptions.FontColor;
        this.BackgroundColor = cellOptions.BackgroundColor;
        this.IsDateTime = cellOptions.IsDateTime;
        this.NumberFormat = cellOptions.NumberFormat;
        this.DateFormat = cellOptions.DateFormat;
    }

    public XLBorderStyleValues LeftBorderStyle { get; set; }

    public XLBorderStyleValues TopBorderStyle { get; set; }

    public XLBorderStyleValues RightBorderStyle { get; set; }

    public XLBorderStyleValues BottomBorderStyle { get; set; }

    public XLAlignmentVerticalValues VerticalAlignment { get; set; }
    public XLAlignmentHorizontalValues HorizontalAlignment { get; set; }
    public bool WrapText { get; set; }
    public bool IsBold { get; set; }
    public bool IsItalic { get; set; }
    public float FontSize { get; set; }
    public Color? FontColor { get; set; }
    public Color? BackgroundColor { get; set; }
    public bool IsDateTime { get; set; }
    public string NumberFormat { get; set; }
}
