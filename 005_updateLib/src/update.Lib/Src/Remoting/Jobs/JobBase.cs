/*
 * Base for jobs. Each job is named after its runtime type unless Name is set, and subclasses
 * report progress to Progress subscribers through OnProgressChange.
 */
using System;

using update.Lib.Contracts.Jobs;

namespace update.Lib.Jobs
{
    public abstract class JobBase : IJob
    {
        protected JobBase()
        {
            this.Name = GetType().Name;
        }

        #region IJob Members

        public string Name { get; set; }

        public event EventHandler<ProgressEventArgs> Progress;

        public abstract object Execute();

        #endregion

        protected void OnProgressChange(int percentComplete)
        {
            OnProgressChange(new ProgressEventArgs { PercentComplete = percentComplete });
        }

        protected void OnProgressChange(ProgressEventArgs eventArgs)
        {
            // With no subscribers, the report is dropped.
            if (Progress != null)
            {
                Progress(this, eventArgs);
            }
        }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }
    }
}
