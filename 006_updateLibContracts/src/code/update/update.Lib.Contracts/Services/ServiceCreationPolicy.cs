/*
 * Passed to TryGet to pick None = 0, Revive = 1 or Create = 2.
 */
namespace update.Lib.Contracts.Services
{
    public enum ServiceCreationPolicy
    {
        None,
        Revive,
        Create
    }
}
