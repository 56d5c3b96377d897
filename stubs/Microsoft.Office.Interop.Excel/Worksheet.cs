// Stand-in for Microsoft.Office.Interop.Excel: a worksheet and its cells (Excel's COM interfaces,
// implemented by an installed Excel only; see Application.cs).
namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        string Name { get; set; }
        Range Cells { get; }
        Range Columns { get; }
        Range UsedRange { get; }
        Hyperlinks Hyperlinks { get; }

        /// <summary>
        /// Excel's indexed property Range[Cell1, Cell2]
        /// </summary>
        WorksheetRanges Range { get; }
    }

    public interface Worksheet : _Worksheet
    {
    }

    public interface WorksheetRanges
    {
        Range this[object Cell1, object Cell2] { get; }
    }

    public interface Range
    {
        /// <summary>
        /// The cell at [RowIndex, ColumnIndex]: reading gives the cell's Range, writing sets its value
        /// </summary>
        object this[object RowIndex, object ColumnIndex] { get; set; }

        Range Cells { get; }
        Range Rows { get; }
        int Count { get; }
        /// <summary>
        /// Value2 is read-only in this stub; Excel's Range lets it be set too.
        /// </summary>
        object Value2 { get; }
        object Text { get; }
        Font Font { get; }
        object NumberFormat { get; set; }
        object ColumnWidth { get; set; }
        object WrapText { get; set; }
        object VerticalAlignment { get; set; }
        object AutoFit();
    }

    public interface Font
    {
        object Bold { get; set; }
        object Color { get; set; }
        object Size { get; set; }
    }

    public interface Hyperlinks
    {
        object Add(object Anchor, string Address, object SubAddress, object ScreenTip, object TextToDisplay);
    }
}
