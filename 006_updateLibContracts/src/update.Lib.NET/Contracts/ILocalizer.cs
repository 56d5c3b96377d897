/*
 * Contract for translating a text id with a fallback string, which also exposes a list of
 * translators annotated as never null.
 */
namespace update.Lib.Contracts
{
    using System.Collections.Generic;
    using update.Lib.Contracts.Annotations;

    public interface ILocalizer
    {
        string Translate(string textId, string defaultTranslation);

        [NotNull]
        IList<ITranslator> Translators { get; }
    }
}
