using System.IO;
using System.Xml;
using update.Lib.Xml;
using Xunit;

namespace Enterprise.Tests
{
    public class XmlTests
    {
        public class ReportParameters
        {
            public string Title { get; set; }

            public int Copies { get; set; }
        }

        [Fact]
        public void XmlToRtfColoursElementsAttributesAndEscapesRtfCharacters()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\"?><root a=\"x{y}\"><child>c:\\temp</child><!--note--></root>");
            var rtf = new StringWriter();

            new XmlToRtf().WriteRtfTo(rtf, doc);

            string text = rtf.ToString();
            Assert.StartsWith(@"{\rtf1\ansi\deff0{\colortbl;", text);
            Assert.Contains(@"{\cf10 <?xml version=""1.0""?>}\par", text);
            Assert.Contains(@"{\cf2 <}{\cf9\b root} {\cf13 a='\cf6 x\{y\}\cf13'}{\cf2 >}\par", text);
            Assert.Contains(@"    {\cf2 <}{\cf9\b child}{\cf2 >}c:\\temp{\cf2 </}{\cf9\b child}{\cf2 >}\par", text);
            Assert.Contains(@"    {\cf15 <!--note-->}\par", text);
            Assert.EndsWith(@"{\cf2 </}{\cf9\b root}{\cf2 >}" + "\r\n", text);
        }

        [Fact]
        public void SerializerToolsRoundTripAnObjectThroughAnElement()
        {
            XmlElement element = new ReportParameters { Title = "Q1 <sales>", Copies = 2 }.SerializeToElement();

            Assert.Equal("ReportParameters", element.Name);
            Assert.Equal("Q1 <sales>", element.GetElementText("Title"));
            ReportParameters back = element.DeserializeFromElement<ReportParameters>();
            Assert.Equal("Q1 <sales>", back.Title);
            Assert.Equal(2, back.Copies);
            Assert.Null(((XmlElement)null).DeserializeFromElement<ReportParameters>());
            Assert.EndsWith("?><ReportParameters><Title>t</Title><Copies>0</Copies></ReportParameters>",
                            XmlSerializerTools.Serialize(new ReportParameters { Title = "t" }));
        }
    }
}
