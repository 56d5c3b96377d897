/*
 * Document storage. Read copies a document's content, identified by a string key, into a
 * caller-supplied stream and returns its DocumentInfo. Create and Update store content either from
 * a fileName or from a byte array paired with a documentName, and each returns a DocumentKeyInfo.
 * The Linked variants also take a link record reference. Every storing overload has a form with
 * StoreDocumentOptions, and three members lock, unlock and query the lock state of a document
 * record.
 */
using System.IO;

namespace update.Crm.Core.Contracts
{
    public interface IDocuments
    {
        /// <summary>
        /// The caller owns outputStream. The document bytes are written into it, and the method
        /// returns metadata only.
        /// </summary>
        DocumentInfo Read(string documentKey, Stream outputStream);
        DocumentInfo Read(string documentKey, Stream outputStream, ReadDocumentOptions options);

        /// <summary>
        /// Update targets an existing document record by RecordReference, while Create takes no
        /// record reference.
        /// </summary>
        DocumentKeyInfo Update(RecordReference documentRecordReference, string fileName);
        DocumentKeyInfo Update(RecordReference documentRecordReference, string fileName, StoreDocumentOptions options);
        DocumentKeyInfo Update(RecordReference documentRecordReference, byte[] data, string documentName);
        DocumentKeyInfo Update(RecordReference documentRecordReference, byte[] data, string documentName, StoreDocumentOptions options);
        
        /// <summary>
        /// Same shapes as Update, plus linkRecordReference naming the record the document is linked
        /// to.
        /// </summary>
        DocumentKeyInfo UpdateLinked(RecordReference documentRecordReference, RecordReference linkRecordReference, string fileName);
        DocumentKeyInfo UpdateLinked(RecordReference documentRecordReference, RecordReference linkRecordReference, string fileName, StoreDocumentOptions options);
        DocumentKeyInfo UpdateLinked(RecordReference documentRecordReference, RecordReference linkRecordReference, byte[] data, string documentName);
        DocumentKeyInfo UpdateLinked(RecordReference documentRecordReference, RecordReference linkRecordReference, byte[] data, string documentName, StoreDocumentOptions options);

        DocumentKeyInfo Create(string fileName);
        DocumentKeyInfo Create(string fileName, StoreDocumentOptions options);
        DocumentKeyInfo Create(byte[] data, string documentName);
        DocumentKeyInfo Create(byte[] data, string documentName, StoreDocumentOptions options);

        /// <summary>
        /// Creates a document linked to linkRecordReference.
        /// </summary>
        DocumentKeyInfo CreateLinked(RecordReference linkRecordReference, string fileName);
        DocumentKeyInfo CreateLinked(RecordReference linkRecordReference, string fileName, StoreDocumentOptions options);
        DocumentKeyInfo CreateLinked(RecordReference linkRecordReference, byte[] data, string documentName);
        DocumentKeyInfo CreateLinked(RecordReference linkRecordReference, byte[] data, string documentName, StoreDocumentOptions options);

        /// <summary>
        /// LockDocument and UnLockDocument report a bool.
        /// </summary>
        bool LockDocument(RecordReference documentRecordReference);
        bool UnLockDocument(RecordReference documentRecordReference);
        /// <summary>
        /// IsDocumentLocked returns a ProcessTrackingEntry rather than a bool, so callers read the
        /// lock state from that entry.
        /// </summary>
        ProcessTrackingEntry IsDocumentLocked(RecordReference documentRecordReference);
    }
}
