/*
 * Process types used by ITracking to get, acquire and release locks, each with an explicit number
 * grouped by range. The 1000s cover system tasks, the 2000s communication, the 3000s and 4000s
 * administration and maintenance, the 5000s import and export, 8000 and 9000 logins, and the
 * 10000s batch geocoding. No member is zero, so default(TrackingProcessTypes) is not a named
 * value.
 */
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
    [SuppressMessage( "Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue" )]
    [SuppressMessage( "Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames" )]
    public enum TrackingProcessTypes
    {
        /// <summary>
        /// Every member has an explicit value, so reordering changes nothing, but changing a value
        /// changes what reaches the ITracking lock methods.
        /// </summary>
        Rebuild = 1000,
        Selection = 1001,
        AutoSelection = 1002,
        ObjectSelection = 1003,
        AutoObjectSelection = 1004,
        Activity = 1005,
        SystemLock = 1006,
        Merge = 1007,
        OpenDocument = 1008,
        WebMerge = 1009,
        GeneratePbTree = 1010,

        U7Instance = 1100,

        //1x4x ReSerCom
        CommunicationInput = 2000,

        CommunicationOutput = 2001,

        CommunicationSyncDeletion = 2002,

        CommunicationSyncRequest = 2003,

        CommunicationSyncSend = 2004,

        CommunicationReceive = 2005,

        /// <summary>
        /// The communication catalog maintenance entries use 2010–2013, parallel to the
        /// CalatalogMaintenance entries at 4000–4003.
        /// </summary>
        CommunicationCatalogMaintenance = 2010,

        CommunicationCatalogMaintenanceInfoAreas = 2011,

        CommunicationCatalogMaintenanceFormats = 2012,

        CommunicationCatalogMaintenanceDeleteCatalogs = 2013,


        //1x4x Adminserver
        RightsLock = 3000,

        RepHierarchy = 3005,

        CalatalogMaintenance = 4000,

        CalatalogMaintenanceInfoAreas = 4001,

        CalatalogMaintenanceFormats = 4002,

        CalatalogMaintenanceDeleteCatalogs = 4003,

        BatchDelete = 4006,

        BatchUpdate = 4007,

        SaveDataModel = 4009,

        WriteTextTable = 4010,

        DatabaseAnalysis = 4012,

        DatabaseMigration = 4013,

        //leads from 5000 to 6000
        //5xxx
        //Merige-UI (Crm-Station)
        Import = 5000,

        //Merige-UI (Crm-Station)
        Export = 5001,

        //1x4x Communication Web-Services
        Login = 8000,

        /// <summary>
        /// Cockpit entries take the 9000 range, apart from Login at 8000.
        /// </summary>
        CockpitLogin = 9000,

        CockpitImport = 9001,

        BatchGeocodingRemainingLimit = 10000,

        BatchGeocodingBatchesPerDay = 10001,

        BatchGeocodingLock = 10002,
    }
}
