/*
 * Loads edited field help back from a workbook: ReadExcelFile opens it read-only through Excel
 * automation and walks the used rows of the active sheet. Each row with an info area and a numeric
 * field number becomes a FieldHelp for the selected language and station, with texts prepared for
 * the chosen database. Errors go to a message box and the log, and Excel and the thread culture
 * are restored whatever happens.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;
using Excel = Microsoft.Office.Interop.Excel;

namespace TranslationTool
{
    public partial class Page2ImportFh
    {
        private const int MaxCommentLength = 2500; // the comment column of the {prefix}_FH table (MSS)

        /// <summary>
        /// Reads the field help rows of a workbook that the field help export wrote (sheet "Processing",
        /// its columns as Page2ExportFh.WriteDataToExcel writes them), through an installed Excel.
        /// Rows without an info area or a field number are skipped and their numbers are added to skippedRows.
        /// </summary>
        private List<FieldHelp> ReadExcelFile(string path, ref string errorMessage, StringBuilder logInfo, List<int> skippedRows)
        {
            object misValue = System.Reflection.Missing.Value;
            var fieldHelps = new List<FieldHelp>();
            // The database choice of the start page decides the quote doubling and comment cutting
            // below.
            var mss = GetPage<StartPage>().Mss;

            // Read with ENG culture, as the export wrote the file
            var originalCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            Excel.Application excelApp = null;
            Excel.Workbook excelWorkbook = null;
            try
            {
                // Excel is created through COM by its class id; where it cannot be created this
                // throws the COMException handled below.
                excelApp = (Excel.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                excelApp.Visible = false;
                excelApp.DisplayAlerts = false;
                excelApp.Interactive = false;
                // The third argument opens the workbook read-only, so the file is not changed.
                excelWorkbook = excelApp.Workbooks.Open(path, misValue, true);

                logInfo.AppendLine("Reading data from file: ");
                logInfo.AppendLine(path);
                // Reads whichever sheet is active when the workbook opens, not a sheet looked up
                // by name.
                var excelWorksheet = (Excel._Worksheet)excelWorkbook.ActiveSheet;
                var rows = excelWorksheet.UsedRange.Rows.Count;
                for (int row = 2; row <= rows; row++)
                {
                    // cell reads the raw value (Value2) and shown the text as Excel displays it;
                    // the info areas in columns 1 and 9 use the displayed text, every other column
                    // the raw value.
                    Func<int, string> cell = column => Convert.ToString(((Excel.Range)excelWorksheet.Cells[row, column]).Value2) ?? string.Empty;
                    Func<int, string> shown = column => Convert.ToString(((Excel.Range)excelWorksheet.Cells[row, column]).Text) ?? string.Empty;
                    // For MSS single quotes are doubled as in SQL string literals, so O'Neil
                    // becomes O''Neil; for Oracle texts stay as read.
                    Func<string, string> sqlText = text => mss ? text.Replace("'", "''") : text;

                    var infoArea = shown(1).Trim();
                    // A row needs an info area and an integer in column 4; a wholly blank row is
                    // passed over silently, while a row with only one of them, or with a field
                    // number like "12a", is recorded in skippedRows.
                    if (infoArea == string.Empty || !int.TryParse(cell(4), out var fieldNr))
                    {
                        if (infoArea != string.Empty || cell(4) != string.Empty)
                        {
                            skippedRows.Add(row);
                        }
                        continue;
                    }

                    // CommentLength keeps the full length while the stored comment is cut for MSS:
                    // a 3000-character comment gives CommentLength 3000 and a 2500-character
                    // Comment.
                    var comment = cell(7);
                    var fieldHelp = new FieldHelp
                    {
                        Ib = infoArea,
                        IbName = cell(2),
                        FieldName = cell(3),
                        FieldNr = fieldNr,
                        Description = sqlText(cell(5)),
                        Functionality = sqlText(cell(6)),
                        CommentLength = comment.Length,
                        Comment = sqlText(mss && comment.Length > MaxCommentLength ? comment.Substring(0, MaxCommentLength) : comment),
                        DoNotUpdate = cell(11) == "1",
                        AdministratorInfo = sqlText(cell(12)),
                        LanguageNo = SelectedLanguage,
                        AstNo = StationNr
                    };
                    // A reference is set only when column 9 has an info area and column 10 an
                    // integer.
                    if (shown(9).Trim() != string.Empty && int.TryParse(cell(10), out var referenceFieldNr))
                    {
                        fieldHelp.Reference = new ReferenceInfo { InfoArea = shown(9).Trim(), FieldNr = referenceFieldNr };
                    }
                    fieldHelps.Add(fieldHelp);
                }
                logInfo.AppendLine("Number of FH records read: " + fieldHelps.Count);
            }
            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Cannot create ActiveX component.
                errorMessage = ex.HResult.Equals(-2147221164) ? "Microsoft Office Excel application not installed on this computer" : ex.Message;
                // Errors are shown and logged but not rethrown; the caller sees errorMessage set
                // and gets the rows read before the failure.
                MessageBox.Show(errorMessage, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                logInfo.AppendLine(errorMessage);
                logInfo.AppendLine(ex.StackTrace);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                MessageBox.Show(errorMessage, "Info", MessageBoxButton.OK, MessageBoxImage.Information);
                logInfo.AppendLine(ex.Message);
                logInfo.AppendLine(ex.StackTrace);
            }
            finally
            {
                // Runs on success and on failure: the workbook closes without saving, and Excel is
                // given back to the user before Quit.
                if (excelWorkbook != null)
                {
                    excelWorkbook.Close(false, misValue, misValue);
                }

                if (excelApp != null)
                {
                    //release the excel com object
                    excelApp.Interactive = true;
                    excelApp.UserControl = true;
                    excelApp.Quit();
                }

                // Restore the original culture
                System.Threading.Thread.CurrentThread.CurrentCulture = originalCulture;
            }
            return fieldHelps;
        }
    }
}
