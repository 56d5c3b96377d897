namespace update.Crm.Core.Contracts;
/// <summary>
/// Describes a field that should be fetched as part of the request.
/// </summary>
public class RelationshipTreeFieldInfo
{
    /// <summary>
    /// Bit combination.
    /// </summary>
    /// <remarks>
    /// If you set byte FieldAttributes = 0x80, the display name
    /// (using the locale from the login) will be fetched.
    /// </remarks>
    public byte FieldAttributes;

    /// <summary>
    /// The FieldId identifying the check field.
    /// </summary>
    public int FieldId;

    /// <summary>
    /// FieldAttributes stays 0, so the 0x80 display-name bit is not set; use the other constructor
    /// to set it.
    /// </summary>
    public RelationshipTreeFieldInfo(int fieldId)
    {
        FieldId = fieldId;
    }

    public RelationshipTreeFieldInfo(int fieldId, byte fieldAttributes)
    {
        FieldId = fieldId;
        FieldAttributes = fieldAttributes;
    }
}
