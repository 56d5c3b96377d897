/*
 * Tests the job manager on a hosting environment that is created for each test and disposed after
 * the manager stops. Enqueued jobs run up to a concurrency limit and report status, progress,
 * result and error through IQueuedJob. Both IQueuedJob's Wait and the manager's Wait block until
 * completion. Other tests cover cancelling running and queued jobs and a failing job not blocking
 * the next. They also cover cron schedules that queue one job at a time, and a process launcher
 * that reads a serialized result or exception from another process's standard error.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using update.Lib.ComponentModel;
using update.Lib.Contracts.IO.IsolatedStorage;
using update.Lib.Contracts.Jobs;
using update.Lib.Extensions;
using update.Lib.Jobs;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>The job that the schedule test names by its type.</summary>
    public sealed class StampJob : JobBase
    {
        public override object Execute()
        {
            return "stamped";
        }
    }

    public class JobsTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private readonly JobManager _manager;

        public JobsTests()
        {
            // The environment must exist before the manager, which takes Application.Current from
            // it.
            HostingEnvironment.Create();
            _manager = new JobManager(Application.Current);
        }

        public void Dispose()
        {
            // The manager stops before the environment it was built on is disposed.
            _manager.Stop();
            HostingEnvironment.Dispose();
        }

        private sealed class HalfwayJob : JobBase
        {
            /// <summary>
            /// Holds the job at 50 percent until the test sets it; its Wait gives up after Timeout,
            /// so a failed test cannot hang the worker.
            /// </summary>
            public readonly ManualResetEventSlim Go = new ManualResetEventSlim();

            public override object Execute()
            {
                OnProgressChange(50);
                Go.Wait(Timeout);
                return "done";
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // SpinUntil returns false when Timeout passes first, which fails the assertion.
            Assert.True(SpinWait.SpinUntil(condition, Timeout));
        }

        [Fact]
        public void JobManagerRunsAQueuedJobAndGivesItsProgressAndResultToEveryWaiter()
        {
            _manager.Start();
            var job = new HalfwayJob();

            IQueuedJob queuedJob = _manager.Enqueue(job, "order-42");
            // Progress is polled, because the job reports it from the worker thread.
            WaitUntil(() => queuedJob.PercentComplete == 50);
            Assert.Equal(JobStatus.Running, queuedJob.Status);
            Assert.Same(queuedJob, _manager.FindJobByExternalKey("order-42"));
            Assert.Same(queuedJob, _manager.RunningJobs.Single());

            // Two more waiters block on the manager and on the job before it is released, so one
            // completion has to wake all three.
            var managerWait = System.Threading.Tasks.Task.Run(() => _manager.Wait(Timeout));
            var otherWaiter = System.Threading.Tasks.Task.Run(() => queuedJob.Wait(Timeout));
            job.Go.Set();
            Assert.True(queuedJob.Wait(Timeout));
            Assert.True(otherWaiter.Result);
            Assert.True(managerWait.Result);

            Assert.Equal(JobStatus.Completed, queuedJob.Status);
            Assert.Equal("done", queuedJob.Result);
            // Completion sets progress to 100, although the job last reported 50.
            Assert.Equal(100, queuedJob.PercentComplete);
            Assert.Same(queuedJob, _manager.CompletedJobs.Single());
            Assert.Same(queuedJob, _manager[queuedJob.Id]);
            // A completed job's Wait returns true at once, even with a zero timeout.
            Assert.True(queuedJob.Wait(TimeSpan.Zero));
        }

        [Fact]
        public void JobManagerCancelsARunningJobAndTakesAWaitingOneOutOfTheQueue()
        {
            // With one slot, the second job stays queued while the first blocks on its token.
            _manager.MaxNumberOfConcurentJobs = 1;
            _manager.Start();
            var started = new ManualResetEventSlim();
            IQueuedJob running = _manager.Enqueue(new CancellableFuncJob<int>(token =>
            {
                started.Set();
                token.WaitHandle.WaitOne(Timeout);
                token.ThrowIfCancellationRequested();
                return 1;
            }));
            IQueuedJob waiting = _manager.Enqueue(new FuncJob<int>(() => 2));
            Assert.True(started.Wait(Timeout));
            Assert.Equal(JobStatus.Queued, waiting.Status);

            Assert.Same(waiting, _manager.Cancel(waiting.Id));
            Assert.True(waiting.Wait(Timeout));
            // The cancelled queued job's wait completes, and the manager no longer finds it by Id.
            Assert.Null(_manager[waiting.Id]);

            Assert.Same(running, _manager.Cancel(running.Id));
            Assert.True(running.Wait(Timeout));
            // The running job sees the cancelled token and throws OperationCanceledException, so
            // it ends as Failed and carries that error.
            Assert.Equal(JobStatus.Failed, running.Status);
            Assert.IsAssignableFrom<OperationCanceledException>(running.Error);
            Assert.True(_manager.Wait(Timeout));
            // The cancelled waiting job never ran, so it has no result.
            Assert.Null(waiting.Result);
        }

        [Fact]
        public void JobThatThrowsFailsWithItsErrorAndTheNextOneRuns()
        {
            _manager.MaxNumberOfConcurentJobs = 1;
            _manager.Start();
            IQueuedJob failing = _manager.Enqueue(new FuncJob<int>(() => throw new InvalidDataException("bad row")));
            IQueuedJob next = _manager.Enqueue(new FuncJob<int>(() => 7));

            // Waiting for the next job is enough: with one slot it runs only after the failing one
            // has ended.
            Assert.True(next.Wait(Timeout));
            Assert.Equal(JobStatus.Failed, failing.Status);
            Assert.IsType<InvalidDataException>(failing.Error);
            Assert.Equal(7, next.Result);
        }

        [Fact]
        public void ScheduleQueuesACronJobForItsNextTimeAndQueuesTheFollowingOneOnlyAfterItRan()
        {
            var node = new XmlDocument();
            node.LoadXml("<Job schedule='*/5 * * * *' name='stamp' type='Enterprise.Tests.StampJob, Enterprise.Tests'/>");
            _manager.Schedule.Add(Application.Current, node.DocumentElement.CreateNavigator());

            _manager.Schedule.Schedule(_manager);
            IQueuedJob first = _manager.QueuedJobs.Single();
            Assert.Equal("stamp", first.Name);
            // The first due time is the next whole minute divisible by five, within five minutes
            // of now.
            Assert.True(first.Due > DateTime.Now && first.Due <= DateTime.Now.AddMinutes(5));
            Assert.Equal(0, first.Due.Minute % 5);
            Assert.Equal(0, first.Due.Second);
            DateTime firstDue = first.Due;

            // Not due yet: it stays queued, and the schedule does not queue another.
            Assert.False(_manager.ExecuteNow());
            _manager.Schedule.Schedule(_manager);
            Assert.Same(first, _manager.QueuedJobs.Single());

            // Moving Due to now makes the job eligible, so ExecuteNow returns true for starting
            // it.
            first.Due = DateTime.Now;
            Assert.True(_manager.ExecuteNow());
            Assert.True(first.Wait(Timeout));
            Assert.Equal("stamped", first.Result);
            Assert.Equal("stamp", first.Name);

            _manager.Schedule.Schedule(_manager);
            // The next run is queued five minutes after the previous due time, not after the
            // moment it actually ran.
            Assert.Equal(firstDue.AddMinutes(5), _manager.QueuedJobs.Single().Due);
        }

        /// <summary>
        /// Encodes a value the way the launcher decodes it after its marker:
        /// NetDataContractSerializer output as Base64.
        /// </summary>
        private static string Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                new NetDataContractSerializer().Serialize(stream, value);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        [Fact]
        public void ProcessLauncherRunsAnotherProcessAndReadsItsResult()
        {
            var launcher = Application.Current.Get<IProcessLauncher>();

            // The shell writes a plain line and then the marker with the encoded string to
            // standard error; only the text after the marker becomes the result.
            object result = launcher.ExecuteRemoteProcess("/bin/sh", "-c \"echo working >&2; echo Update.Server.Job.Result=" + Serialize("42 rows") + " >&2\"", "Update.Server.Job.Result=");

            Assert.Equal("42 rows", result);
        }

        [Fact]
        public void ProcessLauncherThrowsTheErrorThatTheProcessReturnsAndGivesNullWithoutAResult()
        {
            var launcher = Application.Current.Get<IProcessLauncher>();

            // A serialized exception after the marker is rethrown with its message, and output
            // without the marker yields null.
            var error = Assert.Throws<InvalidOperationException>(() => launcher.ExecuteRemoteProcess("/bin/sh", "-c \"echo R=" + Serialize(new InvalidOperationException("no license")) + " >&2\"", "R="));
            Assert.Equal("no license", error.Message);
            Assert.Null(launcher.ExecuteRemoteProcess("/bin/sh", "-c \"echo done >&2\"", "R="));
        }
    }
}
