/*
 * Enumerates five component states; Created is first and so is the zero value.
 */
namespace update.Lib.Contracts
{
    public enum ComponentState
    {
        Created,
        Initialized,
        Loaded,
        Stalled,
        Disposed
    }
}
