/*
 * Tests a string table keyed by name and language, then the code page each language maps to. The
 * tests check that the last value added for a language wins, and that a missing language falls
 * back only to the default language.
 */
using update.Lib;
using update.Lib.Contracts;
using Xunit;

namespace Enterprise.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LocalizedStringsAreFoundByLanguageAndFallBackToTheDefaultLanguage()
        {
            var german = new LanguageUid(LanguageCode.ger, 0);
            var polish = new LanguageUid(LanguageCode.Polish, 11);
            var strings = new LocalizedStringDictionary();
            strings.AddString("save", LocalizedStringDictionary.DefaultLanguage, "Save");
            strings.AddString("save", german, "Sichern");
            // Adding "save" for German a second time replaces "Sichern", so the German lookup
            // below expects "Speichern".
            strings.AddString("save", german, "Speichern");
            strings.AddString("close", german, "Schließen");

            Assert.Equal("Speichern", strings.GetString("save", german));
            // Polish has no "save" of its own, so it gets the default language's "Save".
            Assert.Equal("Save", strings.GetString("save", polish));
            // "close" exists only in German and not in the default language, so Polish gets null:
            // the fallback goes to the default language and never to any other one.
            Assert.Null(strings.GetString("close", polish));
            Assert.Null(strings.GetString("open", german));
        }

        [Theory]
        [InlineData(LanguageCode.Polish, 1250)]
        [InlineData(LanguageCode.gre, 1253)]
        [InlineData(LanguageCode.Byelorussian, 1251)]
        [InlineData(LanguageCode.Japanese, 932)]
        public void LanguagesGetTheirCodePage(LanguageCode language, int codePage)
        {
#pragma warning disable 618
            // Warning 618 is the C# warning for using a member marked Obsolete; it is switched off
            // around this call only.
            Assert.Equal(codePage, LanguageTools.GetEncoding(language).CodePage);
#pragma warning restore 618
        }
    }
}
