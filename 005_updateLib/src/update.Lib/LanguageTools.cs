/*
 * Maps a LanguageCode to a legacy Windows code-page Encoding, with several languages sharing one
 * code page and any unlisted code falling back to the default encoding.
 */
using System;
using System.Text;
using update.Lib.Contracts;

namespace update.Lib
{
  public static class LanguageTools
  {
    /// <summary>
    /// Every call looks up the encoding again through Encoding.GetEncoding, using its code page
    /// number.
    /// </summary>
    [Obsolete("This should no longer be required, we are talking unicode!")]
    public static Encoding GetEncoding(LanguageCode code)
    {
      // Case labels stacked without a return share the next return, so adding a language to an
      // existing group only needs one more label.
      switch (code)
      {
        case LanguageCode.Croatian:
        case LanguageCode.Czech:
        case LanguageCode.Lithuanian:
        case LanguageCode.Latvian:
        case LanguageCode.Polish:
        case LanguageCode.Romanian:
        case LanguageCode.Slovakian:
        case LanguageCode.Slovenian:
          return Encoding.GetEncoding(1250);   // Latin 2 - Småsprog
        case LanguageCode.GreekDatabase:
          return Encoding.GetEncoding(1253);     // Greek - Græsk
        case LanguageCode.Bulgarian:
        case LanguageCode.Byelorussian:
        case LanguageCode.Russian:
          return Encoding.GetEncoding(1251);   // Russian / Cyrillic - Rusiske
        case LanguageCode.Turkish:
          return Encoding.GetEncoding(1254);   // Turkish Turkish
        /* https://msdn.microsoft.com/fr-fr/library/3zh3wz66%28v=vs.110%29.aspx */
        case LanguageCode.ChineseTrad:
          return Encoding.GetEncoding(936);   // Chinese GB2312
        case LanguageCode.Japanese:
          return Encoding.GetEncoding(932);   // Japanese Shift-JIS
        case LanguageCode.Korean:
          return Encoding.GetEncoding(949);   // Korean
        case LanguageCode.Thai:
          return Encoding.GetEncoding(874);   // Thai
        // Encoding.Default depends on the runtime and system settings, so unlisted codes,
        // including any enum values added later, may get different encodings on different
        // machines.
        default:
          return Encoding.Default;   // ANSI, languages of West and North Europe
      }
    }
  }
}
