/*
 * Contract for any object that can be asked to refresh itself.
 */
namespace update.Lib.Contracts
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
