/*
 * Renders an XmlDocument as RTF text that shows the XML indented and syntax-coloured. The public
 * WriteRtfTo turns a leading XML declaration into a header string, skips to the first element and
 * passes both to the protected WriteRtfTo. That overload writes the RTF preamble (colour table,
 * font table, paragraph settings), then the header, then the element tree through WriteNode.
 * WriteNode recurses into child elements one indentation level deeper, and WriteIndent writes four
 * spaces per level. RtfEscape escapes text and attribute values.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Xml
{
    public class XmlToRtf
    {
        public void WriteRtfTo(TextWriter writer, XmlDocument doc)
        {
            using (StringWriter raw = new StringWriter())
            {
                // Only the document's first child is checked for a declaration, so a declaration
                // anywhere else produces no header.
                XmlNode node = doc.FirstChild;
                if (node != null)
                {
                    if (node.NodeType == XmlNodeType.XmlDeclaration)
                    {
                        raw.Write("{\\cf10 ");
                        raw.Write(node.OuterXml);
                        raw.Write("}\\par\n");
                    }
                }

                // Skips any non-element nodes to the first element; if there is none, node ends up
                // null and WriteNode writes nothing.
                for (; node != null && node.NodeType != XmlNodeType.Element; node = node.NextSibling) ;
                WriteRtfTo(writer, node, raw.ToString());
            }
        }

        /// <summary>
        /// Backslashes are replaced first, or the backslashes added before braces would be doubled:
        /// the input \{ becomes \\{ and then \\\{, which is correct.
        /// </summary>
        public static string RtfEscape(string test)
        {
            if (test.IndexOf('\\') >= 0)
                test = test.Replace("\\", "\\\\");

            if (test.IndexOf('{') >= 0)
                test = test.Replace("{", "\\{");

            if (test.IndexOf('}') >= 0)
                test = test.Replace("}", "\\}");

            return test;
        }

        protected virtual void WriteRtfTo(TextWriter writer, XmlNode node, string header)
        {
            writer.Write("{\\rtf1\\ansi\\deff0");

            // The semicolon right after \colortbl is an empty first entry, so the colours defined
            // here are numbered from 1 and match the cf1 to cf16 codes used elsewhere.
            writer.Write("{\\colortbl;");
            writer.Write(@"\red0\green0\blue0;");	//cf1  = Black
            writer.Write(@"\red0\green0\blue255;");	//cf2  = Blue
            writer.Write(@"\red0\green255\blue255;"); //cf3  = Cyan
            writer.Write(@"\red0\green255\blue0;");	//cf4  = Green
            writer.Write(@"\red255\green0\blue255;"); //cf5  = Magenta
            writer.Write(@"\red255\green0\blue0;");	//cf6  = Red
            writer.Write(@"\red255\green255\blue0;"); //cf7  = Yellow
            writer.Write(@"\red255\green255\blue255;"); //cf8  = White
            writer.Write(@"\red0\green0\blue128;");	//cf9  = DarkBlue
            writer.Write(@"\red0\green128\blue128;"); //cf10 = DarkCyan
            writer.Write(@"\red0\green128\blue0;");	//cf11 = DarkGreen
            writer.Write(@"\red128\green0\blue128;"); //cf12 = DarkMagenta
            writer.Write(@"\red128\green0\blue0;");	//cf13 = DarkRed
            writer.Write(@"\red128\green128\blue0;"); //cf14 = DarkYellow
            writer.Write(@"\red128\green128\blue128;"); //cf15 = DarkGray
            writer.Write(@"\red192\green192\blue192;"); //cf16 = LightGray
            writer.Write("}");

            // Declares the single font f0, which the \f0 below selects.
            writer.Write("{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n");

            writer.Write(@"\viewkind4\uc1\pard\lang4105\f0\fs17 ");

            // The header already ends with \par, so the root element starts on a new line.
            if (!string.IsNullOrEmpty(header))
                writer.Write(header);

            WriteNode(writer, node, 0);

            // Closes the group opened by \rtf1.
            writer.Write("}\r\n");
        }

        protected virtual void WriteIndent(TextWriter writer, int indentationLevel)
        {
            for (int i = 0; i < indentationLevel; ++i)
                writer.Write("    ");
        }

        [SuppressMessage("Microsoft.Usage", "CA2233:OperationsShouldNotOverflow", MessageId = "indentationLevel+1")]
        protected virtual void WriteNode(TextWriter writer, XmlNode nodeRoot, int indentationLevel)
        {
            if (nodeRoot == null)
                return;

            // Start tag
            WriteIndent(writer, indentationLevel);
            // Each coloured span is wrapped in its own braces so its colour and bold end with the
            // group.
            writer.Write("{\\cf2 <}{\\cf9\\b ");
            writer.Write(nodeRoot.Name);
            writer.Write("}");

            // Output attributes
            foreach (XmlNode node in nodeRoot.Attributes)
            {
                // Writes name='value' with the name in cf13 and the value in cf6; only the value
                // goes through RtfEscape.
                writer.Write(" {\\cf13 ");
                writer.Write(node.Name);
                writer.Write("='\\cf6 ");
                writer.Write(RtfEscape(node.Value));
                writer.Write("\\cf13'}");
            }
            // Inner content?
            XmlNode child = nodeRoot.FirstChild;

            // Attributes are not children, so an element with attributes but no child nodes is
            // still written self-closing.
            if (child == null)
            {
                writer.Write("{\\cf2 />}");
            }
            else
            {
                writer.Write("{\\cf2 >}");

                // Was the element inline?
                bool breakNeeded = false;

                // Text is written inline right after the start tag, so an element holding only
                // text stays on one line. Comments and child elements each start a new paragraph
                // one level deeper. CDATA and any unlisted node type produce no output.
                while (child != null)
                {
                    // Checked only in debug builds, to catch runaway nesting.
                    System.Diagnostics.Debug.Assert((indentationLevel < 10000));
                    switch (child.NodeType)
                    {
                        case XmlNodeType.CDATA:
                            break;
                        case XmlNodeType.Comment:
                            writer.Write("\\par\n");
                            WriteIndent(writer, indentationLevel + 1);
                            writer.Write("{\\cf15 " + child.OuterXml + "}");
                            breakNeeded = true;
                            break;
                        case XmlNodeType.Element:
                            writer.Write("\\par\n");
                            WriteNode(writer, child, indentationLevel + 1);
                            breakNeeded = true;
                            break;
                        case XmlNodeType.Text:
                            writer.Write(RtfEscape(child.Value));
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                    child = child.NextSibling;
                }

                // Set only when a comment or child element was written; it puts the closing tag on
                // its own line at this element's indentation.
                if (breakNeeded)
                {
                    writer.Write("\\par\n");
                    WriteIndent(writer, indentationLevel);
                }
                writer.Write("{\\cf2 </}{\\cf9\\b ");
                writer.Write(nodeRoot.Name);
                writer.Write("}{\\cf2 >}");
            }
        }
    }
}
