/*
 * Runs the resource commands through CommandLineConsoleMain.ProcessCommands on a fresh copy of the
 * DLL in its own temp directory, so no test changes the shipped file or sees another test's
 * output. Results are checked by exporting the DLL a command produced and comparing its XML, as
 * item strings, with an expected list; WriteXml and Items convert between those strings and
 * Resources/String elements, and every command here is expected to exit with 0.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TranslationTool;
using TranslationTool.CommandLine;
using Xunit;

namespace Enterprise.Tests
{
    // The resource commands on Resources/crmres.dll (Resources/README.md says how it was made); an item is
    // "Type|Name|Id|IsDlgCaption|text" as in the resource XML.
    public class TranslationToolResourceTests
    {
        /// <summary>
        /// The export of the unchanged DLL in order: dialog items (Type 0) with the caption marked
        /// by IsDlgCaption 1, menu items (Type 1), then string-table items (Type 2). A menu popup
        /// has no numeric id, so its Id is its escaped caption; the third dialog control has Id -1.
        /// </summary>
        private static readonly string[] Exported =
        {
            "0|IDD_ABOUT|0|1|Über CRM", "0|IDD_ABOUT|1|0|OK", "0|IDD_ABOUT|-1|0|Version &lt;15&gt;",
            "1|IDR_MAIN|&amp;Datei|0|&Datei", "1|IDR_MAIN|100|0|&Öffnen", "1|IDR_MAIN|101|0|&Beenden",
            "2|1|1|0|Kunde", "2|1|2|0|Speichern &amp; schlie&#223;en", "2|7|100|0|Angebot"
        };

        [Fact]
        public void ExportResourcesWritesEveryDialogMenuAndStringTextOfTheDll()
        {
            var dll = CopyOfTheDll();
            var directory = Path.GetDirectoryName(dll);
            // en.xml holds only one item, which the DLL lacks, so the report counts all nine
            // exported items as missing from it.
            var english = WriteXml(Path.Combine(directory, "en.xml"), "2|13|200|0|Offer");
            var report = Path.Combine(directory, "report.html");

            // The XML is named after the DLL and written into --xmlDir.
            Assert.Equal(0, Run("--exportResources", "--source=" + dll, "--xmlDir=" + directory, "--htmlReport=" + report));
            Assert.Equal(Exported, Items(Path.Combine(directory, "crmres.xml")));
            Assert.Contains("Not yet in en.xml (9)", File.ReadAllText(report));

            // --createGeneratedXml: the items of the source language XML that the DLL lacks are added
            var generated = Path.Combine(directory, "generated.xml");
            Assert.Equal(0, Run("--createGeneratedXml", "--source=" + dll, "--output=" + generated, "--sourceLangXML=" + english));
            // The generated file keeps the DLL's items first, then the source-language items in
            // their order.
            Assert.Equal(Exported.Concat(Items(english)), Items(generated));
        }

        [Fact]
        public void ResourceImportWritesTheTranslatedTextsIntoTheTargetDll()
        {
            var dll = CopyOfTheDll();
            var directory = Path.GetDirectoryName(dll);
            // Some items change existing texts, the menu popup gets a new caption, and 2|13|200 is
            // new to the DLL.
            var translated = WriteXml(Path.Combine(directory, "translated.xml"), "0|IDD_ABOUT|0|1|About CRM", "0|IDD_ABOUT|1|0|Fine",
                "1|IDR_MAIN|&amp;Datei|0|&File", "1|IDR_MAIN|100|0|&Open", "2|1|1|0|Customer", "2|13|200|0|Offer &amp; more");
            // The target subdirectory does not exist yet; the import has to create it for the
            // export below to find the DLL.
            var target = Path.Combine(directory, "target", "crmres_en.dll");

            Assert.Equal(0, Run("--resourceImport", "--source=" + dll, "--exportFile=" + translated, "--output=" + target));
            // Exporting the new DLL reads back what the import wrote; its XML is named
            // crmres_en.xml after the target.
            Assert.Equal(0, Run("--exportResources", "--source=" + target, "--xmlDir=" + directory));
            // Items absent from the translation keep their German texts, the popup's Id follows
            // its new caption, and the new string-table item comes last.
            Assert.Equal(new[]
            {
                "0|IDD_ABOUT|0|1|About CRM", "0|IDD_ABOUT|1|0|Fine", "0|IDD_ABOUT|-1|0|Version &lt;15&gt;",
                "1|IDR_MAIN|&amp;File|0|&File", "1|IDR_MAIN|100|0|&Open", "1|IDR_MAIN|101|0|&Beenden",
                "2|1|1|0|Customer", "2|1|2|0|Speichern &amp; schlie&#223;en", "2|7|100|0|Angebot", "2|13|200|0|Offer &amp; more"
            }, Items(Path.Combine(directory, "crmres_en.xml")));
        }

        [Fact]
        public void FixResourceDllGivesEachControlWithIdMinusOneANewId()
        {
            var dll = CopyOfTheDll();
            // A subdirectory keeps the fixed DLL apart from the source, which has the same file
            // name.
            var target = Path.Combine(Path.GetDirectoryName(dll), "fixed", "crmres.dll");

            Assert.Equal(0, Run("--fixResourceDll", "--source=" + dll, "--output=" + target));
            // The first three items are the dialog items; only the one with Id -1 is expected to
            // change, to 35001.
            Assert.Equal(0, Run("--exportResources", "--source=" + target, "--xmlDir=" + Path.GetDirectoryName(target)));
            // ResourceFix counts on from 35000
            Assert.Equal(Exported.Take(3).Select(item => item.Replace("|-1|", "|35001|")),
                Items(Path.ChangeExtension(target, ".xml")).Take(3));
        }

        /// <summary>
        /// App.Args is static, so each command sees exactly these arguments.
        /// </summary>
        private static int Run(params string[] args)
        {
            App.Args = args;
            return CommandLineConsoleMain.ProcessCommands();
        }

        private static string CopyOfTheDll()
        {
            var dll = Path.Combine(TranslationToolCommandLineTests.TempDirectory(), "crmres.dll");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "crmres.dll"), dll);
            return dll;
        }

        /// <summary>
        /// Splits each item at '|' into the Type, Name, Id and IsDlgCaption attributes and the
        /// element text.
        /// </summary>
        private static string WriteXml(string path, params string[] items)
        {
            new XElement("Resources", items.Select(item => item.Split('|')).Select(item => new XElement("String", new XAttribute("Type", item[0]),
                new XAttribute("Name", item[1]), new XAttribute("Id", item[2]), new XAttribute("IsDlgCaption", item[3]), item[4]))).Save(path);
            return path;
        }

        /// <summary>
        /// The inverse of WriteXml; item.Value is the decoded element text.
        /// </summary>
        private static string[] Items(string path)
        {
            return XElement.Load(path).Elements().Select(item => string.Join("|", (string)item.Attribute("Type"), (string)item.Attribute("Name"),
                (string)item.Attribute("Id"), (string)item.Attribute("IsDlgCaption"), item.Value)).ToArray();
        }
    }
}
