using System;
using System.Collections.Generic;
using System.IO;

namespace TranslationTool
{
    /// <summary>
    /// The wizard's settings: the connection strings and table prefixes of the CRM database (MSS and Oracle),
    /// the Designer database's connection strings, the last field-help file and the Designer update switch.
    /// They are kept as name=value lines in TranslationTool.settings beside the program.
    /// </summary>
    public class Settings
    {
        public const string SampleConnStringMss = "Server=[name];Database=[name];UID=[login];PWD=[password]";

        private static readonly string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.settings");

        public string UpdateSevenMss { get; set; } = string.Empty;
        public string TablePrefixMss { get; set; } = string.Empty;
        public string DesignerMss { get; set; } = string.Empty;
        public string UpdateSevenOracle { get; set; } = string.Empty;
        public string TablePrefixOracle { get; set; } = string.Empty;
        public string DesignerOracle { get; set; } = string.Empty;
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// Designer languages without a CRM sub-language may be exported to XML (set in the settings file only)
        /// </summary>
        public bool ImportDesignerUpdate { get; set; }

        /// <summary>
        /// The user asked to save the settings at the end of the job
        /// </summary>
        public bool SaveSettings { get; set; }

        /// <summary>
        /// Reads the settings file, where there is one
        /// </summary>
        public void GetSettings()
        {
            if (!File.Exists(SettingsFile))
            {
                return;
            }

            var values = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(SettingsFile))
            {
                var separator = line.IndexOf('=');
                if (separator > 0)
                {
                    values[line.Substring(0, separator)] = line.Substring(separator + 1);
                }
            }

            UpdateSevenMss = Value(values, "UpdateSevenMss", UpdateSevenMss);
            TablePrefixMss = Value(values, "TablePrefixMss", TablePrefixMss);
            DesignerMss = Value(values, "DesignerMss", DesignerMss);
            UpdateSevenOracle = Value(values, "UpdateSevenOracle", UpdateSevenOracle);
            TablePrefixOracle = Value(values, "TablePrefixOracle", TablePrefixOracle);
            DesignerOracle = Value(values, "DesignerOracle", DesignerOracle);
            FileName = Value(values, "FileName", FileName);
            ImportDesignerUpdate = Value(values, "ImportDesignerUpdate", "False") == bool.TrueString;
        }

        /// <summary>
        /// Saves the settings of the database used (MSS or Oracle) and the file; those of the other database
        /// stay as the file has them
        /// </summary>
        public void SetSettings(bool mss)
        {
            var saved = new Settings();
            saved.GetSettings();
            if (mss)
            {
                saved.UpdateSevenMss = UpdateSevenMss;
                saved.TablePrefixMss = TablePrefixMss;
                saved.DesignerMss = DesignerMss;
            }
            else
            {
                saved.UpdateSevenOracle = UpdateSevenOracle;
                saved.TablePrefixOracle = TablePrefixOracle;
                saved.DesignerOracle = DesignerOracle;
            }
            saved.FileName = FileName;

            File.WriteAllLines(SettingsFile, new[]
            {
                "UpdateSevenMss=" + saved.UpdateSevenMss,
                "TablePrefixMss=" + saved.TablePrefixMss,
                "DesignerMss=" + saved.DesignerMss,
                "UpdateSevenOracle=" + saved.UpdateSevenOracle,
                "TablePrefixOracle=" + saved.TablePrefixOracle,
                "DesignerOracle=" + saved.DesignerOracle,
                "FileName=" + saved.FileName,
                "ImportDesignerUpdate=" + saved.ImportDesignerUpdate
            });
        }

        private static string Value(Dictionary<string, string> values, string name, string defaultValue)
        {
            return values.TryGetValue(name, out var value) ? value : defaultValue;
        }
    }
}
