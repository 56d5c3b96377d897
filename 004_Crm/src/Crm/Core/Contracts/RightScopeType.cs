/*
 * Scope a right applies to: station, rep group, rep or role; Invalid is -1.
 */
namespace update.Crm.Core.Contracts
{
    public enum RightScopeType
    {
        Invalid = -1,
        Station = 0,
        RepGroup = 1,
        Rep = 2,
        Role = 3
    }
}
