/*
 * Defines the catalog contract: reading catalog texts and entries, turning a numeric catalog code
 * into its text, listing catalogs, and adding, importing or maintaining entries. A catalog is
 * named in one of two ways, either by info area index plus field id or by catalog number plus an
 * isFixed flag, and TryGetCatalogNo converts the first form into the second. Most read members
 * come as overload groups whose longer forms add an OutputEncodingType or a catalogLanguage. The
 * hierarchical variants also take a parentValue string.
 */
using update.Lib.Contracts.Annotations;

namespace update.Crm.Core.Contracts
{
    public interface ICatalogs
    {
        /// <summary>
        /// The plain and hierarchical text getters return bare strings. Use the CatalogEntry
        /// getters when more than the text is needed.
        /// </summary>
        string[] GetCatalogTexts(int infoAreaIndex, int fieldId);
        string[] GetCatalogTexts(int infoAreaIndex, int fieldId, OutputEncodingType outputEncoding);
        string[] GetHierachicalCatalogTexts(int infoAreaIndex, int fieldId, string parentValue);
        string[] GetHierachicalCatalogTexts(int infoAreaIndex, int fieldId, string parentValue, OutputEncodingType outputEncoding);
        CatalogEntry[] GetCatalogEntries(int infoAreaIndex, int fieldId);
        CatalogEntry[] GetCatalogEntries(int infoAreaIndex, int fieldId, OutputEncodingType outputEncoding);
        /// <summary>
        /// Here the key is the pair of catalogNo and isFixed, the same pair that TryGetCatalogNo
        /// returns through its out parameters. The two values must therefore come from the same
        /// source.
        /// </summary>
        CatalogEntry[] GetCatalogEntries(int catalogNo, bool isFixed);
        CatalogEntry[] GetCatalogEntries(int catalogNo, bool isFixed, int catalogLanguage);
        CatalogEntry[] GetCatalogEntries(int catalogNo, bool isFixed, int catalogLanguage, OutputEncodingType outputEncoding);
        CatalogEntry[] GetCatalogEntries(int catalogNo, bool isFixed, OutputEncodingType outputEncoding);
        CatalogEntry[] GetHierarchicalCatalogEntries(int infoAreaIndex, int fieldId, string parentValue);
        CatalogEntry[] GetHierarchicalCatalogEntries(int infoAreaIndex, int fieldId, string parentValue, OutputEncodingType outputEncoding);
        CatalogEntry[] GetHierarchicalCatalogEntries(int catalogNo, string parentValue);
        CatalogEntry[] GetHierarchicalCatalogEntries(int catalogNo, string parentValue, int catalogLanguage);
        CatalogEntry[] GetHierarchicalCatalogEntries(int catalogNo, string parentValue, int catalogLanguage, OutputEncodingType outputEncoding);
        CatalogEntry[] GetHierarchicalCatalogEntries(int catalogNo, string parentValue, OutputEncodingType outputEncoding);
        /// <summary>
        /// Translates one numeric catalogCode for the field's catalog into its text. The
        /// hierarchical form also needs the parentValue.
        /// </summary>
        string NumericValueToText(int infoAreaIndex, int fieldId, int catalogCode);
        string NumericValueToText(int infoAreaIndex, int fieldId, int catalogCode, OutputEncodingType outputEncoding);
        string HierarchicalNumericValueToText(int infoAreaIndex, int fieldId, int catalogCode, string parentValue);
        string HierarchicalNumericValueToText(int infoAreaIndex, int fieldId, int catalogCode, string parentValue, OutputEncodingType outputEncoding);
        Catalog[] GetCatalogs(bool isFixed);
        Catalog[] GetCatalogs(bool isFixed, OutputEncodingType outputEncoding);
        /// <summary>
        /// Addresses the catalog by info area and field and returns an int. The request-based
        /// AddCatalogEntry further down returns a MaintenanceCatalogEntry instead.
        /// </summary>
        int AddCatalogEntry(int infoAreaIndex, int fieldId, string text, string parentValue);
        ImportedCatalogEntry ImportCatalogEntry(int catalogNo, NewCatalogEntry catalogEntry);
        Catalog GetCatalog(int catalogNo, bool isFixed);
        Catalog GetCatalog(int catalogNo, bool isFixed, OutputEncodingType outputEncoding);
        /// <summary>
        /// CA1021 is suppressed for parameter index 2, the first out parameter. Under the Try
        /// pattern, callers test the bool before using catalogNo and isFixed.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", MessageId = "2#")]
        bool TryGetCatalogNo(int infoAreaIndex, int fieldId, out int catalogNo, out bool isFixed);

        /// <summary>
        /// Request-based maintenance members. One FindCatalogEntries overload is scoped to a
        /// catalogNo, and the other relies on the options alone.
        /// </summary>
        CatalogMaintenanceResponse ExecuteMaintenance(CatalogMaintenanceRequest request);
        MaintenanceCatalogEntry AddCatalogEntry(AddNewCatalogEntryRequest request);
        MaintenanceCatalogEntry UpdateCatalogEntry(UpdateCatalogEntryRequest request);
        System.Collections.Generic.IList<MaintenanceCatalogEntry> FindCatalogEntries(int catalogNo, FindCatalogEntriesOptions options);
        System.Collections.Generic.IList<MaintenanceCatalogEntry> FindCatalogEntries(FindCatalogEntriesOptions options);
        int GetRights(int catalogNo);
    }
}
