/*
 * Multi-info-area read cursor. IReadCursorMDReader is the reading half: Read into a row,
 * ReadCount, Skip, Close and the row counters. IReadCursorMD adds the query settings, Open, a
 * factory for info area settings and a job factory. The settings form a tree, where each
 * IReadCursorMDInfoAreaSettings node holds its own info area, key, flags, fields, sort, filter and
 * child nodes.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    /// <summary>
    /// Naming rule NC1007 is suppressed for the interface and several members.
    /// </summary>
    [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming")]
    public interface IReadCursorMDReader : IDisposable
    {
        [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming")]
        bool Read(CursorMDResultRow resultRow);
        /// <summary>
        /// ReadCount returns an int, alongside the bool-returning Read and Skip.
        /// </summary>
        int ReadCount();
        bool Skip();
        void Close();
                
        [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming")]
        int SkippedRows { get; }
        [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming")]
        int TotalRows { get; }
    }

    public interface IReadCursorMD : ICursor, IDisposable, IReadCursorMDReader
    {
        [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming", Justification = "False positive!")]
        IReadCursorMDInfoAreaSettings InfoAreaSettings { get; set; }
        CursorFlags Flags { get; set; }
        CursorFlags2 Flags2 { get; set; }
        int SkipRows { get; set; }
        int MaxRecords { get; set; }
        int MaxRecordsInBuffer { get; set; }
        LinkRecordReference[] LinkRecordReferences { get; set; }
        char DateFormatSign { get; set; }
        OutputEncodingType OutputEncoding { get; set; }
        bool IncludeTotalRows { get; set; }
        /// <summary>
        /// Optional selection record reference for the cursor.
        /// </summary>
        RecordReference SelectionRecord { get; set; }
        void Open();
        /// <summary>
        /// Creates an empty settings node for the caller to fill in and attach to the tree.
        /// </summary>
        IReadCursorMDInfoAreaSettings CreateInfoAreaSettings();
        /// <summary>
        /// Returns an IJob&lt;IReadCursorMDResult&gt;. Its Result property carries the cursor
        /// outcome.
        /// </summary>
        IJob<IReadCursorMDResult> CreateJob();
    }

    public interface IReadCursorMDInfoAreaSettings
    {
        [SuppressMessage("update.FxCop.NamingRules", "NC1007:InterfaceNaming", Justification = "False positive!")]
        int InfoAreaIndex { get; set; }
        string Alias { get; set; }
        CursorReadDirection ReadDirection { get; set; }
        CursorKey Key { get; set; }
        InfoAreaCursorFlags Flags { get; set; }
        InfoAreaCursorFlags2 Flags2 { get; set; }
        /// <summary>
        /// Child nodes of this info area, which make the settings a tree.
        /// </summary>
        IReadCursorMDInfoAreaSettings[] Children { get; set; }
        byte RelationIndex { get; set; }
        int MaxRecords { get; set; }
        int[] FieldIds { get; set; }
        SortField[] SortFields { get; set; }
        string Filter { get; set; }
        /// <summary>
        /// ParentLinkId and RelationIndex describe how this node relates to its parent.
        /// </summary>
        int ParentLinkId { get; set; }
    }
}
