/*
 * A job description that also carries an IJob instance, which a clone shares by reference.
 */
namespace update.Lib.Contracts.Jobs
{
    public class InProcJobDescription : JobDescription
    {
        public IJob Job { get; set; }

        protected override JobDescription Clone(JobDescription newJobDescription)
        {
            // The cast holds when called through Clone(), which builds the new object from the
            // runtime type.
            InProcJobDescription desc = base.Clone(newJobDescription) as InProcJobDescription;
            desc.Job = Job;
            return desc;
        }
    }
}
