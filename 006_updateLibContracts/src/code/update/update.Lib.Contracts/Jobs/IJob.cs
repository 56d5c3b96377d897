/*
 * Named unit of work whose Execute returns an object and that reports through a Progress event.
 */
using System;

namespace update.Lib.Contracts.Jobs
{
    public interface IJob
    {
        string Name { get; set; }

        event EventHandler<ProgressEventArgs> Progress;

        object Execute();
    }
}
