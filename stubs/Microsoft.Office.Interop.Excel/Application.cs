// Stand-in for Microsoft.Office.Interop.Excel: the Excel application as the TranslationTool drives it.
// These are Excel's interfaces without their COM identity: the TranslationTool creates
// Excel.Application from its CLSID (00024500-0000-0000-C000-000000000046), and on any machine that
// object can't be used through them, so the field-help pages stop where Excel is needed. They need the
// real interop assembly and Excel.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        bool Visible { get; set; }
        bool DisplayAlerts { get; set; }
        bool Interactive { get; set; }
        bool UserControl { get; set; }
        Workbooks Workbooks { get; }
        void Quit();
    }

    public interface Workbooks
    {
        Workbook Add(object Template);
        Workbook Open(string Filename, object UpdateLinks, object ReadOnly);
    }

    public interface Workbook
    {
        object ActiveSheet { get; }
        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode,
            object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local);
        void Close(object SaveChanges, object Filename, object RouteWorkbook);
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive = 3,
        xlNoChange = 1,
        xlShared = 2
    }

    public enum XlVAlign
    {
        xlVAlignBottom = -4107,
        xlVAlignCenter = -4108,
        xlVAlignDistributed = -4117,
        xlVAlignJustify = -4130,
        xlVAlignTop = -4160
    }
}
