using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Read/Write cursor for CRM 6/7. Note that only one cursor can be open for each info area at a time;
    /// </summary>
    public interface IWriteCursor : ICursor , IDisposable
    {
        /// <summary>
        /// the fields to write
        /// serves also as result after Write() call
        /// </summary>
        WriteCursorField[] Fields
        {
            get;
            set;
        }

        /// <summary>
        /// additional lname's for the write operation (i.e. to define the link values of 1:N links )
        /// </summary>
        LinkRecordReference[] LinkRecordReferences
        {
            get;
            set;
        }

        /// <summary>
        /// Flags that alter the fundamental operation of the cursor.
        /// </summary>
        CursorFlags Flags
        {
            get;
            set;
        }
        /// <summary>
        /// Flags2 that alter the fundamental operation of the cursor.
        /// </summary>
        CursorFlags2 Flags2
        {
            get;
            set;
        }

        /// <summary>
        /// Error and Warnings from the latest CRM operation "open", "close" or "matchup"
        /// </summary>
        Message[] Messages
        {
            get;
        }


        /// <summary>
        /// Reading rights in the wizQL-cursor limits the fields that can be read
        /// via web-service. This property enables a client to find out, which
        /// fields have been limited due to lack of rights.
        /// A null value indicates that no fields have been removed due to right limitations
        /// </summary>
        int[] FieldIdsThatAreDeniedByFieldRights
        {
            get;
        }


        /// <summary>
        /// Original value of Fields[].
        /// </summary>
        WriteCursorField[] OldFields
        {
            get;
            set;
        }

        /// <summary>
        /// Reading Messages after Open, Matchup or Close shows the errors and warnings of that
        /// step.
        /// </summary>
        void Open();

        /// <summary>
        /// Returns a long id, like Write.
        /// </summary>
        long Matchup();


        MatchupResponse[] ExternalMatchup();

        IList<FindAddressResponseItem> ExternalFindAddress();

        IList<FindListResponseItem> ExternalFindList();

        /// <summary>
        /// Per the doc on Fields, that array is also the result after this call, so read it
        /// afterwards instead of keeping a copy.
        /// </summary>
        long Write();

        PlausibilityCheckResult CheckPlausibility();

        /// <summary>
        /// A call with no arguments binds to the parameterless overload above, not to this one with
        /// an empty array.
        /// </summary>
        PlausibilityCheckResult CheckPlausibility( params int[] fieldIds );

        ExecuteCalculationsResult ExecuteCalculations();

        /// <summary>
        /// The same overload rule applies here: ExecuteCalculations() never reaches the params
        /// form.
        /// </summary>
        ExecuteCalculationsResult ExecuteCalculations( params int[] fieldIds );

        /// <summary>
        /// Takes an explicit field id array, with no params, so callers must pass an array.
        /// </summary>
        TriggerResult ExecuteTrigger( AccessMode accessMode, String triggerName, Int32[] fieldIds );

        /// <summary>
        /// Blob content can come from a raw stream or from an XmlReader. ClearBlob removes it.
        /// </summary>
        void WriteBlob( Stream inputStream );

        void WriteBlob( XmlReader reader );

        void ClearBlob();

        /// <summary>
        /// The cursor is also IDisposable, so a using block closes it even when an exception is
        /// thrown.
        /// </summary>
        void Close();
    }
}
