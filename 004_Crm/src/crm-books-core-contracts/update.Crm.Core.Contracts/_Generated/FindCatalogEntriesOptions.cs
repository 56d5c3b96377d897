/*
 * Search options for catalog entries. The constructor sets TenantNo to -1 and LongText to "*". The
 * other strings stay null, and the four DateTime bounds start at DateTime.MinValue.
 */
using System;
using System.Xml.Serialization;
namespace update.Crm.Core.Contracts
{
	public class FindCatalogEntriesOptions
	{
		/// <remarks />
		public int TenantNo;

		/// <remarks />
		public string ExternalKey;

		/// <remarks />
		[XmlArrayItem(ElementName = "Item")]
		public int[] CatalogLanguages;

		/// <remarks />
		public string Text;

		/// <remarks />
		public string LongText;

		/// <remarks />
		public DateTime ValidFromBegin;

		/// <remarks />
		public DateTime ValidFromEnd;

		/// <remarks />
		public DateTime ValidToBegin;

		/// <remarks />
		public DateTime ValidToEnd;

		/// <remarks />
		public FindCatalogEntriesOptions()
		{
			TenantNo = -1;
			LongText = "*";
		}
	}
}
