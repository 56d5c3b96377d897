/*
 * Produces an object for a given target service container through CloneTo.
 */
namespace update.Lib.Contracts.Services
{
    public interface ICloneToServiceContainer
    {
        object CloneTo(IServiceContainer target);
    }
}
