/*
 * Abstract base for job descriptions. Clone() builds an empty instance of the runtime type, and
 * the chain of virtual Clone overloads then copies fields into it, base class first.
 */
namespace update.Lib.Contracts.Jobs
{
    using System;

    public abstract class JobDescription : ICloneable
    {
        public DateTime Due { get; set; }
        public string SessionId { get; set; }
        public string ExternalKey { get; set; }
        public string JobName { get; set; }
        public string ExecutionType { get; set; }
        public virtual string UID { get; set; }

        public JobDescription()
        {
            SessionId = Guid.NewGuid().ToString();
        }

        protected virtual JobDescription Clone(JobDescription newJobDescription)
        {
            newJobDescription.Due = Due;
            // A clone never shares the source's session ID; like a new instance, it gets a fresh
            // one.
            newJobDescription.SessionId = Guid.NewGuid().ToString();
            newJobDescription.ExternalKey = ExternalKey;
            newJobDescription.JobName = JobName;
            newJobDescription.ExecutionType = ExecutionType;
            newJobDescription.UID = UID;
            return newJobDescription;
        }

        public object Clone()
        {
            // The runtime type needs a public parameterless constructor. Without one,
            // GetConstructor returns null and this call throws a NullReferenceException.
            return Clone(GetType().GetConstructor(new Type[0]).Invoke(new object[0]) as JobDescription);
        }
    }
}
