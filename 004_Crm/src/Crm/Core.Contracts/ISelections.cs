/*
 * Selections are addressed either by format name or by format record id. Execute runs a selection,
 * optionally on behalf of a rep id. Create, Clear and AddRecords work by name and an int type,
 * while AddNewRecord and RemoveRecord take one or many record references by name or id.
 * FindSelectionId maps a name, optionally with a source, to an int id.
 */
using System.Collections.Generic;

namespace update.Crm.Core.Contracts
{
    public interface ISelections
    {
        void Execute(string selectionFormatName);
        void Execute(long selectionFormatRecordId);
        void Execute(string selectionFormatName, int onBehalfOfRepId);
        void Execute(long selectionFormatRecordId, int onBehalfOfRepId);
        /// <summary>
        /// Auto selection runs from a request object rather than a name or id.
        /// </summary>
        void ExecuteAuto(ExecuteAutoSelectionRequest request);
        
        /// <summary>
        /// Create returns the new selection's id as a long.
        /// </summary>
        long Create(string selectionFormatName, int type);
        void Clear(string selectionFormatName, int type);
        void AddRecords(string selectionFormatName, int type, RecordReference[] records);
        
        /// <summary>
        /// Overloads accept either a single RecordReference or an IEnumerable of them, under either
        /// form of selection address.
        /// </summary>
        void AddNewRecord(string selectionFormatName, RecordReference record);
        void AddNewRecord(string selectionFormatName, IEnumerable<RecordReference> records);
        void AddNewRecord(long selectionFormatRecordId, RecordReference record);
        void AddNewRecord(long selectionFormatRecordId, IEnumerable<RecordReference> records);
        
        void RemoveRecord(string selectionFormatName, RecordReference record);
        void RemoveRecord(string selectionFormatName, IEnumerable<RecordReference> records);
        void RemoveRecord(long selectionFormatRecordId, RecordReference record);
        void RemoveRecord(long selectionFormatRecordId, IEnumerable<RecordReference> records);

        int FindSelectionId(string selectionFormatName);
        /// <summary>
        /// The second overload narrows the lookup by SelectionSource.
        /// </summary>
        int FindSelectionId(string selectionFormatName, SelectionSource selectionSource);
    }
}
