/*
 * Options for reading a format, plus one row of a format result. The parameterless constructor
 * leaves PrintXml, UseCoreFieldIds and BypassPrivateCheck false. The two-argument constructor sets
 * the first two, so BypassPrivateCheck can only be set afterwards.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class FormatReadOptions
	{
		/// <remarks />
		public FormatReadOptions()
		{
		}

		/// <remarks />
		public FormatReadOptions(bool printXml, bool useCoreFieldIds)
		{
			PrintXml = printXml;
			UseCoreFieldIds = useCoreFieldIds;
		}

		/// <remarks />
		public bool PrintXml;

		/// <remarks />
		public bool UseCoreFieldIds;

		/// <remarks/>
		public bool BypassPrivateCheck;
	}
	/// <remarks />
	public class FormatResultRow
	{
		/// <remarks />
		public string[] FieldValues;

		/// <remarks />
		public string FormatName;

		/// <remarks />
		public int FormatType;

		/// <remarks />
		public long RecordId;
	}
}
