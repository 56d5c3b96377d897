/*
 * Status of a task within a job, from Void = 0 to Failed = 4.
 */
namespace update.Lib.Contracts.Jobs
{
    public enum TaskStatus
    {
        Void,
        Todo,
        Executing,
        Complete,
        Failed
    }
}
