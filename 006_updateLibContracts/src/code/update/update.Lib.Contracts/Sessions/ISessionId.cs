/*
 * Exposes a session's identifier as a read-only string.
 */
namespace update.Lib.Contracts.Sessions {
    public interface ISessionId {
        string Id { get; }
    }
}
