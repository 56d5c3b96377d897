/*
 * How one info area relates to another: parent, child, link or identity.
 */
namespace update.Crm.Core.Contracts
{
    public enum InfoAreaRelationType
    {
        Parent = 0,
        Child = 1,
        Link = 2,
        Identity = 3,
    }
}
