/*
 * Declares the session contract through which callers log in and out and reach the CRM subsystems
 * through properties such as Queries, Security, Workflows and SmartClient. Its methods also cover
 * default values, sales reps, mail merge fields, locale and text lookups, transactions, batch work
 * and jobs. The session is disposable and cloneable. Subsystems such as ISmartClient expose a
 * Session property that leads back to it. Data work goes through cursors created here, and
 * transactions begin here and end through the returned ITransaction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace update.Crm.Core.Contracts
{
    public interface ISession : IDisposable, ICloneable
    {
        #region Properties
        int SessionId { get; }
        IApplication Application { get; }
        IAccountManagement AccountManagement { get; }
        ICampaignManagement CampaignManagement { get; }
        ICatalogs Catalogs { get; }
        ICollaboration Collaboration { get; }
        IConfiguration Configuration { get; }
        IDataModel DataModel { get; }
        IDocuments Documents { get; }
        IEventManagement EventManagement { get; }
        IFormats Formats { get; }
        IGeocoding Geocoding { get; }
        IImportExport ImportExport { get; }
        IProcessesAndRoles ProcessesAndRoles { get; }
        IQueries Queries { get; }
        IRecordHistory RecordHistory { get; }
        IReports Reports { get; }
        ISales Sales { get; }
        ISecurity Security { get; }
        ISelections Selections { get; }
        IServiceManagement ServiceManagement { get; }
        ISessionCalendar Calendar { get; }
        ISmartClient SmartClient { get; }
        IStockManagement StockManagement { get; }
        ITelephone Telephone { get; }
        ITracking Tracking { get; }
        IWorkflows Workflows { get; }
        ITicket Ticket { get; }
        ICommunication Communication { get; }
        IEnterpriseStructures EnterpriseStructures { get; }
        string LoginName { get; }
        string UserName { get; }
        string AliasUserName { get; }
        string RepName { get; }
        int RepId { get; }
        int RepGroupId { get; }
        bool IsSupervisor { get; }
        #endregion

        #region Login/Logout

        /// <summary>
        /// Login takes all credentials in one UserLoginRequest, while IsLoggedIn and ChangePassword
        /// take the user name and password strings directly.
        /// </summary>
        void Login( UserLoginRequest userLoginRequest );

        void Logout();

        bool IsLoggedIn( string userName, string password );

        /// <summary>
        /// AssertLoggedIn returns a bool rather than void, so the caller gets the outcome as a
        /// value to check.
        /// </summary>
        bool AssertLoggedIn();

        void ChangePassword( string userName, string oldPassword, string newPassword );

        #endregion

        /// <summary>
        /// Refresh comes with and without RefreshOptions; the parameterless overload leaves the
        /// choice of options to the implementation.
        /// </summary>
        void Refresh( RefreshOptions options );

        void Refresh();

        void ResetCountryTable();

        void ReloadStationConfiguration();

        /// <summary>
        /// Record ids in this interface are long and info area indexes are int;
        /// GetGenericLinkedRecord maps one RecordReference to another.
        /// </summary>
        RecordReference GetGenericLinkedRecord( RecordReference record );

        string GetRecordReferenceString( int infoAreaIndex, long recordId );

        RecordIdKeyValues GetRecordIdKeyValues( int infoAreaIndex, long recordId );

        /// <summary>
        /// CopyRecord copies the source into the info area given by destinationInfoareaIndex and
        /// returns a reference to the resulting record.
        /// </summary>
        RecordReference CopyRecord( RecordReference sourceRecord, int destinationInfoareaIndex, CopyRecordOptions options );

        IRecordMerge CreateRecordMerge( RecordMergeOptions options );

        FieldAndValue[] GetTriggerDefaultValues( int infoAreaIndex );

        /// <summary>
        /// The GetDefaultValues overloads widen step by step. They add an optional named
        /// default-value set, a record id, link references and a flag that chooses numeric catalog
        /// values.
        /// </summary>
        FieldAndValue[] GetDefaultValues( int infoAreaIndex );

        FieldAndValue[] GetDefaultValues( int infoAreaIndex, bool catalogsAreNumeric );

        FieldAndValue[] GetDefaultValues( int infoAreaIndex, LinkRecordReference[] links, bool catalogsAreNumeric );

        FieldAndValue[] GetDefaultValues( int infoAreaIndex, long recordId, LinkRecordReference[] links, bool catalogsAreNumeric );

        FieldAndValue[] GetDefaultValues( string defaultValueName, int infoAreaIndex );

        FieldAndValue[] GetDefaultValues( string defaultValueName, int infoAreaIndex, bool catalogsAreNumeric );

        FieldAndValue[] GetDefaultValues( string defaultValueName, int infoAreaIndex, LinkRecordReference[] links, bool catalogsAreNumeric );

        FieldAndValue[] GetDefaultValues( string defaultValueName, int infoAreaIndex, long recordId, LinkRecordReference[] links, bool catalogsAreNumeric );

        /// <summary>
        /// SetDefaultValues writes field/value pairs for one info area, with or without the
        /// catalogsAreNumeric flag; ResetDefaultValues needs only the info area index.
        /// </summary>
        void SetDefaultValues( int infoAreaIndex, FieldAndValue[] defaultValues, bool catalogsAreNumeric );

        void SetDefaultValues( int infoAreaIndex, FieldAndValue[] defaultValues );

        void ResetDefaultValues( int infoAreaIndex );

        /// <summary>
        /// Sales rep lookups work by rep id, over all reps, or filtered by GetSalesRepsMask.
        /// GetGroupMembers takes a group id and a mask, and GetGroupsForMember returns group ids.
        /// </summary>
        SalesRep GetSalesRep( int repId );
        
        SalesRep[] GetSalesReps();

        SalesRep[] GetSalesReps( GetSalesRepsMask flags );

        SalesRep[] GetGroupMembers( int groupId, GetSalesRepsMask flags );

        int[] GetGroupsForMember( int repId );

        /// <summary>
        /// Mail merge lookups are keyed by the format record's long id; the field list also needs
        /// the record being merged.
        /// </summary>
        string GetMailMergeDocumentKey( long formatRecordId );

        MailMergeField[] GetMailMergeFields( long formatRecordId, RecordReference mergeRecordReference );

        /// <summary>
        /// CreateReadCursor takes an info area index and CreateReadCursorMD takes no arguments.
        /// CreateWriteCursor binds one info area and record id, and CreateFavoritesCursor takes
        /// none.
        /// </summary>
        IReadCursor CreateReadCursor( int infoAreaIndex );

        IReadCursorMD CreateReadCursorMD();

        IWriteCursor CreateWriteCursor( int infoAreaIndex, long recordId );

        IFavoritesCursor CreateFavoritesCursor();

        char YesCharacter { get; }

        char NoCharacter { get; }

        Language Language { get; set; }

        int LanguageNo { get; set; }

        int CatalogLanguage { get; }

        int BaseCurrency { get; set; }

        LocaleSettings GetLocaleSettings();

        void SetLocaleSettings( LocaleSettings settings );

        string GetErrorMessage( int errorCode );

        string LoadString( int textId );

        int GetBestTextLanguage( StatSeqNo key );

        #region Transaction

        /// <summary>
        /// The parameterless BeginTransaction overload takes no TransactionFlags; SoftMode is the
        /// enum's only non-zero flag.
        /// </summary>
        bool IsTransactionActive { get; }

        ITransaction BeginTransaction( TransactionFlags transactionFlags );

        ITransaction BeginTransaction();

        #endregion

        #region Batch

        /// <summary>
        /// BatchUpdate takes a BatchUpdateRequest while BatchDelete takes a BatchOperationRequest;
        /// both return a BatchOperationResponse.
        /// </summary>
        BatchOperationResponse BatchUpdate( BatchUpdateRequest request );

        BatchOperationResponse BatchDelete( BatchOperationRequest request );

        #endregion

        #region Thread

        void Sleep( TimeSpan timeout );

        /// <summary>
        /// CreateJob wraps a Func that receives an IJob&lt;Object&gt; and returns an Object, giving
        /// untyped work; IWorkflows.CreateJob is the typed counterpart.
        /// </summary>
        IJob<Object> CreateJob( Func<IJob<Object>, Object> action );

        #endregion

        void SelectionActivate( int infoAreaIndex, long selectionRecordId );

        void ComputeData( ComputeDataType type, RecordReference recordReference );

        /// <summary>
        /// GetRelationshipTree writes its result into the supplied XmlWriter instead of returning
        /// it, as GenerateLicenseReport does.
        /// </summary>
        void GetRelationshipTree( RecordReference rootRecordReference, RelationshipTreeRequest relationshipTreeRequest, XmlWriter outputStream );

        IDictionary<string, VariableValue> GetVariableValues( GetVariableValuesOptions options );

        VariableValue GetVariableValue( string name );

        string EvaluateFilterExpression( int infoAreaIndex, int fieldId, string filterExpression );

        /// <summary>
        /// GetFieldHelp takes a string info area id, unlike the int info area index used elsewhere
        /// in this interface.
        /// </summary>
        FieldHelp GetFieldHelp( string infoAreaId, int fieldId );


        #region U7License

        void GenerateLicenseReport( LicenseReportOptions options, XmlWriter xmlWriter );

        #endregion
    }
}
