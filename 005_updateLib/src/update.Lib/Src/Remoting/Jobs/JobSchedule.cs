using System;
using System.Collections.Generic;
using System.Linq;

using NCrontab;

using update.Lib.Contracts;
using update.Lib.Contracts.Jobs;

namespace update.Lib.Jobs
{
    [Export(typeof(IJobSchedule), Scope = "$transient")]
    internal sealed class JobSchedule : IJobSchedule
    {
        private readonly IDictionary<string, ScheduledItem> _schedules =
            new Dictionary<string, ScheduledItem>(StringComparer.Ordinal);

        #region IJobScheduler Members

        public void Remove(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }

            lock (_schedules)
            {
                _schedules.Remove(key);
            }
        }

        public string Add(string schedule, JobDescription jobDescription)
        {
            if (schedule == null)
            {
                throw new ArgumentNullException("schedule");
            }

            if (jobDescription == null)
            {
                throw new ArgumentNullException("jobDescription");
            }

            CrontabSchedule parsedSchedule = CrontabSchedule.Parse(schedule);

            string key = NewScheduleKey();

            lock (_schedules)
            {
                _schedules.Add(key,
                                new ScheduledItem
                                {
                                    Schedule = parsedSchedule,
                                    Due = DateTime.Now,
                                    JobDescription = jobDescription
                                });
            }

            return key;
        }

        public void Schedule(IJobManager jobManager)
        {
            lock (_schedules)
            {
                foreach (ScheduledItem schedule in _schedules.Values)
                {
                    if (schedule.JobKey != null)
                    {
                        // Let's not progress if old job is still running..
                        IQueuedJob queuedJob = jobManager.FindJobByExternalKey(schedule.JobKey);

                        if (queuedJob != null)
                        {
                            // Do not schedule this instance again..
                            if (queuedJob.Status == JobStatus.Busy)
                            {
                                continue;
                            }
                        }
                    }

                    // Let's not progress if job of same type is still running..
                    if (jobManager.RunningJobs.Any(x => x.JobDescription.UID == schedule.JobDescription.UID))
                    {
                        continue;
                    }

                    schedule.Due = schedule.Schedule.GetNextOccurrence(schedule.Due);

                    IQueuedJob queuedJobInfo = jobManager.Enqueue(CreateJobDescription(schedule));

                    if (queuedJobInfo != null)
                    {
                        schedule.JobKey = queuedJobInfo.ExternalKey;
                    }

                    // else try again next cycle
                }
            }
        }

        #endregion

        /// <summary>Creates job description each time job is scheduled to execute..</summary>
        /// <param name="schedule">The schedule item.</param>
        /// <returns>The job description to enqueue.</returns>
        private static JobDescription CreateJobDescription(ScheduledItem schedule)
        {
            if (schedule.JobDescription != null)
            {
                var jobDescription = schedule.JobDescription.Clone() as JobDescription;
                jobDescription.Due = schedule.Due;
                jobDescription.ExternalKey = NewJobKey(schedule);

                return jobDescription;
            }

            // .. default..
            return new ScheduledJobDescription
            {
                Due = schedule.Due,
                ExternalKey = NewJobKey(schedule)
            };
        }

        /// <summary>Creates new job key.</summary>
        /// <param name="schedule">The schedule.</param>
        /// <returns>The new job key.</returns>
        private static string NewJobKey(ScheduledItem schedule)
        {
            return Guid.NewGuid() + " " + (schedule.Schedule != null ? schedule.Schedule.ToString() : null);
        }

        /// <summary>Creates new schedule key.</summary>
        /// <returns>The new schedule key.</returns>
        private static string NewScheduleKey()
        {
            return Guid.NewGuid().ToString();
        }

        #region Nested type: ScheduledItem

        /// <summary>Defines holder of base scheduled item information.</summary>
        private class ScheduledItem
        {
            public JobDescription JobDescription { get; set; }

            public CrontabSchedule Schedule { get; set; }

            public string JobKey { get; set; }

            public DateTime Due { get; set; }
        }

        #endregion
    }
}
