/*
 * Loads a DLL's resources and flattens each dialog caption, captioned control, menu popup, menu
 * command and string-table entry into ResourceItem records, which are written as String elements
 * under a Resources root. ExportTexts and GenerateXMLDatabase both run ReadResources and then
 * WriteXml, and ReadXml parses that same shape back. Key gives each record an identity from its
 * type, resource name, id and caption flag, and MergeMissingItems and BuildReport use it to
 * compare one file with another. The report lives in a static field, so every instance shares it,
 * and each export that asks for a report replaces it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using Vestris.ResourceLib;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;

namespace TranslationTool.CommandLine
{
    /// <summary>
    /// Reads the dialogs, menus and string tables of a resource DLL into the resource XML that ResourceImport
    /// reads back and writes into a copy of the DLL (--exportResources, --createGeneratedXml, --createGeneratedAllXml).
    /// Values that ResourceImport HTML-decodes (control captions, strings, the popup menus' ids) are HTML-encoded.
    /// </summary>
    public class ResourceExport
    {
        #region Fields
        private readonly CmdLineProcessor _processor;

        /// <summary>
        /// OutputHtmlReport stays empty until an ExportTexts call with report set gets past writing
        /// the file. It then keeps that report until the next such call.
        /// </summary>
        private static string _outputHtmlReport = string.Empty;
        #endregion

        #region Constructor
        public ResourceExport(CmdLineProcessor processor)
        {
            _processor = processor;
        }
        #endregion

        /// <summary>
        /// The HTML report of the last --exportResources: the exported items and, for each language XML of the
        /// XML directory, the items that it does not hold yet
        /// </summary>
        public static string OutputHtmlReport
        {
            get { return _outputHtmlReport; }
        }

        #region Methods
        /// <summary>
        /// The settings of --exportResources: the source DLL, and the XML directory, which gets the export
        /// (named after the DLL) beside the language XMLs of the other languages
        /// </summary>
        public ResourceExportSettings Parse()
        {
            if (!_processor.IsResourceExport)
            {
                throw new ArgumentException("Invalid command line arguments");
            }

            if (String.IsNullOrWhiteSpace(_processor.Source))
            {
                throw new ArgumentException("No source resource file specified for --exportResources");
            }

            // The extension test ignores case, so a source such as Res.DLL passes.
            if (!_processor.Source.ToLower().EndsWith(".dll"))
            {
                throw new ArgumentException("Source is not a dll file.");
            }

            if (!File.Exists(_processor.Source))
            {
                throw new ArgumentException("Source doesn't exist.");
            }

            if (!Directory.Exists(_processor.XmlDirectory))
            {
                throw new ArgumentException("XML directory doesn't exist.");
            }

            return new ResourceExportSettings
            {
                SourceFilePath = _processor.Source,
                ExportFilePath = Path.Combine(_processor.XmlDirectory, Path.GetFileNameWithoutExtension(_processor.Source) + ".xml"),
                SourceLanguageXMLPath = _processor.SourceLanguageXMLPath,
                XMLDirectoryPath = _processor.XmlDirectory
            };
        }

        /// <summary>
        /// Writes the resource items of the source DLL into the export file
        /// </summary>
        /// <param name="settings">Source DLL, export file and XML directory</param>
        /// <param name="logInfo">Log output</param>
        /// <param name="report">Whether to build the HTML report against the language XMLs of the XML directory</param>
        public ExecutionResult ExportTexts(ResourceExportSettings settings, StringBuilder logInfo, bool report)
        {
            logInfo.AppendLine("Started resource export of " + settings.SourceFilePath);
            // Any exception from loading, writing or building the report ends up here. Only its
            // message is logged, without the stack trace, and the result is Failure.
            try
            {
                var items = ReadResources(settings.SourceFilePath);
                WriteXml(items, settings.ExportFilePath);
                logInfo.AppendLine(string.Format("{0} dialog, {1} menu and {2} string items written to {3}", items.Count(item => item.Type == ResourceType.Dialog),
                    items.Count(item => item.Type == ResourceType.Menu), items.Count(item => item.Type == ResourceType.String), settings.ExportFilePath));
                if (report)
                {
                    _outputHtmlReport = BuildReport(settings, items);
                }
            }
            catch (Exception e)
            {
                logInfo.AppendLine(e.Message);
                return ExecutionResult.Failure;
            }
            return ExecutionResult.Success;
        }

        /// <summary>
        /// Adds to the export file the items of the source language XML that it does not hold
        /// </summary>
        public void MergeMissingItems(string sourceLanguageXmlPath, string exportFilePath)
        {
            // An empty or whitespace path leaves the export file as it is.
            if (String.IsNullOrWhiteSpace(sourceLanguageXmlPath))
            {
                return;
            }

            var items = ReadXml(exportFilePath);
            // Exported items win: a source-language item is appended after them only when no
            // exported item has its key, so its text never replaces an exported text.
            var exported = new HashSet<string>(items.Select(Key));
            items.AddRange(ReadXml(sourceLanguageXmlPath).Where(item => !exported.Contains(Key(item))));
            WriteXml(items, exportFilePath);
        }

        /// <summary>
        /// Generates the XML database: one resource XML in the output directory for the source DLL, or for
        /// each DLL of the source directory
        /// </summary>
        public ExecutionResult GenerateXMLDatabase(string source, string output, StringBuilder logInfo)
        {
            try
            {
                // When the source is a directory, each *.dll directly inside it is exported, but
                // subdirectories are not searched; any other source is taken as a single DLL path.
                // For example, D:\bin holding A.dll and B.dll gives A.xml and B.xml in the output
                // directory.
                var dlls = Directory.Exists(source) ? Directory.GetFiles(source, "*.dll") : new[] { source };
                Directory.CreateDirectory(output);
                // The first DLL that fails stops the loop, and files already written before it
                // stay in place.
                foreach (var dll in dlls)
                {
                    var xml = Path.Combine(output, Path.GetFileNameWithoutExtension(dll) + ".xml");
                    var items = ReadResources(dll);
                    WriteXml(items, xml);
                    logInfo.AppendLine(string.Format("{0}: {1} items written to {2}", dll, items.Count, xml));
                }
            }
            catch (Exception e)
            {
                logInfo.AppendLine(e.Message);
                return ExecutionResult.Failure;
            }
            return ExecutionResult.Success;
        }

        private static List<ResourceItem> ReadResources(string filename)
        {
            var items = new List<ResourceItem>();
            // All items are copied into the list before ResourceInfo is disposed at the end of the
            // using block.
            using (ResourceInfo info = new ResourceInfo())
            {
                info.Load(filename);

                foreach (DialogResource dialogResource in info[Kernel32.ResourceTypes.RT_DIALOG])
                {
                    string name = dialogResource.Name.ToString();
                    // Each dialog yields a caption item with id "0" and IsDlgCaption set, so that
                    // Key tells it apart from a control whose id is 0. Unlike control captions,
                    // the dialog caption is not HTML-encoded.
                    items.Add(new ResourceItem(ResourceType.Dialog, name, "0", dialogResource.Template.Caption) { IsDlgCaption = true });
                    foreach (DialogTemplateControlBase control in dialogResource.Template.Controls)
                    {
                        // Controls with no caption id, or with an empty caption name, produce no
                        // item.
                        if (control.CaptionId == null || String.IsNullOrEmpty(control.CaptionId.Name))
                        {
                            continue;
                        }
                        // The control id is read from whichever control type the template holds,
                        // the extended one or the classic one.
                        string controlId = control is DialogExTemplateControl
                            ? (control as DialogExTemplateControl).Id.ToString()
                            : (control as DialogTemplateControl).Id.ToString();
                        items.Add(new ResourceItem(ResourceType.Dialog, name, controlId, HttpUtility.HtmlEncode(control.CaptionId.Name)));
                    }
                }

                foreach (MenuResource menuResource in info[Kernel32.ResourceTypes.RT_MENU])
                {
                    // Only MenuTemplate menus are read; a menu resource of any other template kind
                    // is skipped whole.
                    if (!(menuResource.Menu is MenuTemplate))
                    {
                        continue;
                    }
                    foreach (MenuTemplateItem menuItem in (menuResource.Menu as MenuTemplate).MenuItems)
                    {
                        AddMenu(items, menuResource.Name.ToString(), menuItem);
                    }
                }

                foreach (StringResource stringResource in info[Kernel32.ResourceTypes.RT_STRING])
                {
                    foreach (var entry in stringResource.Strings)
                    {
                        // Each string is listed under the name of its string-table resource, with
                        // its own key as its id.
                        items.Add(new ResourceItem(ResourceType.String, stringResource.Name.ToString(), entry.Key.ToString(), HttpUtility.HtmlEncode(entry.Value)));
                    }
                }
            }
            return items;
        }

        // a popup is found by its text (ResourceImport: a named id), a command by its id; separators have no text
        private static void AddMenu(List<ResourceItem> items, string name, MenuTemplateItem menu)
        {
            // A popup is added before its children, and the recursion runs depth-first, so the
            // items keep the order of the menu. The popup's id is its encoded text and its value
            // is the plain text: a popup "&File" gets the id "&amp;File" and the value "&File".
            if (menu is MenuTemplateItemPopup)
            {
                items.Add(new ResourceItem(ResourceType.Menu, name, HttpUtility.HtmlEncode(menu.MenuString), menu.MenuString));
                foreach (MenuTemplateItem subMenu in (menu as MenuTemplateItemPopup).SubMenuItems)
                {
                    AddMenu(items, name, subMenu);
                }
            }
            else if (!String.IsNullOrEmpty(menu.MenuString))
            {
                // A command's value is stored without encoding, and commands with empty text, such
                // as separators, were already left out above.
                items.Add(new ResourceItem(ResourceType.Menu, name, (menu as MenuTemplateItemCommand).MenuId.ToString(), menu.MenuString));
            }
        }

        private static string Key(ResourceItem item)
        {
            // The value is not part of the key, so a translated item matches its source item. For
            // example, a caption of dialog 101 joins the type number, 101, 0 and True with "|".
            return string.Join("|", (int)item.Type, item.ResourceName, item.Id, item.IsDlgCaption);
        }

        private static void WriteXml(List<ResourceItem> items, string path)
        {
            // The file is rebuilt from the list on each call. Setting InnerText escapes values for
            // XML on top of any HTML encoding, so "&amp;" is stored as "&amp;amp;", and InnerText
            // reads it back as "&amp;".
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xmlDoc.CreateElement("Resources");
            xmlDoc.AppendChild(root);
            foreach (ResourceItem item in items)
            {
                XmlElement s = xmlDoc.CreateElement("String");
                s.SetAttribute("Type", ((int)item.Type).ToString());
                s.SetAttribute("Name", item.ResourceName);
                s.SetAttribute("Id", item.Id);
                // The flag is stored as 1 or 0, the form that ReadXml checks for.
                s.SetAttribute("IsDlgCaption", item.IsDlgCaption ? "1" : "0");
                s.InnerText = item.Value ?? string.Empty;
                root.AppendChild(s);
            }
            xmlDoc.Save(path);
        }

        private static List<ResourceItem> ReadXml(string path)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);
            // Every child element of the root is read, whatever its name, and values stay as
            // stored, so encoded texts remain encoded. A missing Type attribute gives empty text,
            // and Convert.ToInt32 throws on it.
            return xmlDoc.DocumentElement.ChildNodes.OfType<XmlElement>().Select(node => new ResourceItem(
                (ResourceType)Convert.ToInt32(node.GetAttribute("Type")), node.GetAttribute("Name"), node.GetAttribute("Id"), node.InnerText)
            {
                IsDlgCaption = node.GetAttribute("IsDlgCaption") == "1"
            }).ToList();
        }

        private static string BuildReport(ResourceExportSettings settings, List<ResourceItem> items)
        {
            var report = new HtmlReport("TranslationTool resource export");
            report.AddParagraph(string.Format("{0} exported to {1} ({2})", settings.SourceFilePath, settings.ExportFilePath, DateTime.Now));
            var header = new[] { "Type", "Name", "Id", "Text" };
            // Texts are HTML-decoded for display, so encoded captions and plain menu texts both
            // show as readable text.
            Func<ResourceItem, string[]> row = item => new[] { item.Type + (item.IsDlgCaption ? " caption" : string.Empty), item.ResourceName, item.Id, HttpUtility.HtmlDecode(item.Value) };
            report.AddTable("Exported items", header, items.Select(row));
            // Full paths are compared, so the export file is left out of the language tables even
            // when the directory was given as a relative path.
            var exportFile = Path.GetFullPath(settings.ExportFilePath);
            // Sorting the language XMLs by path gives the tables a fixed order from run to run.
            foreach (var languageXml in Directory.GetFiles(settings.XMLDirectoryPath, "*.xml").Where(xml => Path.GetFullPath(xml) != exportFile).OrderBy(xml => xml))
            {
                var translated = new HashSet<string>(ReadXml(languageXml).Select(Key));
                // Each table lists the exported items whose key the language XML lacks, so an
                // empty table means that file already holds every item.
                report.AddTable("Not yet in " + Path.GetFileName(languageXml), header, items.Where(item => !translated.Contains(Key(item))).Select(row));
            }
            return report.ToString();
        }
        #endregion
    }
}
