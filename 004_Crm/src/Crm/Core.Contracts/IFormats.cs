/*
 * Stores and retrieves format records by record id. Find lists formats, Read writes a format into
 * a caller stream, and ReadTemplate writes the template for a format type. Update and Create
 * accept a stream, bytes or a string, return a record id and report through an out bool whether
 * the format already existed. The copy members create, look up, test and delete copies of a
 * format.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace update.Crm.Core.Contracts
{
    public interface IFormats
    {
        ICollection<FormatResultRow> Find(FormatFindOptions findOptions);
        /// <summary>
        /// Writes the format into outputStream, which the caller provides. The overload with
        /// FormatReadOptions adjusts the read.
        /// </summary>
        void Read(long formatRecordId, Stream outputStream);
        void Read(long formatRecordId, Stream outputStream, FormatReadOptions options);
        void ReadTemplate(int formatType, Stream outputStream);
        /// <summary>
        /// CA1021 is suppressed for index 2, the out existed flag, which is set in addition to the
        /// returned record id.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        long Update(long formatRecordId, Stream inputStream, out bool existed);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        long Update(long formatRecordId, byte[] data, out bool existed);
        /// <summary>
        /// bypassPrivateCheck defaults to false, so callers that omit it keep the private check.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        long Update(long formatRecordId, string data, out bool existed, bool bypassPrivateCheck = false);
        /// <summary>
        /// Create has no record id argument, so the out parameter moves to index 1.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        long Create(Stream inputStream, out bool existed);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        long Create(byte[] data, out bool existed);
        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "1#")]
        long Create(string data, out bool existed);

        // Copies
        long CreateCopy(long formatRecordId);
        /// <summary>
        /// GetCopy, IsCopy and IsOriginal all take a format record id, and CreateCopy returns the
        /// new copy's id as a long.
        /// </summary>
        long GetCopy(long formatRecordId);
        bool IsCopy(long formatRecordId);
        bool IsOriginal(long formatRecordId);
        bool IsCopyingAllowed(long formatRecordId);
        void DeleteCopy(long formatRecordId);
    }
}
