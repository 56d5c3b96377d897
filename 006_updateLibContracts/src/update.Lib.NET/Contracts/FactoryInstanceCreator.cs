/*
 * Delegate that produces an object from a sender, a factory registration and an argument array.
 */
namespace update.Lib.Contracts
{
    public delegate object FactoryInstanceCreator(object sender, IFactoryRegistration registration, object[] args);
}
