namespace update.Crm.Core.Contracts;
/// <summary>
/// Says which company, person and relation fields to fetch, gives an optional filter for each, and
/// sets how deep the tree may recurse.
/// </summary>
public class RelationshipTreeRequest
{
    /// <summary>
    /// Fields of the Company
    /// </summary>
    public RelationshipTreeFieldInfo[] CompanyFields;

    /// <summary>
    /// An aditional filter to apply to the Company
    /// </summary>
    public string CompanyFilter;

    /// <summary>
    /// One ore more bit combinations
    /// </summary>
    public RelationshipTreeMask Flags;

    /// <summary>
    /// The maximum recursion depth
    /// </summary>
    public int MaxRecursionDepth;

    /// <summary>
    /// Fields of the Person
    /// </summary>
    public RelationshipTreeFieldInfo[] PersonFields;

    /// <summary>
    /// An aditional filter to apply to the Person
    /// </summary>
    public string PersonFilter;

    /// <summary>
    /// Fields of the Relation
    /// </summary>
    public RelationshipTreeFieldInfo[] RelationFields;

    /// <summary>
    /// An additional filter to apply to the Relation
    /// </summary>
    public string RelationFilter;
}
