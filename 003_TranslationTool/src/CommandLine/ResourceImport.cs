/*
 * Builds a translated copy of a resource DLL from an XML translations file. Parse checks the
 * command-line paths, validates the loaded XML against a schema that sits beside the executable,
 * and fills the name-keyed resource dictionaries from the resource tables of the output file.
 * ImportStrings relies on those dictionaries, so Parse must run first. ImportStrings writes each
 * dialog, menu and string item into a temporary copy of the source DLL, can rewrite the version
 * info, copies the result over the target, and can append the new entries to the existing
 * translations file. An unknown dialog, control or menu resource ends the run with Failure before
 * the target is written.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using Vestris.ResourceLib;
using TranslationTool.CommandLine.CommandLineParser;
using TranslationTool.Enums;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Linq;

namespace TranslationTool.CommandLine
{
    public class ResourceImport : Parser
    {
        #region Fields  
        private readonly CmdLineProcessor _processor;
        private readonly string _exportFile;
        private readonly string _exportXsd;
        /// <summary>
        /// Holds the XML to validate; it is set by LoadXmlDocument, or by Parse when an XML
        /// database file is given.
        /// </summary>
        XPathNavigator _configuration;        

        /// <summary>
        /// These lookups are keyed by the resource's Name.ToString(). stringsByBlockId indexes the
        /// same string tables by block number, so ImportStrings can find a block from a numeric
        /// string ID.
        /// </summary>
        Dictionary<string, StringResource> strings = new Dictionary<string, StringResource>();
        Dictionary<ushort, StringResource> stringsByBlockId = new Dictionary<ushort, StringResource>();
        Dictionary<string, MenuResource> menus = new Dictionary<string, MenuResource>();
        Dictionary<string, DialogResource> dialogs = new Dictionary<string, DialogResource>();
        Dictionary<string, VersionResource> versions = new Dictionary<string, VersionResource>();
        
        readonly string CompanyName = "Belnevo Software Gmbh";
        /// <summary>
        /// The current year is read once, when the instance is created.
        /// </summary>
        readonly string LegalCopyright = string.Format("(C) 1988 - {0} Belnevo Software Gmbh", DateTime.Now.Year);
        readonly string ProductName = "Belnevo CRM";
        readonly string FileDescription = "Language resource for Belnevo CRM";

        const string CompanyNameKey = "CompanyName";
        const string LegalCopyrightKey = "LegalCopyright";
        const string ProductNameKey = "ProductName";
        const string FileDescriptionKey = "FileDescription";
        const string FileVersionKey = "FileVersion";
        const string ProductVersionKey = "ProductVersion";

        /// <summary>
        /// The language given to string blocks that ImportStrings creates. ReadResources overwrites
        /// it with the language of the last string table it reads.
        /// </summary>
        private ushort _languageCode = (ushort)9;
        #endregion

        #region Constructor
        public ResourceImport(CmdLineProcessor processor)
        {
            if (null == processor)
            {
                // When processor is null, every field stays null, and Parse would then fail on its
                // first access to _processor.
                return;
            }

            this._processor = processor;
            this._exportFile = processor.ExportFile;
            this._exportXsd = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourceXmlSchema.xsd");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads all dialog, menu, string and version resources of the file into the dictionaries.
        /// Dictionary.Add throws on a key that is already present, so a second call on the same
        /// instance, or two resources sharing a name, raises an ArgumentException.
        /// </summary>
        public void ReadResources(string filename)
        {
            using (ResourceInfo info = new ResourceInfo())
            {
                info.Load(filename);

                foreach (DialogResource dialogResource in info[Kernel32.ResourceTypes.RT_DIALOG])
                {
                    dialogs.Add(dialogResource.Name.ToString(), dialogResource);
                }

                foreach (MenuResource menuResource in info[Kernel32.ResourceTypes.RT_MENU])
                {
                    menus.Add(menuResource.Name.ToString(), menuResource);
                }

                foreach (StringResource stringResource in info[Kernel32.ResourceTypes.RT_STRING])
                {
                    strings.Add(stringResource.Name.ToString(), stringResource);
                    stringsByBlockId.Add(stringResource.BlockId, stringResource);
                    _languageCode = stringResource.Language; 
                }

                // Only entries that really are VersionResource objects are kept, because other
                // objects listed under RT_VERSION are skipped by the type test.
                foreach (Resource res in info[Kernel32.ResourceTypes.RT_VERSION])
                {
                    if (res is VersionResource)
                    {
                        versions.Add(res.Name.ToString(), res as VersionResource);
                    }
                }
            }
        }

        public void LoadXmlDocument()
        {
            this._configuration = LoadConfigurationFile(this._exportFile);
        }

        /// <summary>
        /// _configuration must already be loaded, either by LoadXmlDocument or by Parse. Schema
        /// problems are reported through ValidationEventHandler.
        /// </summary>
        public void Validate()
        {
            XmlSchemaSet schemaSet = LoadSchema(this._exportXsd);

            this._configuration.CheckValidity(schemaSet, this.ValidationEventHandler);
        }

        /// <summary>
        /// The checks run in a fixed order, and the first failure throws an ArgumentException. The
        /// ".dll" suffix check ignores case, so "X.DLL" passes.
        /// </summary>
        public ResourceImportSettings Parse()
        {
            if (!this._processor.IsResourceImport)
            {
                throw new ArgumentException("Invalid command line arguments");
            }

            if (String.IsNullOrWhiteSpace(this._processor.Source))
            {
                throw new ArgumentException("No source resource file specified for --exportResources");
            }

            if (!this._processor.Source.ToLower().EndsWith(".dll"))
            {
                throw new ArgumentException("Source is not a dll file.");
            }

            if(!File.Exists(this._processor.Source))
            {
                throw new ArgumentException("Source doesn't exist.");
            }

            if(!File.Exists(this._processor.ExportFile))
            {
                throw new ArgumentException("Translation file doesn't exist.");
            }

            if(!string.IsNullOrEmpty(this._processor.XmlFile))
            {
                if (!File.Exists(this._processor.XmlFile))
                {
                    throw new ArgumentException("XML database file doesn't exist.");
                }

                // An XML database file, when one is given, replaces the document that is validated
                // next.
                this._configuration = LoadConfigurationFile(this._processor.XmlFile);
            }

            this.Validate();
            // The dictionaries are filled from the output path, not from the source DLL.
            this.ReadResources(this._processor.Output);

            return new ResourceImportSettings
            {
                SourceDll = this._processor.Source,
                TranslationsFile = this._processor.ExportFile,
                TargetFile = this._processor.Output,
                ExistingTranslationsXmlFile = this._processor.XmlFile
            };
        }

        /// <summary>
        /// Returns true when the ID is not a plain integer: "IDM_FILE" gives true, while "40001"
        /// gives false. An empty string also gives true.
        /// </summary>
        static bool IsNamedId(string id)
        {
            int value;
            return !int.TryParse(id, out value);
        }

        /// <summary>
        /// Walks the menu tree recursively. A popup matches only a non-numeric id, by comparing its
        /// HTML-decoded text with the popup's current text. A command item matches when its numeric
        /// MenuId, as a string, equals id. Each match saves the whole menu resource to filename at
        /// once.
        /// </summary>
        static void ProcessMenu(MenuTemplateItem menu, string id, string translation, string filename, MenuResource mrc)
        {
            if(menu is MenuTemplateItemPopup)
            {
                if (IsNamedId(id))
                {
                    string newId = HttpUtility.HtmlDecode(id);

                    if (menu.MenuString == newId)
                    {
                        menu.MenuString = translation;
                        mrc.SaveTo(filename);
                    }
                }

                foreach (MenuTemplateItem subMenu in (menu as MenuTemplateItemPopup).SubMenuItems)
                {
                    ProcessMenu(subMenu, id, translation, filename, mrc);
                }
            }
            else
            {
                MenuTemplateItemCommand cmd = menu as MenuTemplateItemCommand;

                if (cmd.MenuId.ToString() == id)
                {
                    cmd.MenuString = translation;
                    mrc.SaveTo(filename);
                }
            }
        }

        /// <summary>
        /// Copies the file into the temp folder under the same file name. Any earlier copy there is
        /// deleted first, because File.Copy without overwrite throws when the target exists.
        /// </summary>
        private string CreateCopy(string filename)
        {
            string tempPath = Path.GetTempPath();
            string name = Path.GetFileName(filename);
            string target = Path.Combine(tempPath, name);

            if(File.Exists(target))
            {
                File.Delete(target);
            }

            File.Copy(filename, target);

            return target;
        }

        /// <summary>
        /// The Id, Name, Type and IsDlgCaption attributes must all be present. Type is an integer
        /// cast to ResourceType, and IsDlgCaption must be numeric: "1" gives true, "0" gives false,
        /// and "true" throws a FormatException.
        /// </summary>
        private ResourceItem FromNode(XmlNode node)
        {
            return new ResourceItem
            {
                Id = node.Attributes["Id"].InnerText,
                ResourceName = node.Attributes["Name"].InnerText,
                Type = (ResourceType)Convert.ToInt32(node.Attributes["Type"].InnerText),
                IsDlgCaption = Convert.ToBoolean(Convert.ToInt32(node.Attributes["IsDlgCaption"].InnerText)),
                Value = node.InnerText
            };
        }

        /// <summary>
        /// Turns every child of the root element into one ResourceItem. When a list is passed in,
        /// the items are appended to that list.
        /// </summary>
        private List<ResourceItem> ParseXmlStrings(string path, List<ResourceItem> items = null)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(path);

            List<ResourceItem> list = items ?? new List<ResourceItem>();
            
            foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
            {
                list.Add(this.FromNode(node));
            }

            return list;
        }

        /// <summary>
        /// Every element of the import file is appended as a new String element at the end of the
        /// existing file, which is then saved in place. Entries are not checked for an existing Id,
        /// so running the same merge twice adds them twice.
        /// </summary>
        private void MergeFiles(string importFile, string existingFile)
        {
            XmlDocument importXmlDoc = new XmlDocument();
            importXmlDoc.Load(importFile);

            XmlDocument existingXmlDoc = new XmlDocument();
            existingXmlDoc.Load(existingFile);
            
            foreach (XmlElement node in importXmlDoc.DocumentElement.ChildNodes)
            {
                XmlElement s = existingXmlDoc.CreateElement("String");

                XmlAttribute id = existingXmlDoc.CreateAttribute("Id");
                XmlAttribute name = existingXmlDoc.CreateAttribute("Name");
                XmlAttribute type = existingXmlDoc.CreateAttribute("Type");
                XmlAttribute dlgCaption = existingXmlDoc.CreateAttribute("IsDlgCaption");

                id.InnerText = node.Attributes["Id"].InnerText;
                name.InnerText = node.Attributes["Name"].InnerText;
                type.InnerText = node.Attributes["Type"].InnerText;
                dlgCaption.InnerText = node.Attributes["IsDlgCaption"].InnerText;


                s.Attributes.Append(type);
                s.Attributes.Append(name);
                s.Attributes.Append(id);
                s.Attributes.Append(dlgCaption);
                s.InnerText = node.InnerText;

                existingXmlDoc.DocumentElement.AppendChild(s);
            }

            existingXmlDoc.Save(existingFile);            
        }

        /// <summary>
        /// Rewrites the known keys of each string table to fixed values. FileVersion and
        /// ProductVersion are copied from the version resource itself, so the caller must set those
        /// first. Unknown keys are only logged, with no line break between messages.
        /// </summary>
        private void UpdateResourceValues(VersionResource versionResource, StringBuilder logInfo)
        {
            if (versionResource.Resources == null || versionResource.Resources.Values == null)
            {
                return;
            }

            foreach (object entry in versionResource.Resources.Values)
            {
                StringFileInfo fileInfo = entry as StringFileInfo;
                if (fileInfo == null || fileInfo.Strings == null || fileInfo.Strings.Values == null || fileInfo.Strings.Values.Count == 0)
                {
                    continue;
                }

                foreach (StringTable table in fileInfo.Strings.Values)
                {
                    foreach (StringTableEntry item in table.Strings.Values)
                    {
                        switch (item.Key)
                        {
                            case CompanyNameKey:
                                item.Value = this.CompanyName;
                                break;
                            case LegalCopyrightKey:
                                item.Value = this.LegalCopyright;
                                break;
                            case ProductNameKey:
                                item.Value = this.ProductName;
                                break;
                            case FileVersionKey:
                                item.Value = versionResource.FileVersion;
                                break;
                            case ProductVersionKey:
                                item.Value = versionResource.ProductVersion;
                                break;
                            case FileDescriptionKey:
                                item.Value = this.FileDescription;
                            break;
                            default:
                                logInfo.AppendFormat("UpdateResourceValues(): Unexpected value '{0}' is ignored.", item.Key);
                                break;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Needs the dictionaries filled by Parse or ReadResources. Every change is saved to the
        /// temporary copy at once. The target is replaced only after all items succeed, so an early
        /// Failure leaves the target as it was.
        /// </summary>
        public ExecutionResult ImportStrings(ResourceImportSettings settings, StringBuilder logInfo, bool merge, string version)
        {
            logInfo.AppendLine("Started resource import.");
           
            //parse document
            string path = settings.TranslationsFile;
           
            {
                logInfo.AppendLine("Writing temporary dll file.");
                string source = CreateCopy(settings.SourceDll);

                List<ResourceItem> items = this.ParseXmlStrings(path, null);

                if (!String.IsNullOrEmpty(settings.ExistingTranslationsXmlFile))
                {
                    List<ResourceItem> existing = this.ParseXmlStrings(settings.ExistingTranslationsXmlFile, null);
                    // Existing translations are applied after the new ones. For the same control
                    // or string, the value from the existing file is written last and so is the
                    // one kept.
                    items.AddRange(existing);
                }
                else
                {
                    // Without an existing translations file there is nothing to merge into, so
                    // merging is turned off.
                    merge = false;
                }
                
                //parse xml file
                foreach (ResourceItem item in items)
                {
                    switch (item.Type)
                    {
                        case ResourceType.Dialog:
                            DialogResource dialogResource = null;
                            bool found = false;
                            dialogs.TryGetValue(item.ResourceName, out dialogResource);
                            if (dialogResource == null)
                            {
                                logInfo.AppendFormat("Invalid resource name in translation file: \"{0}\"", item.ResourceName);
                                logInfo.AppendLine();
                                return ExecutionResult.Failure;
                            }

                            // A caption item changes the dialog title and needs no control match.
                            if (item.IsDlgCaption)
                            {
                                dialogResource.Template.Caption = item.Value;
                                found = true;
                            }
                            else
                            {
                                foreach (DialogTemplateControlBase control in dialogResource.Template.Controls)
                                {
                                    string controlId;
                                    // Extended and classic dialog templates expose Id on different
                                    // control types, so the ID is read through the matching cast.
                                    if (control is DialogExTemplateControl)
                                    {
                                        controlId = (control as DialogExTemplateControl).Id.ToString();
                                    }
                                    else
                                    {
                                        controlId = (control as DialogTemplateControl).Id.ToString();
                                    }

                                    if (item.Id == controlId)
                                    {
                                        found = true;
                                        control.CaptionId.Name = HttpUtility.HtmlDecode(item.Value);
                                        break;
                                    }
                                }
                            }

                            // An item that matched neither the caption nor any control stops the
                            // whole import.
                            if (!found)
                            {
                                logInfo.AppendFormat("Invalid control Id \"{0}\" provided for resource \"{1}\"", item.Id, item.ResourceName);
                                logInfo.AppendLine();
                                return ExecutionResult.Failure;
                            }

                            dialogResource.SaveTo(source);
                            break;
                        case ResourceType.Menu:
                            MenuResource menuResource = null;
                            menus.TryGetValue(item.ResourceName, out menuResource);
                            if (menuResource == null)
                            {
                                logInfo.AppendFormat("Invalid menu Id \"{0}\" provided for resource \"{1}\"", item.Id, item.ResourceName);
                                logInfo.AppendLine();
                                return ExecutionResult.Failure;
                            }

                            // Menu items that match nothing are ignored without any message,
                            // unlike dialog items.
                            foreach (MenuTemplateItem menuItem in (menuResource.Menu as MenuTemplate).MenuItems)
                            {
                                ProcessMenu(menuItem, item.Id, item.Value, source, menuResource);
                            }

                            break;
                        case ResourceType.String:
                            StringResource resource = null;

                            strings.TryGetValue(item.ResourceName, out resource);
                            if (resource == null)
                            {
                                // No block has this name, so Id is taken as a string ID and its
                                // block is looked up. Win32 string tables hold 16 strings per
                                // block, so ID 35 falls in block 3. A missing block is created and
                                // registered in both dictionaries.
                                ushort textId = ushort.Parse(item.Id);
                                ushort blockId = StringResource.GetBlockId((int)textId);
                                stringsByBlockId.TryGetValue(blockId, out resource);

                                if (resource == null)
                                {
                                    resource = new StringResource();
                                    resource.Name = new ResourceId((uint)blockId);
                                    stringsByBlockId.Add(blockId, resource);
                                    strings.Add(resource.Name.ToString(), resource);
                                    resource.Language = _languageCode;
                                }

                                resource[textId] = HttpUtility.HtmlDecode(item.Value);
                                resource.SaveTo(source);
                            }
                            else
                            {
                                // The item's Id is used as the string index inside the block found
                                // by name.
                                ushort blockId = Convert.ToUInt16(item.Id);

                                resource[blockId] = HttpUtility.HtmlDecode(item.Value);
                                resource.SaveTo(source);
                            }
                            break;
                    }
                }

                // Each version resource gets the version number before UpdateResourceValues runs,
                // because that method copies these values into the string tables.
                if (!String.IsNullOrWhiteSpace(version))
                {
                    foreach (var pair in versions.Values)
                    {
                        pair.FileVersion = version;
                        pair.ProductVersion = version;
                        this.UpdateResourceValues(pair, logInfo);

                        pair.SaveTo(source);
                    }
                }

                // File.Copy below cannot overwrite an existing file, so the old target is deleted
                // first.
                if (File.Exists(settings.TargetFile))
                {
                    logInfo.AppendLine("Deleting existing target file: " + settings.TargetFile);
                    File.Delete(settings.TargetFile);
                }

                File.Copy(source, settings.TargetFile);

                if (merge)
                {
                    this.MergeFiles(settings.TranslationsFile, settings.ExistingTranslationsXmlFile);
                }

                logInfo.AppendLine("Import completed successfully. Output file written to: " + settings.TargetFile);
            }

            return ExecutionResult.Success;
        }

        #endregion
    }
}
