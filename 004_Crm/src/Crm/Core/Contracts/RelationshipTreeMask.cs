/*
 * Bit flags shaping a relationship tree, such as including reciprocal relations or company and
 * person scopes.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace update.Crm.Core.Contracts
{
	[Flags]
	public enum RelationshipTreeMask
	{
		None = 0x0000000,
		IncludeReciprocalRelations = 0x0000001,
		CompanyRelatedOverview = 0x0200000,
		PersonRelated = 0x0400000,
		CompanyRelated = 0x0800000,
		CompanyOverview = 0x1000000
	}
}
