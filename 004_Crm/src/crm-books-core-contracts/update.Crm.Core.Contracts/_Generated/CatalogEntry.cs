/*
 * Describes one catalog value: numeric and text forms, a parent value, sort order, tenant, access
 * rights and validity dates. The constructor starts NumericParentValue at -1 instead of 0. Every
 * other member keeps its default, so ValidFrom and ValidUntil are DateTime.MinValue and the
 * strings are null until set.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class CatalogEntry
	{
		/// <remarks />
		public int AccessRights { get; set; }

		/// <remarks />
		public int Duplicate { get; set; }

		/// <remarks />
		public string ExternalKey { get; set; }

		/// <remarks />
		public int NumericParentValue { get; set; }

		/// <remarks />
		public int NumericValue { get; set; }

		/// <remarks />
		public int SortNumber { get; set; }

		/// <remarks />
		public int TenantNo { get; set; }

		/// <remarks />
		public string TextValue { get; set; }

		/// <remarks />
		public string Description { get; set; }

		/// <remarks />
		public DateTime ValidFrom { get; set; }

		/// <remarks />
		public DateTime ValidUntil { get; set; }

		/// <remarks/>
		public CatalogEntry()
		{
			NumericParentValue = -1;
		}
	}
}
