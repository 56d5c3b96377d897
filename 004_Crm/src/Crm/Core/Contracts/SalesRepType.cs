/*
 * Kind of sales rep entry: a user, a group or a resource.
 */
namespace update.Crm.Core.Contracts
{
    public enum SalesRepType
    {
        User = 0,
        Group = 1,
        Resource = 2,
    }
}
