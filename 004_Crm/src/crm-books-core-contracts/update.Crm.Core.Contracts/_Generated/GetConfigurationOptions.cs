/*
 * Filters configuration reads by a scope mask.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class GetConfigurationOptions
	{
		/// <remarks />
		public ConfigurationScopeMask ScopeFilter;
	}
}
