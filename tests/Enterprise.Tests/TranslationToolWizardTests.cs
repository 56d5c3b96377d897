/*
 * Exercises TextTable, TextTableUsage and Settings directly, with in-memory objects for the first
 * two and a real settings file for the third. The Settings test writes TranslationTool.settings
 * into the application base directory, where GetSettings reads it, and deletes it in a finally
 * block so later runs start without it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TranslationTool;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The rules of the wizard's classes that run without a database and without WPF.
    /// </summary>
    public class TranslationToolWizardTests
    {
        [Fact]
        public void TextsForXmlGetTheirAdditionalLanguageAndAreSelectedByUsageAndFieldHelp()
        {
            // One text with a data-model usage, one with a field-help usage, and one with neither
            // but an existing additional-language entry.
            var used = new TextTable { Id04 = 1, DataModelInfo = "DM: Company (FI/2); " };
            var fieldHelp = new TextTable { Id04 = 2, FieldHelpInfo = "FH: FI/2; " };
            var plain = new TextTable { Id04 = 3, TextInAddLang = new Dictionary<int, string> { { 9, "old" } } };
            var texts = new List<TextTable> { used, fieldHelp, plain };

            // SetTextAddLangForXml matches the rows to the texts by Id04 and files each row's Text
            // under its LanguageNr; the row with Id04 7 matches no text and is ignored.
            TextTable.SetTextAddLangForXml(texts, new List<TextTable>
            {
                new TextTable { Id04 = 1, LanguageNr = 2, Text = "Firma" },
                new TextTable { Id04 = 1, LanguageNr = 2, Text = "second row of the same text" },
                new TextTable { Id04 = 7, LanguageNr = 2, Text = "not exported" }
            });

            // With two rows for Id04 1 and language 2, the first one is kept.
            Assert.Equal(new Dictionary<int, string> { { 2, "Firma" } }, used.TextInAddLang);
            Assert.Empty(fieldHelp.TextInAddLang);
            // Texts without a matching row end up with an empty dictionary, so entry 9 is gone.
            Assert.Empty(plain.TextInAddLang);
            // Only the text with DataModelInfo counts as used; ExcludeFieldHelp drops the one with
            // FieldHelpInfo and keeps the order of the rest.
            Assert.Equal(new[] { used }, TextTable.GetUsedTextsForLang(texts));
            Assert.Equal(new[] { used, plain }, TextTable.ExcludeFieldHelp(texts));
        }

        [Fact]
        public void UsagesNameTheirFieldInfoAreaOrCatalogAndGiveTheTextId()
        {
            // InfoAreaName has a trailing space, which BuildUsage trims before the bracket.
            var field = new TextTableUsage { InfoAreaName = "Company ", InfoAreaNameId = "FI", FieldNo = 2, TextStatNo = 3, TextINo = 17 };
            var infoArea = new TextTableUsage { InfoAreaName = "Company", InfoAreaNameId = "FI", FieldNo = -1 };
            var code = new TextTableUsage { CatalogName = "Country", CatalogNo = 5, CatalogCode = 12 };
            var catalog = new TextTableUsage { CatalogName = "Country", CatalogNo = 5, CatalogCode = -1 };

            Assert.Equal("Company (FI/2); ", field.BuildUsage());
            // FieldNo -1 leaves the field number out, as CatalogCode -1 leaves the code out below.
            Assert.Equal("Company (FI); ", infoArea.BuildUsage());
            Assert.Equal("Country (5/12); ", code.BuildUsage());
            Assert.Equal("Country (5); ", catalog.BuildUsage());

            // Page4Export splits an ID_04 into station and text number at 0x100000000
            Assert.Equal(3, field.ToTextId04 / 0x100000000L);
            // With TextStatNo 3 and TextINo 17, ToTextId04 is 3 × 4294967296 + 17 = 12884901905.
            Assert.Equal(17, field.ToTextId04 % 0x100000000L);
        }

        [Fact]
        public void SettingsAreSavedForTheDatabaseUsedAndReadBack()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTool.settings");
            try
            {
                // The file is name=value lines, with just two keys present.
                File.WriteAllLines(file, new[] { "TablePrefixOracle=ORA", "ImportDesignerUpdate=True" });
                var settings = new Settings();
                settings.GetSettings();
                Assert.Equal("ORA", settings.TablePrefixOracle);
                Assert.True(settings.ImportDesignerUpdate);
                // A key missing from the file reads as an empty string.
                Assert.Equal(string.Empty, settings.DesignerOracle);

                // The value holds '=' itself and must come back whole.
                settings.UpdateSevenMss = "Server=127.0.0.1;Database=crm;UID=sa;PWD=a=b";
                settings.TablePrefixMss = "CRM";
                settings.TablePrefixOracle = "changed, but not saved for MSS";
                settings.FileName = "/tmp/fieldhelp.xlsx";
                // With true, the MSS values and FileName are written while the changed Oracle
                // prefix is not; ImportDesignerUpdate, already in the file, survives the rewrite.
                settings.SetSettings(true);

                var readBack = new Settings();
                readBack.GetSettings();
                Assert.Equal("Server=127.0.0.1;Database=crm;UID=sa;PWD=a=b", readBack.UpdateSevenMss);
                Assert.Equal("CRM", readBack.TablePrefixMss);
                Assert.Equal("ORA", readBack.TablePrefixOracle);
                Assert.Equal("/tmp/fieldhelp.xlsx", readBack.FileName);
                Assert.True(readBack.ImportDesignerUpdate);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
