using System;

using update.Lib.Contracts.Jobs;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.Lib.Jobs;
using update.Lib.Xml;
using System.Xml.XPath;

namespace update.Lib.Jobs
{
    /// <summary>Defines set of helpers related to <see cref="IJobSchedule"/> interface.</summary>
    public static class JobScheduleExtensions
    {
        /// <summary>Adds a new job schedule defined in the XML node.</summary>
        /// <param name="jobSchedule">The job schedule.</param>
        /// <param name="services">The services.</param>
        /// <param name="node">The XML node.</param>
        public static void Add(this IJobSchedule jobSchedule, IServiceLocator services, XPathNavigator node)
        {
            IServiceFactory serviceFactory = services.Get<IServiceFactory>();

            // A null or empty schedule throws before the description is built.
            string schedule = node.GetAttributeValue("schedule");
            if (string.IsNullOrEmpty(schedule))
            {
                throw new InvalidOperationException("Failed to add job to schedule! Missing XML attribute 'schedule'.");
            }

            // Populate basic information, ie how to get to the job itself..
            var scheduledJobDescription = new ScheduledJobDescription
            {
                UID = Guid.NewGuid().ToString(),
                SessionId = Guid.NewGuid().ToString()
            };

            // serviceId takes precedence; 'type' is read only when serviceId is empty. Each call
            // creates fresh UID and SessionId GUIDs, so adding the same node twice gives two
            // separate entries.
            string serviceIdValue = node.GetAttributeValue("serviceId");

            if (!string.IsNullOrEmpty(serviceIdValue))
            {
                scheduledJobDescription.ServiceId = serviceIdValue;
            }
            else
            {
                string type = node.GetAttributeValue("type");

                if (!string.IsNullOrEmpty(type))
                {
                    // This overload returns null for an unresolvable name. IsAssignableFrom(null)
                    // is false, so an unknown type also ends up null.
                    scheduledJobDescription.JobType = Type.GetType(type);

                    if (!typeof(IJob).IsAssignableFrom(scheduledJobDescription.JobType))
                    {
                        scheduledJobDescription.JobType = null;
                    }
                }
            }

            // Reached when serviceId is empty and 'type' is missing, unresolvable or not an IJob.
            if (scheduledJobDescription.JobType == null && scheduledJobDescription.ServiceId == null)
            {
                throw new InvalidOperationException("Failed to add job to schedule! Either XML attribute 'serviceId' or 'type' must reference a type implementing interface 'IJob'.");
            }

            // Let's see if user has provided a name..
            string jobName = node.GetAttributeValue("name");
            // The name is optional; an empty value keeps the description's default name.
            if (!string.IsNullOrEmpty(jobName))
            {
                scheduledJobDescription.JobName = jobName;
            }

            // The remote process may load its own instance from XML based configuration (!)
            scheduledJobDescription.ConfigurationXml = node.OuterXml;

            // All done, add this to schedule..
            jobSchedule.Add(schedule, scheduledJobDescription);
        }
    }
}
