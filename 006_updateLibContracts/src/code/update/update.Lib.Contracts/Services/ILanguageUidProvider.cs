/*
 * Exposes the current LanguageUid and a LanguageChanged event for listeners.
 */
using System;

namespace update.Lib.Contracts.Services
{
    public interface ILanguageUidProvider
    {
        LanguageUid Language { get; }

        event EventHandler LanguageChanged;
    }
}
