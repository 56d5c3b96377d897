using System.Globalization;

namespace update.Crm.Core.Contracts;
/// <summary>
/// References a specific record in a specific info area (also known as table in the CRM database)
/// </summary>
public class LinkRecordReference : RecordReference
{
    /// <summary>
    /// The id of the link (1:n)
    /// </summary>
    public int LinkId;

    /// <summary>
    /// Returns a string representation for the specified RecordReference.
    /// </summary>
    /// <returns>A System.String representation for the specified RecordReference.</returns>
    public override string ToString() => string.Format(CultureInfo.CurrentCulture, "#{0}({2})/x{1:x16}", this.InfoAreaIndex, this.RecordId, this.LinkId);

    /// <summary>
    /// Factory method.
    /// </summary>
    public static LinkRecordReference Create(int infoAreaIndex, long recordId, int linkId) => new LinkRecordReference
    {
        InfoAreaIndex = infoAreaIndex,
        RecordId = recordId,
        LinkId = linkId,
    };
}
