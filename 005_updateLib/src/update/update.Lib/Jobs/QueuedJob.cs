/*
 * Tracks one queued execution of a job: it wraps an IJob with its description, records status
 * changes with start and end times, and copies progress from the job's Progress event. Internal
 * callers move the status through SetStatus, run the job with Execute, which stores its result,
 * and finish with Complete. Complete detaches and disposes the job and wakes any thread blocked in
 * Wait. Duration and PercentComplete are worked out from the recorded times, status and last
 * progress report, and Due may change only while the job is still queued.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Jobs;

namespace update.Lib.Jobs
{
    public class QueuedJob : IQueuedJob
    {
        private int _percentComplete;
        private IJob _job;
        private ManualResetEvent _finishedEvent;

        private DateTime _due;

        /// <summary>
        /// DateTime.MinValue marks a time not yet recorded; Duration tests for it.
        /// </summary>
        private DateTime _endDateTime = DateTime.MinValue;
        private DateTime _startDateTime = DateTime.MinValue;
        private JobStatus _status = JobStatus.Queued;

        internal QueuedJob(int executionId, [NotNull]JobDescription jobDescription, IJob job)
        {
            if (jobDescription == null) throw new ArgumentNullException(nameof(jobDescription));

            Id = executionId;
            ExternalKey = jobDescription.ExternalKey;
            // Setting Job copies the job's name into Name and subscribes to its progress, so the
            // check below keeps that name and falls back to JobName only when the job is null or
            // its name is blank.
            Job = job;
            SessionId = jobDescription.SessionId;
            Due = jobDescription.Due;
            JobDescription = jobDescription;

            if (String.IsNullOrWhiteSpace(Name))
            {
                Name = jobDescription.JobName;
            }
        }

        public JobDescription JobDescription { get; internal set; }
        public Exception Error { get;internal set; }

        public int Id { get; private set; }
        public string ExternalKey { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Each non-null job assigned here gets OnJobOnProgress attached; Complete assigns null
        /// after detaching the handler from the old job.
        /// </summary>
        public IJob Job
        {
            get { return _job; }
            set
            {
                _job = value;
                if (_job != null)
                {
                    Name = _job.Name;
                    _job.Progress += OnJobOnProgress;
                }
            }
        }

        public JobStatus Status
        {
            get { return _status; }
        }

        public DateTime DateStarted
        {
            get { return _startDateTime; }
        }

        public DateTime DateEnded
        {
            get { return _endDateTime; }
        }

        public TimeSpan Duration
        {
            get
            {
                // Three cases: never started gives zero, started but not ended gives the time
                // elapsed so far, e.g. started 10s ago gives 10s, and ended gives the fixed end
                // minus start.
                if (DateStarted == DateTime.MinValue)
                {
                    return TimeSpan.Zero;
                }
                else if (DateEnded == DateTime.MinValue)
                {
                    return DateTime.Now.Subtract(DateStarted);
                }
                else return DateEnded.Subtract(DateStarted);
            }
        }

        public DateTime Due
        {
            get { return _due; }
            set
            {
                // Relies on the enum order: any status comparing greater than Queued locks the due
                // date.
                if (Status > JobStatus.Queued) throw new InvalidOperationException("The due date of a job must not be changed once it has been scheduled for execution!");
                _due = value;
            }
        }

        public string SessionId { get; set; }

        public int PercentComplete
        {
            get
            {
                // Scheduled always reports 0 and Completed or Failed always report 100, whatever
                // the last progress event said; other states report the last value received, 0
                // before any event.
                switch (Status)
                {
                    case JobStatus.Scheduled:
                        return 0;
                    case JobStatus.Completed:
                    case JobStatus.Failed:
                        return 100;
                    default:
                        return _percentComplete;
                }
            }
        }

        public IList<Contracts.Jobs.Task> Tasks { get; private set; }
        public object Result { get; set; }

        public void Wait()
        {
            if (Status == JobStatus.Completed || Status == JobStatus.Failed) return;
            switch (Status)
            {
                case JobStatus.Completed:
                case JobStatus.Failed:
                    return;
                default:
                    // Blocks until Complete sets the event; a job that never completes blocks
                    // forever here.
                    FinishedEvent.WaitOne();
                    break;
            }
        }

        public bool Wait(TimeSpan timeout)
        {
            if (Status == JobStatus.Completed || Status == JobStatus.Failed) return true;
            switch (Status)
            {
                case JobStatus.Completed:
                case JobStatus.Failed:
                    return true;
                default:
                    // Returns false if the timeout passes before Complete sets the event.
                    return FinishedEvent.WaitOne(timeout);
            }
        }

        [NotNull]
        private ManualResetEvent FinishedEvent
        {
            get
            {
                // Double-checked creation under a lock on this, so concurrent first callers share
                // one event; it starts unsignaled, and once set, a manual-reset event lets every
                // later wait return at once.
                ManualResetEvent result = _finishedEvent;
                if (result == null)
                {
                    lock (this)
                    {
                        result = _finishedEvent;
                        if (result == null)
                        {
                            result = new ManualResetEvent(false);
                            _finishedEvent = result;
                        }
                    }
                }

                return result;
            }
        }

        internal void Execute()
        {
            // Needs Job to be non-null, so it must run before Complete clears it.
            Result = Job.Execute();
        }

        internal void SetStatus(JobStatus status)
        {
            // Ignoring a repeat status keeps the first recorded start or end time.
            if (status == _status) return;

            switch (status)
            {
                case JobStatus.Running:
                    _startDateTime = DateTime.Now;
                    break;
                case JobStatus.Failed:
                case JobStatus.Completed:
                    _endDateTime = DateTime.Now;
                    break;
            }

            _status = status;
        }

        internal void Complete()
        {
            IJob job = Job;
            Job = null;
            if (job != null)
            {
                job.Progress -= OnJobOnProgress;
            }
            // Waiters are released before the job is disposed, so they may resume while disposal
            // is still running.
            FinishedEvent.Set();
            (job as IDisposable)?.Dispose();            
            // NOTE: jobdescription is NOT!!!! disposed here...this may lead to issues!!!
        }

        private void OnJobOnProgress(object sender, ProgressEventArgs eventArgs)
        {
            // Tasks stays null until the first progress event arrives.
            _percentComplete = eventArgs.PercentComplete;
            Tasks = eventArgs.Tasks;
        }
    }
}
