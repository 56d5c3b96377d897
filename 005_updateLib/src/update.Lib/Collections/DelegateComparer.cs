using System;
using System.Collections.Generic;

namespace update.Lib.Collections
{
    /// <summary>
    ///     A comparer providing an <see cref="IComparer{T}"/> implementation delegating all
    ///     functionality to a lambda/func.
    /// </summary>
    public class DelegateComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int>  _comparer;
        public DelegateComparer(Func<T, T, int> comparer)
        {
            _comparer = comparer;
        }

        /// <summary>
        /// The delegate must follow the IComparer sign rule: negative when x sorts first, zero when
        /// the values are equal, positive otherwise.
        /// </summary>
        public int Compare(T x, T y)
        {
            return _comparer(x, y);
        }
    }
}
