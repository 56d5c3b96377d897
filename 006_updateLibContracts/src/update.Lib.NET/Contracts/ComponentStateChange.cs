/*
 * Enumerates component state changes in progress; None is first, so default(ComponentStateChange)
 * is None.
 */
namespace update.Lib.Contracts
{
    public enum ComponentStateChange
    {
        None,

        Initializing,
        Loading,
        Stalling,
        Disposing
    }
}
