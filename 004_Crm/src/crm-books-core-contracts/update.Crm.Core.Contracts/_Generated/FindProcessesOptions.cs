/*
 * Process-search options with one Recursive switch. Role-search options have no members.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class FindProcessesOptions
	{
		/// <remarks />
		public bool Recursive;
	}

	public class FindRolesOptions
	{
	}
}
