using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace update.Lib.Collections.Concurrent
{
    /// <summary>
    /// Partitions an endless sequence (of <c>true</c>) among the workers of a parallel loop, which ends the loop itself
    /// (<see cref="update.Lib.Threading.Parallel.While(System.Func{bool}, System.Action{System.Threading.Tasks.ParallelLoopState})"/>).
    /// </summary>
    public sealed class InfinitePartitioner : Partitioner<bool>
    {
        public override bool SupportsDynamicPartitions
        {
            get { return true; }
        }

        public override IList<IEnumerator<bool>> GetPartitions(int partitionCount)
        {
            IEnumerable<bool> partitions = GetDynamicPartitions();
            return Enumerable.Range(0, partitionCount).Select(i => partitions.GetEnumerator()).ToList();
        }

        public override IEnumerable<bool> GetDynamicPartitions()
        {
            return Endless();
        }

        private static IEnumerable<bool> Endless()
        {
            while (true)
            {
                yield return true;
            }
        }
    }
}
