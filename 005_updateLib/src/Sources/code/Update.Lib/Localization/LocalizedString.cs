using System.Collections.Generic;
using update.Lib.Contracts;

namespace update.Lib
{
  /// <summary>
  ///   Represents a string, by its id, and its translations by language (see <see cref="LocalizedStringDictionary"/>).
  /// </summary>
  public sealed class LocalizedString
  {
    private readonly Dictionary<LanguageUid, string> _translations = new Dictionary<LanguageUid, string>();

    public string Id { get; set; }

    public IDictionary<LanguageUid, string> Translations
    {
      get { return _translations; }
    }

    /// <summary>
    /// Adds or replaces the translation into a language.
    /// </summary>
    public void AddString(LanguageUid language, string translation)
    {
      _translations[language] = translation;
    }
  }
}
