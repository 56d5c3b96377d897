/*
 * Extends IInitAndDisposableService with a separate Load step.
 */
namespace update.Lib.Contracts.Services
{
    public interface IInitLoadAndDisposableService : IInitAndDisposableService
    {
        void Load();
    }
}
