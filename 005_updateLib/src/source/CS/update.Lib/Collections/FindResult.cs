/*
 * Carries one page of found items, a more-exist flag and a skip count.
 */
using System.Collections.Generic;

namespace update.Lib.Collections
{
	public class FindResult<T> : IFindSkipResult<T>, IFindResult<T>
	{
		public IList<T> Items { get; set; }
		public bool MoreExist { get; set; }
		public int Skipped { get; set; }
	}
}
