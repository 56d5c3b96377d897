/*
 * Single-info-area read cursor. The settable properties describe the query: output encoding, sort,
 * filter, flags, direction, paging, field ids, link references, key and total counting. Open
 * starts the cursor, Skip and Read advance it into a row from CreateResultRow, and Close ends it.
 * The cursor can also read blobs, delete records and check conditional rights. SkippedRows,
 * TotalRows and Messages report results.
 */
using System;
using System.IO;
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface IReadCursor : ICursor, IDisposable
    {
        OutputEncodingType OutputEncoding { get; set; }
        SortField[] SortFields { get; set; }
        string Filter { get; set; }
        CursorFlags Flags { get; set; }
        CursorReadDirection ReadDirection { get; set; }
        int SkipRows { get; set; }
        int MaxRecords { get; set; }
        int MaxRecordsInBuffer { get; set; }
        int[] FieldIds { get; set; }
        LinkRecordReference[] LinkRecordReferences { get; set; }
        char DateFormatSign { get; set; }
        CursorKey Key { get; set; }
        /// <summary>
        /// Asks the cursor to count rows, which are then reported by TotalRows.
        /// </summary>
        bool IncludeTotalRows { get; set; }
        Message[] Messages { get; }
        int SkippedRows { get; }
        int TotalRows { get; }
        void Open();
        bool Skip();
        /// <summary>
        /// Fills a caller-supplied row and returns a bool. The second overload reads the record
        /// with the given recordId.
        /// </summary>
        bool Read(ICursorResultRow resultRow);
        bool Read(long recordId, ICursorResultRow resultRow);
        /// <summary>
        /// Writes the blob of a record either to a stream or to an XmlWriter, and returns BlobInfo.
        /// </summary>
        BlobInfo ReadBlob(long recordId, Stream stream);
        BlobInfo ReadBlob(long recordId, XmlWriter xmlWriter);
        void Delete(long recordId);
        /// <summary>
        /// The second overload also passes newUpdateDeleteFlags along with the delete.
        /// </summary>
        void Delete(long recordId, int newUpdateDeleteFlags);
        void Close();
        ICursorResultRow CreateResultRow();
        /// <summary>
        /// Six overloads combine a recordId, input field values and CheckConditionalRightsOptions
        /// in every pairing.
        /// </summary>
        ConditionalRight[] CheckConditionalRights(long recordId);
        ConditionalRight[] CheckConditionalRights(FieldAndValue[] inputFields);
        ConditionalRight[] CheckConditionalRights(long recordId, FieldAndValue[] inputFields);
        ConditionalRight[] CheckConditionalRights(long recordId, CheckConditionalRightsOptions options);
        ConditionalRight[] CheckConditionalRights(FieldAndValue[] inputFields, CheckConditionalRightsOptions options);
        ConditionalRight[] CheckConditionalRights(long recordId, FieldAndValue[] inputFields, CheckConditionalRightsOptions options);
    }
}
