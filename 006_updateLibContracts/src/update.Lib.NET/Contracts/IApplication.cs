/*
 * An application is a component that adds no members of its own.
 */
namespace update.Lib.Contracts
{
    public interface IApplication : IComponent
    {
    }
}
