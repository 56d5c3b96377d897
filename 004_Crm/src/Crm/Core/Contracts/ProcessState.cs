/*
 * Whether a process is absent, active, or active but read-only.
 */
namespace update.Crm.Core.Contracts
{
    public enum ProcessState
    {
        None = 0,
        Active = 1,
        ActiveReadOnly = 2,
    }
}
