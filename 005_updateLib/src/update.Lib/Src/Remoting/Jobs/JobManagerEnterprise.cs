using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;

using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.IO;
using update.Lib.Contracts.IO.IsolatedStorage;
using update.Lib.Contracts.Jobs;
using update.Lib.Contracts.Schedule;
using update.Lib.Contracts.Services;
using update.Lib.Extensions;
using update.Lib.Logging;
using update.Lib.Settings;
using update.Lib.Jobs;

namespace update.Lib.Jobs
{
    /// <summary>
    /// Encapsulates job execution within main application thread.
    /// </summary>
    public class JobManagerEnterprise : JobManager
    {
        private readonly IServiceLocator _services;

        public JobManagerEnterprise([NotNull] IServiceLocator services)
            : base(services)
        {
            _services = services;
        }

        public string SessionName { get; set; }

        public string ServiceName { get; set; }

        /// <summary>
        /// The placeholders are {0} the base64 job description, {1} the session name and {2} the
        /// service name.
        /// </summary>
        private readonly string startupArguments = "--execute --name=\"{2}.executor\" --j={0} --s={1}";
        private readonly string processExecutable = "update.Server.exe";
        /// <summary>
        /// The launcher returns the payload of the stderr line that starts with this prefix.
        /// </summary>
        private readonly string externalProcessResult = "Update.Server.Job.Result=";

        /// <summary>Executes given job.</summary>
        /// <param name="queuedJob">The queued job to execute.</param>
        protected override void PerformJob(QueuedJob queuedJob)
        {
            // Each job runs on its own thread, so this returns at once. SafeExecuteJob logs
            // failures, because an unhandled exception on a thread ends the process.
            var thread = new System.Threading.Thread(() => SafeExecuteJob(() => base.PerformJob(queuedJob), queuedJob));
            thread.Start();
        }

        /// <summary>
        /// Executes the job in specified action and handles exception
        /// occured in execution with help of <see cref="ExceptionHandler"/> method.
        /// </summary>
        /// <param name="action">The job action.</param>
        /// <param name="queuedJob">The queued job.</param>
        protected void SafeExecuteJob(Action action, QueuedJob queuedJob)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                ExceptionHandler(ex, queuedJob);
            }
        }

        /// <summary>
        /// Handles an exception occured in job execution.
        /// </summary>
        /// <param name="ex">Exception to handle.</param>
        /// <param name="queuedJob">The queued job.</param>
        protected void ExceptionHandler(Exception ex, QueuedJob queuedJob)
        {
            Log.Current.Error(LogFacility, string.Format("Job #{0} '{1}' failed with an exception.", queuedJob.Id, queuedJob.Name), ex);
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        protected override void ExecuteJob(QueuedJob queuedJob)
        {
            var executeInProcess = queuedJob.Job != null;

            if (queuedJob.JobDescription is ScheduledJobDescription)
            {
                var type = (queuedJob.JobDescription as ScheduledJobDescription).JobType;
                if (typeof(IInProcJob).IsAssignableFrom(type))
                {
                    executeInProcess = true;
                }
            }
            else if (queuedJob.JobDescription is InProcJobDescription)
            {
                executeInProcess = true;
            }

            // Out-of-process execution only when explicitly requested..
            if (DebugModeRemoteJobExecution)
            {
                executeInProcess = false;
            }
            else
            {
                executeInProcess = true;
            }

            if (executeInProcess)
            {
                base.ExecuteJob(queuedJob);
                return;
            }

            // The remote result replaces queuedJob.Result. An exception rethrown by the launcher
            // propagates to the caller.
            var result = ExecuteJobRemotely(queuedJob.JobDescription);

            queuedJob.Result = result;
        }

        /// <summary>
        /// When true, jobs are executed in a separate executor process.
        /// </summary>
        public static bool DebugModeRemoteJobExecution = false;

        /// <summary>
        /// Executes the job as a remote process.
        /// </summary>
        /// <param name="jobDescription">The job description.</param>
        /// <returns>The result returned by the remote process.</returns>
        private object ExecuteJobRemotely(JobDescription jobDescription)
        {
            var serializer = new NetDataContractSerializer();
            string base64 = null;

            using (var stream = new MemoryStream())
            {
                // A clone is serialized, not the queued description itself.
                // NetDataContractSerializer writes CLR type names, so the executor must load the
                // same types.
                serializer.Serialize(stream, jobDescription.Clone());

                var bytes = new byte[stream.Length];
                stream.Seek(0, SeekOrigin.Begin);
                stream.Read(bytes, 0, (int)stream.Length);

                // Base64 lets the binary payload travel as a command-line argument, so the encoded
                // description must fit the OS command-line length limit.
                base64 = Convert.ToBase64String(bytes);

                var processLauncher = _services.Get<IProcessLauncher>();
                // The executable is resolved against the application base directory, not the
                // current directory.
                return processLauncher.ExecuteRemoteProcess(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, processExecutable), string.Format(startupArguments, base64, this.SessionName, ServiceName), externalProcessResult);
            }
        }
    }
}
