/*
 * Checks the XML helpers of update.Lib.Xml: XmlToRtf renders a document as coloured RTF, the
 * serializer extensions turn an object into an XmlElement and back, XmlTools converts single
 * values to XML text and back, and WriteDictionaryXml with ReadAs moves dictionaries and lists to
 * XML and back. Each test builds its input in memory and compares exact strings or round-tripped
 * values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using update.Lib.Collections;
using update.Lib.Xml;
using Xunit;

namespace Enterprise.Tests
{
    public class XmlTests
    {
        /// <summary>
        /// A public nested class with public settable properties and an implicit parameterless
        /// constructor, the shape XmlSerializer needs.
        /// </summary>
        public class ReportParameters
        {
            public string Title { get; set; }

            public int Copies { get; set; }
        }

        [Fact]
        public void XmlToRtfColoursElementsAttributesAndEscapesRtfCharacters()
        {
            var doc = new XmlDocument();
            // The attribute holds braces and the text a backslash, the characters RTF has to
            // escape.
            doc.LoadXml("<?xml version=\"1.0\"?><root a=\"x{y}\"><child>c:\\temp</child><!--note--></root>");
            var rtf = new StringWriter();

            new XmlToRtf().WriteRtfTo(rtf, doc);

            string text = rtf.ToString();
            // The header opens a colour table; the \cf numbers below index into it.
            Assert.StartsWith(@"{\rtf1\ansi\deff0{\colortbl;", text);
            Assert.Contains(@"{\cf10 <?xml version=""1.0""?>}\par", text);
            // Attribute values are printed in single quotes, with { and } escaped.
            Assert.Contains(@"{\cf2 <}{\cf9\b root} {\cf13 a='\cf6 x\{y\}\cf13'}{\cf2 >}\par", text);
            // Children are indented by four spaces, and the backslash is doubled.
            Assert.Contains(@"    {\cf2 <}{\cf9\b child}{\cf2 >}c:\\temp{\cf2 </}{\cf9\b child}{\cf2 >}\par", text);
            Assert.Contains(@"    {\cf15 <!--note-->}\par", text);
            // The output ends with the closing brace of the RTF group and a CRLF.
            Assert.EndsWith(@"{\cf2 </}{\cf9\b root}{\cf2 >}}" + "\r\n", text);
        }

        [Fact]
        public void SerializerToolsRoundTripAnObjectThroughAnElement()
        {
            // The element is named after the type and holds one child element per property.
            XmlElement element = new ReportParameters { Title = "Q1 <sales>", Copies = 2 }.SerializeToElement();

            Assert.Equal("ReportParameters", element.Name);
            Assert.Equal("Q1 <sales>", element.GetElementText("Title"));
            ReportParameters back = element.DeserializeFromElement<ReportParameters>();
            Assert.Equal("Q1 <sales>", back.Title);
            Assert.Equal(2, back.Copies);
            // A null element deserializes to null instead of throwing.
            Assert.Null(((XmlElement)null).DeserializeFromElement<ReportParameters>());
            // Serialize returns a full document with declaration, and Copies is written even at
            // its default of 0.
            Assert.EndsWith("?><ReportParameters><Title>t</Title><Copies>0</Copies></ReportParameters>",
                            XmlSerializerTools.Serialize(new ReportParameters { Title = "t" }));
        }

        [Fact]
        public void XmlToolsWriteValuesAsXmlTextAndChangeTheTextBackToTheirTypes()
        {
            // A time without fractions of a second, so its XML text is exact.
            var due = new DateTime(2024, 3, 7, 14, 5, 9);
            var id = Guid.NewGuid();

            Assert.Equal("2024-03-07T14:05:09", XmlTools.ToXmlString(due));
            Assert.Equal(due, XmlTools.ChangeType(XmlTools.ToXmlString(due), typeof(DateTime)));
            Assert.Equal(1234.5, XmlTools.ChangeType(XmlTools.ToXmlString(1234.5), typeof(double)));
            Assert.Equal(id, XmlTools.ChangeType(XmlTools.ToXmlString(id), typeof(Guid)));
            // TimeSpan uses the ISO 8601 duration form, so 90 minutes is PT1H30M.
            Assert.Equal("PT1H30M", XmlTools.ToXmlString(TimeSpan.FromMinutes(90)));
            Assert.Equal(TimeSpan.FromMinutes(90), XmlTools.ChangeType("PT1H30M", typeof(TimeSpan)));
            // bool and enum text is matched regardless of case.
            Assert.Equal(true, XmlTools.ChangeType("TRUE", typeof(bool)));
            Assert.Equal(DayOfWeek.Friday, XmlTools.ChangeType("friday", typeof(DayOfWeek)));
            // null converts to null even for a value type.
            Assert.Null(XmlTools.ChangeType(null, typeof(int)));
        }

        [Fact]
        public void DictionariesAreWrittenAsXmlAndReadBack()
        {
            // A key starting with @ becomes an attribute, a nested dictionary a child element, a
            // list one Item element per entry, and the null value is left out.
            var order = new Dictionary<string, object>
            {
                { "@id", 42 },
                { "Name", "Müller & Co" },
                { "Address", new Dictionary<string, object> { { "City", "Wien" } } },
                { "Tags", new List<object> { "a", "b" } },
                { "Note", null },
                { "Time", TimeSpan.FromMinutes(90) }
            };
            var xml = new StringBuilder();
            // No declaration, so the output can be compared as a string.
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Order");
                XmlTools.WriteDictionaryXml(order, writer);
                writer.WriteEndElement();
            }

            Assert.Equal("<Order id=\"42\"><Name>Müller &amp; Co</Name><Address><City>Wien</City></Address><Tags><Item>a</Item><Item>b</Item></Tags><Time>PT1H30M</Time></Order>", xml.ToString());
            var doc = new XmlDocument();
            doc.LoadXml(xml.ToString());
            // ReadAs reads the element the reader is on, so MoveToContent first moves it onto
            // Time.
            using (var reader = new XmlNodeReader(doc.SelectSingleNode("//Time")))
            {
                reader.MoveToContent();
                Assert.Equal(TimeSpan.FromMinutes(90), reader.ReadAs<TimeSpan>());
            }

            // Decimals and a mixed list, under the root element name "Order".
            var values = new DictionaryObject(null, "Order") { ["Name"] = "Müller", ["Count"] = 3m, ["Lines"] = new List<object> { "x", 2m } };
            using (XmlReader reader = XmlReader.Create(new StringReader(XmlTools.ToXmlString(values))))
            {
                reader.MoveToContent();
                // ReadAs restores the root name and the values with their types, decimals as
                // decimal.
                DictionaryObject back = reader.ReadAs<DictionaryObject>();
                Assert.Equal("Order", back.RootElementName);
                Assert.Equal("Müller", back["Name"]);
                Assert.Equal(3m, back["Count"]);
                Assert.Equal(new object[] { "x", 2m }, (IEnumerable<object>)back["Lines"]);
            }
        }
    }
}
