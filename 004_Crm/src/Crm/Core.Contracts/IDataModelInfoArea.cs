/*
 * Describes one info area of the data model: its identifiers, label, vertical and trigger flag.
 * Methods return its fields, keys, rights, reference fields, trigger fields, field details and
 * links. Several getters have a checkRights overload.
 */
namespace update.Crm.Core.Contracts
{
    public interface IDataModelInfoArea
    {
        int InfoAreaIndex { get; }
        string InfoAreaId { get; }
        string InfoAreaIdBase { get; }
        InfoAreaVerticalTypes Vertical { get; }
        string InfoAreaLabel { get; }
        string InfoAreaXmlName { get; }
        bool HasPlausibilityTrigger { get; }

        DataModelField[] GetFields();
        /// <summary>
        /// With checkRights, the result can depend on the current rights. The parameterless
        /// overload leaves that choice to the implementation.
        /// </summary>
        DataModelField[] GetFields(bool checkRights);
        DataModelKey[] GetKeys();
        InfoAreaRights GetRights();
        DataModelReferenceField[] GetReferenceFields();
        DataModelTriggerFields GetTriggerFields(DataModelGetTriggerFieldsOptions options);
        /// <summary>
        /// The array overload answers many field ids in one call, and the int overload answers a
        /// single field id.
        /// </summary>
        DataModelFieldDetails[] GetFieldDetails(int[] fieldIds);
        DataModelFieldDetails GetFieldDetails(int fieldId);

        DataModelLink[] GetLinks();
        DataModelLink[] GetLinks(bool checkRights);
        /// <summary>
        /// Narrows links to a target info area, and the next overload narrows further to one
        /// linkId.
        /// </summary>
        DataModelLink[] GetLinks(int infoAreaIndex, bool checkRights);
        DataModelLink[] GetLinks(int infoAreaIndex, int linkId, bool checkRights);
    }
}
