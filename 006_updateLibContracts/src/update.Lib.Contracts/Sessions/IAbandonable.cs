/*
 * Something, such as a session, that can be abandoned with one call.
 */
namespace update.Lib.Contracts.Sessions
{
    public interface IAbandonable
    {
        void Abandon();
    }
}
