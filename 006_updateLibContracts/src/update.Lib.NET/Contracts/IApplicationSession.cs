/*
 * Session contract that adds an Application typed as a specific IApplication, covariant in that
 * type.
 */
namespace update.Lib.Contracts
{
    public interface IApplicationSession<out TApplication> : ISession where TApplication : IApplication
    {
        TApplication Application { get; }
    }
}
