/*
 * Feeds one XAML workflow through WorkflowTools.ToJson, reading from an XmlReader and writing
 * through a JsonWriter onto a StringWriter, and compares the whole JSON text in one assertion.
 */
using System.IO;
using System.Xml;
using update.Lib.Web.Json;
using update.Lib.Workflows;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// A workflow's XAML as JSON: each activity with its arguments, variables, options (property elements) and children;
    /// designer namespaces left out, Visual Basic expressions turned into JavaScript.
    /// </summary>
    public class WorkflowTests
    {
        /// <summary>
        /// Each part checks one conversion: the sap hint attribute is dropped, x:Class gives the
        /// root name Approve, a variable without Default becomes null, {x:Null} becomes null,
        /// doubled quotes in a literal come out escaped, Not and &lt;&gt; become ! and !=, True
        /// becomes true, and If.Then lands under options.
        /// </summary>
        private const string Xaml =
            "<Activity x:Class=\"Crm.Workflows.Approve\" mc:Ignorable=\"sap\"" +
            " xmlns=\"http://schemas.microsoft.com/netfx/2009/xaml/activities\"" +
            " xmlns:c=\"clr-namespace:Crm.Activities;assembly=Crm\"" +
            " xmlns:mc=\"http://schemas.openxmlformats.org/markup-compatibility/2006\"" +
            " xmlns:sap=\"http://schemas.microsoft.com/netfx/2009/xaml/activities/presentation\"" +
            " xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
            "<Sequence DisplayName=\"Main\" sap:VirtualizedContainerService.HintSize=\"200,100\">" +
            "<Sequence.Variables><Variable x:TypeArguments=\"x:Int32\" Name=\"count\" Default=\"0\" />" +
            "<Variable x:TypeArguments=\"x:String\" Name=\"note\" /></Sequence.Variables>" +
            "<c:SendMail To=\"[customer.Email]\" Subject=\"Offer &quot;&quot;42&quot;&quot;\" Body=\"{x:Null}\" />" +
            "<If Condition=\"[Not approved And count &lt;&gt; 0]\">" +
            "<If.Then><c:Log Message=\"True\" /></If.Then>" +
            "</If>" +
            "</Sequence>" +
            "</Activity>";

        [Fact]
        public void WorkflowXamlIsWrittenAsJson()
        {
            var json = new StringWriter();

            WorkflowTools.ToJson(XmlReader.Create(new StringReader(Xaml)), new JsonWriter(json));

            // Key order matters because whole strings are compared: type, namespace for
            // clr-namespace types, name (the type when nothing else names it), arguments,
            // variables, options, children. The root has no argument keys, SendMail and Log have
            // no children key, If has an empty one, and And is kept as written.
            Assert.Equal(
                @"{""type"":""Activity"",""name"":""Approve"",""children"":["
                + @"{""type"":""Sequence"",""displayName"":""Main"",""name"":""Sequence"",""arguments"":{},""variables"":{""count"":""0"",""note"":null},""options"":{},""children"":["
                + @"{""type"":""SendMail"",""namespace"":""Crm.Activities;assembly=Crm"",""name"":""SendMail"",""arguments"":{""To"":""javascript:customer.Email"",""Subject"":""Offer \\\""42\\\"""",""Body"":null},""options"":{}},"
                + @"{""type"":""If"",""name"":""If"",""arguments"":{""Condition"":""javascript:!approved And count != 0""},""options"":{""Then"":"
                + @"{""type"":""Log"",""namespace"":""Crm.Activities;assembly=Crm"",""name"":""Log"",""arguments"":{""Message"":""true""},""options"":{}}},""children"":[]}]}]}",
                json.ToString());
        }
    }
}
