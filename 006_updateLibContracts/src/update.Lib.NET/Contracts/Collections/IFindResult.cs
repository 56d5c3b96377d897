/*
 * Defines shapes for find results: a list of items and whether more exist, optionally with a
 * skipped count.
 */
namespace update.Lib.Collections
{
    using System.Collections.Generic;

    public interface IFindResult<T>
    {
        IList<T> Items { get; }
        bool MoreExist { get; }
    }

    public interface IFindSkipResult<T> : IFindResult<T>
    {
        int Skipped { get; }
    }
}
