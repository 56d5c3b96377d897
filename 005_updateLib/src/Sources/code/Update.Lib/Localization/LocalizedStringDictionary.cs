using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using update.Lib.Contracts;

namespace update.Lib
{
  /// <summary>
  ///   Represents a dictionary of <see cref="LocalizedString"/> objects.
  /// </summary>
  [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix")]
  public sealed class LocalizedStringDictionary
  {
    #region Public Class Interface

    /// <summary>
    /// Adds a localized string for a specific language.
    /// </summary>
    /// <param name="id">The id of the string to localize.</param>
    /// <param name="language">The language of the specified translation.</param>
    /// <param name="translation">The translated string.</param>
    public void AddString(string id, LanguageUid language, string translation)
    {
      // Both checks run before any entry is created, so a rejected call leaves the dictionary
      // unchanged.
      if (id == null)
      {
        throw new ArgumentNullException("id");
      }

      if (translation == null)
      {
        throw new ArgumentNullException("translation");
      }

      // An existing entry is reused, so translations for one id accumulate across calls.
      LocalizedString localizedString = GetString(id);
      if (localizedString == null)
      {
        localizedString = new LocalizedString { Id = id };

        AddString(localizedString);
      }

      localizedString.AddString(language, translation);
    }

    /// <summary>
    /// Gets a string translation for a specific language.
    /// </summary>
    /// <param name="id">The id of the string to localize.</param>
    /// <param name="language">The language to translate the string into.</param>
    /// <returns>The translation, or <c>null</c> if none exists.</returns>
    public string GetString(string id, LanguageUid language)
    {
      LocalizedString localizedString = GetString(id);
      string translation = null;

      if (localizedString != null)
      {
        localizedString.Translations.TryGetValue(language, out translation);
        // With no translation for the requested language, the one stored under DefaultLanguage is
        // used; null only when neither exists or the id is unknown.
        if (translation == null)
        {
          // try to fall back to default language.
          localizedString.Translations.TryGetValue(DefaultLanguage, out translation);
        }
      }

      return translation;
    }

    #endregion Public Class Interface

    #region Internal Class Interface

    internal void AddString(LocalizedString localizedString)
    {
      if (localizedString == null)
      {
        throw new ArgumentNullException("localizedString");
      }

      // Indexer assignment replaces an entry with the same id, dropping the translations it held.
      _strings[localizedString.Id] = localizedString;
    }

    #endregion Internal Class Interface

    #region Private Class Members

    private LocalizedString GetString(string id)
    {
      LocalizedString localizedString;

      this._strings.TryGetValue(id, out localizedString);
      return localizedString;
    }

    #endregion Private Class Members

    #region Construction

    public LocalizedStringDictionary()
    {
    }

    #endregion Construction

    #region Data

    /// <summary>
    /// The default language.
    /// </summary>
    public static readonly LanguageUid DefaultLanguage = LanguageUid.Invalid;

    /// <summary>
    /// Keys use the default string comparer, so ids are case-sensitive.
    /// </summary>
    private readonly Dictionary<string, LocalizedString> _strings = new Dictionary<string, LocalizedString>();

    #endregion Data
  }
}
