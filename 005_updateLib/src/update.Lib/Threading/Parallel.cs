/*
 * Repeats a body in parallel while a condition holds, driving Parallel.ForEach over an
 * InfinitePartitioner and ignoring its items. Both delegates run concurrently on several threads.
 * Once an iteration sees false it calls Stop, so no new iterations start, though running ones
 * finish.
 */
namespace update.Lib.Threading
{
    using System;
    using System.Threading.Tasks;
    using update.Lib.Collections.Concurrent;

    public static class Parallel
    {
        public static ParallelLoopResult While(Func<bool> condition, Action<ParallelLoopState> body)
        {
            return System.Threading.Tasks.Parallel.ForEach(new InfinitePartitioner(), (ignored, loopState) =>
            {
                if (condition())
                {
                    body(loopState);
                }
                else
                {
                    loopState.Stop();
                }
            });
        }

        /// <summary>
        /// Same loop, with ParallelOptions supplying cancellation, scheduler or degree of
        /// parallelism.
        /// </summary>
        public static ParallelLoopResult While(ParallelOptions parallelOptions, Func<bool> condition, Action<ParallelLoopState> body)
        {
            return System.Threading.Tasks.Parallel.ForEach(new InfinitePartitioner(), parallelOptions, (ignored, loopState) =>
            {
                if (condition())
                {
                    body(loopState);
                }
                else
                {
                    loopState.Stop();
                }
            });
        }
    }
}
