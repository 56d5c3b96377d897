/*
 * A named right with a scope.
 */
namespace update.Crm.Core.Contracts
{
    public interface IRight
    {
        string Name { get; }
        RightScopeType Scope { get; }
    }
}
