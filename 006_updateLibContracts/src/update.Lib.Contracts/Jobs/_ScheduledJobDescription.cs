/*
 * A job description for a scheduled job that names a service, a job type and an XML configuration.
 * Cloning copies these three after the base fields.
 */
namespace update.Lib.Contracts.Jobs
{
    using System;

    public class ScheduledJobDescription : JobDescription
    {
        public string ServiceId { get; set; }
        public Type JobType { get; set; }
        public string ConfigurationXml { get; set; }

        protected override JobDescription Clone(JobDescription newJobDescription)
        {
            // The cast holds when called through Clone(), which creates the new object from the
            // runtime type.
            ScheduledJobDescription desc = base.Clone(newJobDescription) as ScheduledJobDescription;
            desc.ServiceId = ServiceId;
            desc.JobType = JobType;
            desc.ConfigurationXml = ConfigurationXml;
            return desc;
        }
    }
}
