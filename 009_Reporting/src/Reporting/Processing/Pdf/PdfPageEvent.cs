/*
 * Draws per-page headers and footers while iTextSharp writes a document. When the document opens,
 * it creates one header template and one footer template, each as wide as the content area and as
 * tall as the top or bottom margin less 10 points. At the end of each page, it stamps those
 * templates, optional page numbers and configured borders, following each side's odd/even display
 * rule. When the document closes, it writes the final page count into a shared template. The
 * caller sets the properties before the writer opens the document. Header and Footer are replaced
 * in OnOpenDocument, so any values set earlier are overwritten.
 */
namespace update.PlugIns.Reporting.Pdf
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.util;
    using iTextSharp.text;
    using iTextSharp.text.pdf;

    internal class PdfPageEvent : PdfPageEventHelper
    {
        /// <summary>
        /// Gap in points left between the content area and the header or footer template.
        /// </summary>
        private const int Margin = 10;

        public ReportTextHandler.HeaderFooterDisplayArt HeaderDisplayArt { get; set; }
        public ReportTextHandler.HeaderFooterDisplayArt FooterDisplayArt { get; set; }

        public int HeaderPageNumberPosX { get; set; }
        public int HeaderPageNumberPosY { get; set; }
        public int HeaderPageNumberAlignment { get; set; }
        public int HeaderPageNumberRotation { get; set; }

        public Font HeaderPageNumberFont { get; set; }

        public int FooterPageNumberPosX { get; set; }
        public int FooterPageNumberPosY { get; set; }
        public int FooterPageNumberAlignment { get; set; }
        public int FooterPageNumberRotation { get; set; }

        public Font FooterPageNumberFont { get; set; }


        public bool HeaderInsertPageNumber { get; set; }

        public bool FooterInsertPageNumber { get; set; }

        public PdfTemplate TemplatePageCount { get; set; }

        public PdfTemplate Header { get; set; }

        public PdfTemplate Footer { get; set; }

        /// <summary>
        /// Read by the keys "border" and "bordersize"; a missing key must read as null, which the
        /// border methods treat as no border or a width of 0.
        /// </summary>
        public INullValueDictionary<string, string> HeaderAttr { get; set; }

        public INullValueDictionary<string, string> FooterAttr { get; set; }

        public override void OnOpenDocument(PdfWriter writer, Document document)
        {
            PdfContentByte cb = writer.DirectContent;
            // Heights are negative, so drawing runs downward from the template's origin. With a
            // TopMargin of 36 the header is 26 points tall; OnEndPage places it at the page's top
            // edge, so it ends 10 points above the content area.
            Header = cb.CreateTemplate(document.Right - document.Left, -document.TopMargin + Margin);
            // With a BottomMargin of 36 the footer is also 26 points tall; OnEndPage places it at
            // y 26, so it reaches down to the page's bottom edge.
            Footer = cb.CreateTemplate(document.Right - document.Left, -document.BottomMargin + Margin);
            base.OnOpenDocument(writer, document);
        }

        private void SetHeaderAttr(Document document)
        {
            // The width is parsed with the current culture; a missing value gives 0, which is then
            // drawn as 1 point.
            float bordersize = HeaderAttr["bordersize"] == null ? 0 : Convert.ToSingle(HeaderAttr["bordersize"].ToString());
            var border = HeaderAttr["border"] == null ? null : HeaderAttr["border"].ToString();

            if (border == null)
            {
                return;
            }

            // Keywords are matched as substrings, so one value can combine sides: "top bottom"
            // draws both lines, and "box" draws all four.
            border = border.ToLower(CultureInfo.CurrentCulture);
            if (border.Contains("box"))
            {
                Header.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                // Coordinates are local to the template: x runs from 0 to the content width, and y
                // runs from 0 down to the negative template height.
                Header.MoveTo(0, 0);
                Header.LineTo(0, -document.TopMargin + Margin);
                Header.LineTo(document.Right - document.Left, -document.TopMargin + Margin);
                Header.LineTo(document.Right - document.Left, 0);
                Header.LineTo(0, 0);
                Header.Stroke();
            }
            if (border.Contains("left"))
            {
                Header.SetLineWidth(bordersize == 0d ? 1 : bordersize);
                Header.MoveTo(0, 0);
                Header.LineTo(0, -document.TopMargin + Margin);
                Header.Stroke();
            }
            if (border.Contains("top"))
            {
                Header.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Header.MoveTo(0, 0);
                Header.LineTo(document.Right - document.Left, 0);
                Header.Stroke();
            }
            if (border.Contains("right"))
            {
                Header.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Header.MoveTo(document.Right - document.Left, 0);
                Header.LineTo(document.Right - document.Left, -document.TopMargin + Margin);
                Header.Stroke();
            }
            if (border.Contains("bottom"))
            {
                Header.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Header.MoveTo(0, -document.TopMargin + Margin);
                Header.LineTo(document.Right - document.Left, -document.TopMargin + Margin);
                Header.Stroke();
            }
        }

        /// <summary>
        /// Uses the same keywords and width rule as SetHeaderAttr, but draws into the footer
        /// template, whose y runs from 0 down to 10 minus the bottom margin.
        /// </summary>
        private void SetFooterAttr(Document document)
        {
            float bordersize = FooterAttr["bordersize"] == null ? 0 : Convert.ToSingle(FooterAttr["bordersize"].ToString());
            var border = FooterAttr["border"] == null ? null : FooterAttr["border"].ToString();

            if (border == null)
            {
                return;
            }

            border = border.ToLower(CultureInfo.CurrentCulture);
            if (border.Contains("box"))
            {
                Footer.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Footer.MoveTo(0, 0);
                Footer.LineTo(document.Right - document.Left, 0);
                Footer.LineTo(document.Right - document.Left, -document.BottomMargin + Margin);
                Footer.LineTo(0, -document.BottomMargin + Margin);
                Footer.LineTo(0, 0);
                Footer.Stroke();
            }
            if (border.Contains("left"))
            {
                Footer.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Footer.MoveTo(0, 0);
                Footer.LineTo(0, -document.BottomMargin + Margin);
                Footer.Stroke();
            }
            if (border.Contains("top"))
            {
                Footer.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Footer.MoveTo(0, 0);
                Footer.LineTo(document.Right - document.Left, 0);
                Footer.Stroke();
            }
            if (border.Contains("right"))
            {
                Footer.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Footer.MoveTo(document.Right - document.Left, 0);
                Footer.LineTo(document.Right - document.Left, -document.BottomMargin + Margin);
                Footer.Stroke();
            }
            if (border.Contains("bottom"))
            {
                Footer.SetLineWidth(bordersize == 0 ? 1 : bordersize);
                Footer.MoveTo(document.Right - document.Left, -document.BottomMargin + Margin);
                Footer.LineTo(0, -document.BottomMargin + Margin);
                Footer.Stroke();
            }
        }

        public override void OnCloseDocument(PdfWriter writer, Document document)
        {
            base.OnCloseDocument(writer, document);

            // The count appears wherever the caller placed this template, because a template's
            // content can be filled in after the pages that use it were written.
            if (TemplatePageCount != null)
            {
                TemplatePageCount.BeginText();
                // When the document closes, the writer's counter has already moved past the last
                // page, so one is subtracted: after 5 pages it reads 6 and "5" is shown.
                TemplatePageCount.ShowText(
#pragma warning disable CC0085
                    Convert.ToString(writer.PageNumber - 1));
#pragma warning restore CC0085
                TemplatePageCount.EndText();
            }
        }

        public override void OnEndPage(PdfWriter writer, Document document)
        {
            PdfContentByte cb = writer.DirectContent;

            // Visibility comes from the number of the page being finished.
            bool footerVisible = ShowHeaderFooter(FooterDisplayArt, writer.PageNumber);
            bool headerVisible = ShowHeaderFooter(HeaderDisplayArt, writer.PageNumber);

            if (HeaderInsertPageNumber & headerVisible)
            {
                Phrase p = new Phrase(
#pragma warning disable CC0085
                    writer.PageNumber.ToString(),
#pragma warning restore CC0085
                    HeaderPageNumberFont);
                // The header number is anchored at LeftMargin + PosX across and at the page's top
                // edge (Top + TopMargin) plus PosY up, so a negative PosY moves it down into the
                // margin; alignment and rotation go straight to ColumnText.
                ColumnText.ShowTextAligned(cb, HeaderPageNumberAlignment, p, document.LeftMargin + HeaderPageNumberPosX, document.Top + document.TopMargin + HeaderPageNumberPosY, HeaderPageNumberRotation);
            }

            if (FooterInsertPageNumber & footerVisible)
            {
                Phrase p = new Phrase(
#pragma warning disable CC0085
                    writer.PageNumber.ToString(),
#pragma warning restore CC0085
                    FooterPageNumberFont);
                // The footer number sits at BottomMargin − 10 + PosY, the top of the footer
                // template; with a 36-point margin that is y 26 + PosY.
                ColumnText.ShowTextAligned(cb, FooterPageNumberAlignment, p, document.LeftMargin + FooterPageNumberPosX, document.BottomMargin - Margin + FooterPageNumberPosY, FooterPageNumberRotation);
            }

            if (headerVisible)
            {
                // A template is written once by iTextSharp, so content drawn into it later, such
                // as the borders below, still shows on every page that uses it.
                cb.AddTemplate(Header, document.Left, document.Top + document.TopMargin);
            }
            if (footerVisible)
            {
                cb.AddTemplate(Footer, document.Left, document.BottomMargin - Margin);
            }
            // Borders are drawn into the templates whenever attributes are set; this step does not
            // check headerVisible or footerVisible.
            if (HeaderAttr != null)
            {
                SetHeaderAttr(document);
            }
            if (FooterAttr != null)
            {
                SetFooterAttr(document);
            }

            base.OnEndPage(writer, document);
        }

        /// <summary>
        /// Even shows the element only on even pages, Odd only on odd pages, and any other value on
        /// every page; for example, page 3 with Even gives 3 % 2 = 1, so it is hidden.
        /// </summary>
        private static bool ShowHeaderFooter(ReportTextHandler.HeaderFooterDisplayArt displayArt, int pageNumber)
        {
            switch (displayArt)
            {
                case ReportTextHandler.HeaderFooterDisplayArt.Even:
                    return pageNumber % 2 == 0;
                case ReportTextHandler.HeaderFooterDisplayArt.Odd:
                    return pageNumber % 2 != 0;
                default:
                    return true;
            }
        }
    }
}
