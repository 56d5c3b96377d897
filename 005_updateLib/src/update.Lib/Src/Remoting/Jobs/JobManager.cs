using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Jobs;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.Lib.Logging;

namespace update.Lib.Jobs
{
    /// <summary>
    /// Queues jobs and runs each, once it is due, on a worker of its own, at most <see cref="MaxNumberOfConcurentJobs"/> at a time.
    /// Once started, a heartbeat hands the manager to its <see cref="Schedule"/>, forgets the jobs completed longer than
    /// <see cref="ExpireCompletedJobsAfter"/> ago and runs the jobs that have become due.
    /// </summary>
    public class JobManager : IJobManager
    {
        /// <summary>The log facility of the jobs.</summary>
        protected static readonly LogFacility LogFacility = new LogFacility("Jobs");

        private readonly IServiceLocator _services;
        private readonly object _lock = new object();
        private readonly List<QueuedJob> _queued = new List<QueuedJob>();
        private readonly List<QueuedJob> _running = new List<QueuedJob>();
        private readonly List<QueuedJob> _completed = new List<QueuedJob>();
        private int _lastId;
        private IJobSchedule _schedule;
        private Timer _heartbeat;

        public JobManager([NotNull] IServiceLocator services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            _services = services;
            HeartbeatInterval = TimeSpan.FromSeconds(1);
            ExpireCompletedJobsAfter = TimeSpan.FromHours(1);
            // Defaults are a heartbeat every second, completed jobs kept for one hour, and one
            // running job per processor.
            MaxNumberOfConcurentJobs = Environment.ProcessorCount;
        }

        #region IJobManager Members

        public bool IsStarted
        {
            get { return _heartbeat != null; }
        }

        public TimeSpan HeartbeatInterval { get; set; }

        public TimeSpan ExpireCompletedJobsAfter { get; set; }

        public int MaxNumberOfConcurentJobs { get; set; }

        public object GlobalJobManagerLockObject
        {
            get { return _lock; }
        }

        public IQueuedJob this[int id]
        {
            get
            {
                lock (_lock)
                {
                    return _queued.Concat(_running).Concat(_completed).FirstOrDefault(j => j.Id == id);
                }
            }
        }

        /// <summary>Gets the schedule (the application's <see cref="IJobSchedule"/> service) that the heartbeat runs.</summary>
        public IJobSchedule Schedule
        {
            get
            {
                lock (_lock)
                {
                    // The service is resolved on first use and kept. While it gives null, it is
                    // asked again on each access.
                    return _schedule ?? (_schedule = _services.Get<IJobSchedule>());
                }
            }
        }

        public IEnumerable<IQueuedJob> QueuedJobs
        {
            get { lock (_lock) return _queued.ToArray(); }
        }

        public IEnumerable<IQueuedJob> RunningJobs
        {
            get { lock (_lock) return _running.ToArray(); }
        }

        public IEnumerable<IQueuedJob> CompletedJobs
        {
            get { lock (_lock) return _completed.ToArray(); }
        }

        public void Start()
        {
            lock (_lock)
            {
                // The timer fires once, at once, and never repeats by itself. Each heartbeat
                // rearms it when done, so heartbeats never overlap however long the schedule
                // takes.
                if (_heartbeat == null)
                    _heartbeat = new Timer(OnHeartbeat, null, TimeSpan.Zero, Timeout.InfiniteTimeSpan);
            }
        }

        /// <summary>Stops the heartbeat; the jobs that run go on to their end, the others wait for the next start.</summary>
        public void Stop()
        {
            lock (_lock)
            {
                _heartbeat?.Dispose();
                _heartbeat = null;
            }
        }

        /// <summary>Waits until no job is queued or running.</summary>
        public void Wait()
        {
            Wait(Timeout.InfiniteTimeSpan);
        }

        public bool Wait(TimeSpan timeout)
        {
            Stopwatch stopwatch = Stopwatch.StartNew();
            // Loops because jobs may be queued or started while waiting. It returns true only once
            // a snapshot shows nothing pending.
            while (true)
            {
                QueuedJob[] pending;
                lock (_lock)
                {
                    pending = _running.Concat(_queued).ToArray();
                }
                if (pending.Length == 0)
                    return true;

                foreach (QueuedJob queuedJob in pending)
                {
                    // The timeout covers the whole wait, not each job: each job gets only what
                    // remains.
                    TimeSpan left = timeout == Timeout.InfiniteTimeSpan ? timeout : timeout - stopwatch.Elapsed;
                    if (left < TimeSpan.Zero || !queuedJob.Wait(left))
                        return false;
                }
            }
        }

        public IQueuedJob Enqueue(JobDescription jobDescription)
        {
            return Enqueue(jobDescription, (jobDescription as InProcJobDescription)?.Job);
        }

        /// <summary>Queues the job, to be run once it is due (<see cref="JobDescription.Due"/>).</summary>
        /// <param name="jobDescription">The job's description.</param>
        /// <param name="job">The job; or null to create it, when it is run, from the description.</param>
        public IQueuedJob Enqueue(JobDescription jobDescription, IJob job)
        {
            if (jobDescription == null)
                throw new ArgumentNullException(nameof(jobDescription));

            QueuedJob queuedJob;
            lock (_lock)
            {
                // Ids start at 1 and grow under the lock, so they are unique within this manager.
                queuedJob = new QueuedJob(++_lastId, jobDescription, job);
                _queued.Add(queuedJob);
            }

            // A started manager runs the job at once if it is due and a slot is free, instead of
            // waiting for the heartbeat.
            if (IsStarted)
                ExecuteNow();

            return queuedJob;
        }

        /// <summary>Takes a job that has not started out of the queue.</summary>
        /// <returns>The job; or null if no such job waits in the queue.</returns>
        public IQueuedJob Dequeue(int id)
        {
            QueuedJob queuedJob;
            lock (_lock)
            {
                queuedJob = _queued.FirstOrDefault(j => j.Id == id);
                if (queuedJob == null)
                    return null;

                _queued.Remove(queuedJob);
            }

            // A dequeued job is completed without joining the completed list, so it can't be found
            // by id afterwards.
            queuedJob.Complete();
            return queuedJob;
        }

        /// <summary>Takes a job that has not started out of the queue, or cancels a running <see cref="ICancellableJob"/>.</summary>
        /// <returns>The job; or null if there is no such job or it can't be cancelled.</returns>
        public IQueuedJob Cancel(int id)
        {
            QueuedJob queuedJob;
            lock (_lock)
            {
                queuedJob = _running.FirstOrDefault(j => j.Id == id);
            }

            if (queuedJob == null)
                return Dequeue(id);

            // A running job whose job is still being created, or isn't an ICancellableJob, is left
            // running and null is returned.
            var cancellableJob = queuedJob.Job as ICancellableJob;
            if (cancellableJob == null)
                return null;

            cancellableJob.Cancel();
            return queuedJob;
        }

        public IQueuedJob FindJobByExternalKey(string externalKey)
        {
            lock (_lock)
            {
                return _queued.Concat(_running).Concat(_completed).FirstOrDefault(j => j.ExternalKey == externalKey);
            }
        }

        /// <summary>Starts the jobs that are due, as many as may run.</summary>
        /// <returns><c>true</c> if a job was started.</returns>
        public bool ExecuteNow()
        {
            var started = new List<QueuedJob>();
            lock (_lock)
            {
                DateTime now = DateTime.Now;
                // Due jobs start earliest first, with Due compared to local time. The list is
                // copied because the loop removes from the queue.
                foreach (QueuedJob queuedJob in _queued.Where(j => j.Due <= now).OrderBy(j => j.Due).ToList())
                {
                    // Jobs past the limit stay queued for a later call. With a limit of zero or
                    // less, no job ever starts.
                    if (_running.Count >= MaxNumberOfConcurentJobs)
                        break;

                    _queued.Remove(queuedJob);
                    _running.Add(queuedJob);
                    // Moving the job and setting Running under the lock keeps concurrent callers
                    // from starting the same job twice.
                    queuedJob.SetStatus(JobStatus.Running);
                    started.Add(queuedJob);
                }
            }

            // The tasks start outside the lock, so no job runs while the lock is held.
            foreach (QueuedJob queuedJob in started)
                System.Threading.Tasks.Task.Factory.StartNew(() => PerformJob(queuedJob), TaskCreationOptions.LongRunning);

            return started.Count > 0;
        }

        #endregion

        /// <summary>Runs the job (<see cref="ExecuteJob"/>) and completes it: its status, error and end.</summary>
        /// <param name="queuedJob">The queued job to run.</param>
        protected virtual void PerformJob(QueuedJob queuedJob)
        {
            Exception error = null;
            // A failure, including one while creating the job, is logged and recorded on the job
            // instead of escaping the worker.
            try
            {
                ExecuteJob(queuedJob);
            }
            catch (Exception ex)
            {
                error = ex;
                Log.Current.Error(LogFacility, string.Format(CultureInfo.InvariantCulture, "Job #{0} '{1}' failed.", queuedJob.Id, queuedJob.Name), ex);
            }

            // The job leaves the running list and gets its error and status in one step under the
            // lock, so readers never see a finished job still running.
            lock (_lock)
            {
                _running.Remove(queuedJob);
                _completed.Add(queuedJob);
                queuedJob.Error = error;
                queuedJob.SetStatus(error == null ? JobStatus.Completed : JobStatus.Failed);
            }
            // Waiters are released only after the lists and the status are updated.
            queuedJob.Complete();

            // Fills the freed slot without waiting for the next heartbeat.
            if (IsStarted)
                ExecuteNow();
        }

        /// <summary>
        /// Executes the job. A job that has not been given is first created from its description (a service or a type),
        /// and named by it if it names one.
        /// </summary>
        protected virtual void ExecuteJob(QueuedJob queuedJob)
        {
            if (queuedJob.Job == null)
            {
                IJob job = CreateJob(queuedJob.JobDescription);
                if (!string.IsNullOrEmpty(queuedJob.JobDescription.JobName))
                    job.Name = queuedJob.JobDescription.JobName;

                queuedJob.Job = job;
            }

            queuedJob.Execute();
        }

        private IJob CreateJob(JobDescription jobDescription)
        {
            var scheduledJobDescription = jobDescription as ScheduledJobDescription;
            IJob job = null;
            // A service id wins over a job type. A description that is neither ends in the
            // exception below.
            if (scheduledJobDescription?.ServiceId != null)
                job = _services.TryGet(scheduledJobDescription.ServiceId, ServiceCreationPolicy.Create) as IJob;
            else if (scheduledJobDescription?.JobType != null)
                job = (IJob)ActivatorTools.CreateInstance(scheduledJobDescription.JobType);

            if (job == null)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The description of job '{0}' names no job to run.", jobDescription.JobName));

            return job;
        }

        private void OnHeartbeat(object state)
        {
            try
            {
                IJobSchedule schedule;
                lock (_lock)
                {
                    schedule = Schedule;
                    // Completed jobs are forgotten after the expiry. With one hour, a heartbeat at
                    // 10:30 drops the jobs that ended before 9:30, and they can no longer be found
                    // by id or external key.
                    DateTime expired = DateTime.Now - ExpireCompletedJobsAfter;
                    _completed.RemoveAll(j => j.DateEnded < expired);
                }

                // The schedule runs outside the lock, so it may enqueue jobs; those that are due
                // start right after.
                schedule?.Schedule(this);
                ExecuteNow();
            }
            catch (Exception ex)
            {
                // Every failure is caught here. An exception escaping a timer callback would end
                // the process, and the timer still has to be rearmed below.
                Log.Current.Error(LogFacility, "The job manager's heartbeat failed.", ex);
            }

            lock (_lock)
            {
                // Rearming under the lock, and only if the timer is still set, keeps a Stop made
                // during this heartbeat from being undone. The interval counts from the end of the
                // heartbeat, so a slow schedule delays the next one.
                _heartbeat?.Change(HeartbeatInterval, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
