using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelFieldDetails : DataModelField
	{
		/// <remarks />
		public int Attributes;

		/// <remarks />
		public int CatalogNumber;

		/// <remarks />
		public bool DeleteRight;

		/// <remarks />
		public int[] FieldArrayFieldIds;

		/// <remarks />
		public int Format;

		/// <remarks />
		public bool HasConditionalViewRights;

		/// <remarks />
		public bool HasContitionalUpdateRights;

		/// <remarks />
		public int Length;

		/// <remarks />
		public bool MustField;

		/// <remarks />
		public bool NewCatalogRight;

		/// <remarks />
		public bool NewRight;

		/// <remarks />
		public DataModelFieldTelephoneDetails TelephoneDetails;

		/// <remarks />
		public bool UpdateRight;

		/// <remarks />
		public bool ViewRight;

		/// <remarks />
		public int JoindedInfoAreaIndex;

		/// <remarks />
		public int JoinedFieldId;
	}

	/// <remarks />
	public class DataModelFieldTelephoneDetails
	{
		/// <remarks />
		public int AreaCodeFieldId;

		/// <remarks />
		public int CountryCodeFieldId;

		/// <remarks />
		public int ExtensionFieldId;

		/// <remarks />
		public TelephoneFieldFlags Flags;

		/// <remarks />
		public int PrefixInfoAreaIndex;

		/// <remarks />
		public int TelephoneFieldId;

		/// <remarks />
		public int TelephoneInfoAreaIndex;
	}
}
