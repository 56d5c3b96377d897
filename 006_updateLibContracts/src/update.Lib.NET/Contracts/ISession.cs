/*
 * Session contract: a component tied to an application, plus a factory that creates sessions from
 * a service container and a user type.
 */
namespace update.Lib.Contracts
{
    using update.Lib.Contracts.Services;

    public interface ISession : IComponent
    {
        IApplication Application { get; }
    }

    public interface ISessionFactory
    {
        ISession CreateSession(IServiceContainer serviceContainer, string userType);
        void CreateConfigurationSession(ISession session, string userType);
    }
}
