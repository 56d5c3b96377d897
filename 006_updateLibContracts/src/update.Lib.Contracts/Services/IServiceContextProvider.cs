/*
 * Gets and sets a service container for each context name.
 */
namespace update.Lib.Contracts.Services
{
    public interface IServiceContextProvider
    {
        IServiceContainer GetServices(string contextName);

        void SetServices(string contextName, IServiceContainer container);
    }
}
