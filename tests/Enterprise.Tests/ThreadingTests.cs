using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using update.Lib.Contracts.Exceptions;
using update.Lib.Threading;
using Xunit;
using Parallel = update.Lib.Threading.Parallel;

namespace Enterprise.Tests
{
    public class ThreadingTests
    {
        /// <summary>
        /// Generous so slow build machines do not fail on timing.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        [Fact]
        public void AsyncLockLetsOneHolderInAtATime()
        {
            using (var asyncLock = new AsyncLock())
            {
                // Only inside uses Interlocked; most and total rely on the lock alone, so a lost
                // update would show a broken lock.
                int inside = 0, most = 0, total = 0;
                Task[] workers = Enumerable.Range(0, 4).Select(i => Task.Run(async () =>
                {
                    for (int n = 0; n < 25; n++)
                    {
                        // Alternates synchronous and asynchronous acquisition to check that the
                        // two exclude each other.
                        using (n % 2 == 0 ? asyncLock.Lock() : await asyncLock.LockAsync())
                        {
                            most = Math.Max(most, Interlocked.Increment(ref inside));
                            total++;
                            // Yields while holding the lock so another worker gets a chance to
                            // enter; most would then exceed 1.
                            await Task.Yield();
                            Interlocked.Decrement(ref inside);
                        }
                    }
                })).ToArray();

                Assert.True(Task.WaitAll(workers, Timeout));
                Assert.Equal(1, most);
                // 4 workers × 25 rounds = 100.
                Assert.Equal(100, total);
            }
        }

        [Fact]
        public void AsyncOperationGivesItsResultAndStopsWithAnErrorOnceAborted()
        {
            using (var operation = new AsyncOperation<int>(o => { o.PercentComplete = 100; return 42; }))
            {
                operation.Execute();
                Assert.True(operation.Wait(Timeout));
                Assert.True(operation.IsCompleted);
                Assert.Equal(42, operation.Result);
                Assert.Equal(100, operation.PercentComplete);
            }

            var started = new ManualResetEventSlim();
            bool handlerCalled = false;
            using (var operation = new AsyncOperation<int>(o =>
            {
                started.Set();
                while (true)
                {
                    // The only way out of this endless loop is the abort check throwing.
                    o.AssertNotAborted();
                    Thread.Sleep(5);
                }
            }))
            {
                operation.AbortHandler = () => handlerCalled = true;
                operation.Execute();
                // Waits until the body runs so Abort hits a live operation.
                Assert.True(started.Wait(Timeout));
                operation.Abort();

                Assert.True(operation.IsAborted);
                Assert.True(handlerCalled);
                // Once aborted, Wait raises OperationAbortedException instead of returning.
                Assert.Throws<OperationAbortedException>(() => operation.Wait(Timeout));
            }
        }

        [Fact]
        public void ParallelWhileRunsTheBodyUntilTheConditionFails()
        {
            int taken = 0;

            // Volatile.Read because the body increments taken on other threads.
            ParallelLoopResult result = Parallel.While(() => Volatile.Read(ref taken) < 1000, state => Interlocked.Increment(ref taken));

            // The loop ends by the condition failing, which is reported as not completed.
            Assert.False(result.IsCompleted);
            // Bodies that already passed the condition can each add one more, so the bound allows
            // two per processor.
            Assert.InRange(taken, 1000, 1000 + Environment.ProcessorCount * 2);
        }
    }
}
