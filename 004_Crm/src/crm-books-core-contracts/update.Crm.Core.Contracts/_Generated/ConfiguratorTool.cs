/*
 * ConfigurationEntryKey names a configuration value by section, option and an optional string Id.
 * ConfigurationEntry<T> pairs such a key with a scope mask and a typed value. Both key
 * constructors set section and option, but only the three-argument one sets Id, so the
 * two-argument form leaves Id null.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class ConfigurationEntryKey
	{
		/// <remarks />
		public ConfigurationEntryKey(ConfigurationSectionType section, ConfigurationOptionType option)
		{
			this.Section = section;
			this.Option = option;
		}

		/// <remarks />
		public ConfigurationEntryKey(ConfigurationSectionType section, ConfigurationOptionType option, string id)
		{
			this.Section = section;
			this.Option = option;
			this.Id = id;
		}

		#region Properties (3)

		/// <remarks />
		public string Id { get; set; }

		/// <remarks />
		public ConfigurationOptionType Option { get; set; }

		/// <remarks />
		public ConfigurationSectionType Section { get; set; }
		#endregion Properties
	}

	/// <remarks />
	public class ConfigurationEntry<T>
	{
		#region Properties (3)

		/// <remarks />
		public ConfigurationEntryKey Key { get; set; }

		///<remarks/>
		public ConfigurationScopeMask Scope { get; set; }

		/// <remarks />
		public T Value { get; set; }
		#endregion Properties
	}
}
