/*
 * Enumerates five reasons a component may shut down, from stalling to a fatal error.
 */
namespace update.Lib.Contracts
{
    public enum ComponentShutdownReason
    {
        IsStalling,
        IsDisposing,
        IsDestroying,
        ApplicationRestart,
        FatalError
    }
}
