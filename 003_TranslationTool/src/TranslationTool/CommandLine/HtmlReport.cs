/*
 * Builds an HTML page in memory: AddParagraph and AddTable append HTML-encoded fragments to one
 * buffer in call order, and ToString wraps that buffer in a full document whose title is also its
 * top heading.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace TranslationTool.CommandLine
{
    /// <summary>
    /// The HTML report of a command-line export (--htmlReport): paragraphs and tables of what was exported
    /// </summary>
    internal class HtmlReport
    {
        private readonly string _title;
        /// <summary>
        /// Holds the fragments in call order; ToString only reads it, so it can be called more than
        /// once.
        /// </summary>
        private readonly StringBuilder _body = new StringBuilder();

        public HtmlReport(string title)
        {
            _title = title;
        }

        public void AddParagraph(string text)
        {
            _body.AppendFormat("<p>{0}</p>", HttpUtility.HtmlEncode(text)).AppendLine();
        }

        public void AddTable(string caption, string[] header, IEnumerable<string[]> rows)
        {
            // The rows are read once so their count can go into the heading before any row is
            // written; a caption "Texts" with 3 rows gives "Texts (3)".
            var allRows = rows.ToList();
            _body.AppendFormat("<h2>{0} ({1})</h2>", HttpUtility.HtmlEncode(caption), allRows.Count).AppendLine();
            _body.Append("<table border=\"1\">");
            AppendRow("th", header);
            foreach (var row in allRows)
            {
                AppendRow("td", row);
            }
            _body.AppendLine("</table>");
        }

        private void AppendRow(string cell, IEnumerable<string> values)
        {
            _body.Append("<tr>");
            foreach (var value in values)
            {
                // Every value is encoded, so a text holding "<b>" shows as text and not as markup.
                _body.AppendFormat("<{0}>{1}</{0}>", cell, HttpUtility.HtmlEncode(value));
            }
            _body.AppendLine("</tr>");
        }

        public override string ToString()
        {
            var title = HttpUtility.HtmlEncode(_title);
            return string.Format("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{0}</title></head><body>\n<h1>{0}</h1>\n{1}</body></html>\n",
                title, _body);
        }
    }
}
