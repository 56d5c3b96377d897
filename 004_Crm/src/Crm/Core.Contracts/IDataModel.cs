/*
 * Data model access: info areas and the links between them, editor models for an info area or a
 * single field, updates, text search, placeholder resolution and a lock. The NotNull members
 * declare a non-null result.
 */
using update.Lib.Contracts.Annotations;

namespace update.Crm.Core.Contracts
{
    public interface IDataModel
    {
        [NotNull]
        IDataModelInfoArea GetInfoArea(int infoAreaIndex);

        InfoAreaLinkType GetInfoAreaLinkType(int infoAreaIndex1, int infoAreaIndex2);

        [NotNull]
        IDataModelInfoArea[] GetInfoAreas(bool checkRights);

        /// <summary>
        /// The one-argument overload builds the model for a whole info area, and the two-argument
        /// overload builds it for a single field.
        /// </summary>
        [NotNull]
        update.Crm.Core.Contracts.DataModel.InfoAreaEditorModel BuildEditorModel(int infoAreaIndex);

        [NotNull]
        update.Crm.Core.Contracts.DataModel.FieldEditorModel BuildEditorModel(int infoAreaIndex, int fieldId);

        [NotNull]
        update.Crm.Core.Contracts.DataModel.UpdateResponse Update([NotNull]update.Crm.Core.Contracts.DataModel.UpdateRequest request);

        [NotNull]
        System.Collections.Generic.IList<update.Crm.Core.Contracts.DataModel.FindTextResponse> FindTexts(string text, int languageNo);

        /// <summary>
        /// Resolves placeholders in text. The second overload also takes a languageNo.
        /// </summary>
        string ResolvePlaceholders(string text);

        string ResolvePlaceholders(string text, int languageNo);
    
        /// <summary>
        /// Locking works with long values: GetLock and AcquireLock return a long, and ReleaseLock
        /// takes a recordId of that type.
        /// </summary>
        long GetLock();

        long AcquireLock();

        void ReleaseLock(long recordId);
    }
}
