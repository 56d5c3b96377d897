namespace update.Lib.Contracts
{
    using System;

    /// <summary>
    /// Represents the time from <see cref="Start"/> up to (not including) <see cref="End"/>.
    /// </summary>
    public class DateTimeInterval
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        /// <summary>
        /// Gets whether the two intervals follow each other with no gap between them (they touch or overlap).
        /// </summary>
        /// <returns>1 if <paramref name="other"/> continues this interval, -1 if it leads into it, 0 if there is a gap.</returns>
        public int IsConsecutive(DateTimeInterval other)
        {
            if (other.Start > End || other.End < Start)
            {
                return 0;
            }

            return other.Start >= Start ? 1 : -1;
        }

        /// <summary>
        /// Gets whether this interval lies within <paramref name="other"/>.
        /// </summary>
        public bool IsInside(DateTimeInterval other)
        {
            return Start >= other.Start && End <= other.End;
        }

        /// <summary>
        /// Gets the interval from the earlier start to the later end of the two.
        /// </summary>
        public DateTimeInterval Union(DateTimeInterval other)
        {
            return new DateTimeInterval
            {
                Start = Start <= other.Start ? Start : other.Start,
                End = End >= other.End ? End : other.End
            };
        }
    }
}
