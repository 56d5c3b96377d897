/*
 * Contracts for a process that is started with a host supplying a process id and a service
 * locator, and later ended.
 */
namespace update.Lib.Contracts
{
    using update.Lib.Contracts.Services;

    public interface IProcess
    {
        void Start(IProcessHost host);
        void End();
    }

    public interface IProcessHost
    {
        string ProcessId { get; }
        IServiceLocator Services { get; }
    }
}
