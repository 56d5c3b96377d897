/*
 * Names the kind of change applied to a record, with None as zero.
 */
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts.DataModel
{
	public enum UpdateOperation
	{
		None = 0,
		Create = 1,
		Update = 2,
		Delete = 3
	}
}
