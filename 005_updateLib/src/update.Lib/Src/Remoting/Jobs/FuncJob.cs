#define CODE_ANALYSIS

using update.Lib.Contracts;
using update.Lib.Contracts.Annotations;
using update.Lib.Contracts.Jobs;
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Lib.Jobs
{
    /// <summary>Defines function as a job.</summary>
    public sealed class FuncJob<T> : JobBase
    {
        private readonly Func<T> _function;

        /// <summary>Initializes a new instance of the <see cref="FuncJob{T}"/> class.</summary>
        /// <param name="function">The function.</param>
        /// <exception cref="ArgumentNullException">function</exception>
        public FuncJob([NotNull]Func<T> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            _function = function;
        }

        /// <summary>Represents job main execution.</summary>
        /// <returns>Execution result. <c>null</c> is returned as a valid result.</returns>
        public override object Execute()
        {
            // Progress reports only 0 and 100. If the function throws, 100 is never raised and the
            // exception propagates.
            OnProgressChange(0);

            T result = _function.Invoke();

            OnProgressChange(100);

            return result;
        }
    }

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Reviewed. Suppression is OK here.")]
    public sealed class FuncJob<TIn, TOut> : JobBase
    {
        private readonly Func<TIn, TOut> _function;

        public FuncJob([NotNull]Func<TIn, TOut> function)
        {
            if (function == null)
            {
                throw new ArgumentNullException("function");
            }

            _function = function;
        }

        /// <summary>
        /// Read when Execute runs, so set it beforehand; if never set, default(TIn) is passed.
        /// </summary>
        public TIn Argument{get;set;}

        /// <summary>Represents job main execution.</summary>
        /// <returns>Execution result. <c>null</c> is returned as a valid result.</returns>
        public override object Execute()
        {
            OnProgressChange(0);

            TOut result = _function.Invoke(Argument);

            OnProgressChange(100);

            return result;
        }
    }
}
