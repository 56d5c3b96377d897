/*
 * Builds comparers that order items by a string derived from each item, so callers get an
 * IComparer from a single mapping function.
 */
using System;
using System.Collections.Generic;

namespace update.Lib.Collections
{
    public static class Comparers
    {
        public static IComparer<T> Create<T>(Func<T, string> mapper, StringComparison comparison = StringComparison.Ordinal)
        {
            return new DelegateComparer<T>(
                (item1, item2) =>
                {
                    // Items equal to default(T) skip the mapper and count as null, which
                    // string.Compare sorts first; with an int mapper, 0 therefore sorts before
                    // every other value.
                    var value1 = EqualityComparer<T>.Default.Equals(item1, default(T)) ? null : mapper(item1);
                    var value2 = EqualityComparer<T>.Default.Equals(item2, default(T)) ? null : mapper(item2);
                    return string.Compare(value1, value2, comparison);
                });
        }
    }
}
