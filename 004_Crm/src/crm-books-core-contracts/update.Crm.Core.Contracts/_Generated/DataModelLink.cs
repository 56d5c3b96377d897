/*
 * DataModelLink describes one link between two info areas: the keys on each side, the link and
 * reverse-link IDs, the link type and relation, and the field pairs in LinkFields. Each
 * DataModelLinkField pairs a source with a target, and either side can be an info-area field or a
 * fixed value. A negative field ID passed to its constructor selects a fixed value, which
 * GetSpecialLinkValue turns into text. Both ToString overrides build short readable forms.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class DataModelLink
	{
		/// <remarks />
		public IDataModelInfoArea DestinationInfoArea;

		/// <remarks />
		public int DestinationKeyIndex;

		/// <remarks />
		public DataModelLinkFlags Flags;

		/// <remarks />
		public int KeySetLen;

		/// <remarks />
		public DataModelLinkField[] LinkFields;

		/// <remarks />
		public int LinkId;

		/// <remarks />
		public InfoAreaLinkType LinkType;

		/// <remarks />
		public InfoAreaRelationType RelationType;

		/// <remarks />
		public int ReverseLinkId;
		
		/// <remarks />
		public IDataModelInfoArea SourceInfoArea;

		/// <remarks />
		public int SourceKeyIndex;

		/// <remarks/>
		public DataModelLink()
		{
			ReverseLinkId = -1;
		}

		#region Methods (1) 

		public override string ToString()
		{
			// Requires SourceInfoArea and DestinationInfoArea to be non-null. A LinkId of 0 prints
			// as empty: source FI, LinkId 0 and destination KP give FI==>KP, while LinkId 3 gives
			// FI=3=>KP.
			return string.Format(CultureInfo.InvariantCulture, "{0}={1}=>{2}"
				, this.SourceInfoArea.InfoAreaId
				, this.LinkId != 0 ? this.LinkId.ToString() : string.Empty
				, this.DestinationInfoArea.InfoAreaId);
		}

		#endregion 
	}
	/// <remarks />
	public class DataModelLinkField
	{
		/// <summary>
		/// Negative field IDs that GetSpecialLinkValue maps to fixed values. RelMapStationNo and
		/// RelMapValue are the upper ends of two numeric ranges.
		/// </summary>
		private const int RelMapName = -2;
		private const int RelMapOff = -4;
		private const int RelMapOn = -3;
		private const int RelMapStationNo = -100;
		private const int RelMapValue = -10000;

		/// <remarks />
		public int Length;

		/// <remarks />
		public int SourceFieldId;

		/// <remarks />
		public string SourceInfoAreaId;

		/// <remarks />
		public string SourceValue;

		/// <remarks />
		public int TargetFieldId;

		/// <remarks />
		public string TargetInfoAreaId;

		/// <remarks />
		public string TargetValue;

		/// <remarks />
		public DataModelLinkField(string sourceInfoAreaId, int sourceFieldId, string targetInfoAreaId, int targetFieldId, int length)
		{
			if (sourceFieldId >= 0)
			{
				// informationsbereichsfeld linking informationsbereichsfeld

				this.SourceInfoAreaId = sourceInfoAreaId;
				this.SourceFieldId = sourceFieldId;

				// check if target is an info area field or a special value
				if (targetFieldId >= 0)
				{
					// informationsbereichsfeld linking informationsbereichsfeld
					this.TargetInfoAreaId = targetInfoAreaId;
					this.TargetFieldId = targetFieldId;
				}
				else
				{
					// informationsbereichsfeld linking to special value
					this.TargetInfoAreaId = null;
					// -1 marks the target as a fixed value, which ToString prints in quotes. That
					// value is derived using the source info area ID.
					this.TargetFieldId = -1;
					this.TargetValue = GetSpecialLinkValue(targetFieldId, sourceInfoAreaId);
				}
			}
			else
			{
				// If both sides are negative there is no field at all, so this case throws a
				// CoreException with ErrorCode.Logic.
				if (targetFieldId < 0)
					throw new CoreException(ErrorCode.Logic, string.Format(CultureInfo.InvariantCulture, "No reference fields in info area #{0}.", sourceInfoAreaId));

				// special value linking informationsbereichsfeld
				this.TargetInfoAreaId = targetInfoAreaId;
				this.TargetFieldId = targetFieldId;
				this.SourceFieldId = -1;
				// SourceInfoAreaId stays null in this branch. The value is derived from the
				// original negative ID and the target info area ID, so -3 gives "1".
				this.SourceValue = GetSpecialLinkValue(sourceFieldId, targetInfoAreaId);
			}

			this.Length = length;
		}

		private static string GetSpecialLinkValue(int fieldId, string linkedInfoAreaId)
		{
			switch (fieldId)
			{
				case RelMapName:
					return linkedInfoAreaId;

				case RelMapOn:
					return "1";

				case RelMapOff:
					return "0";

				default:
					// IDs from -100 down to -9999 map to -fieldId - 100, so -105 gives "5" and
					// -100 gives "0".
					if (fieldId <= RelMapStationNo && fieldId > RelMapValue)
						return (-fieldId + RelMapStationNo).ToString(CultureInfo.CurrentCulture);

					// IDs from -10000 down to -10999 map to -fieldId - 10000, so -10042 gives
					// "42". An ID outside every case, such as -1 or -11000, gives null.
					if (fieldId <= RelMapValue && fieldId > -11000)
						return (-fieldId + RelMapValue).ToString(CultureInfo.CurrentCulture);

					return null;
			}
		}

		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Field 12 of FI linked to fixed value -3 prints FI.12==>'1'. A null fixed value
			// prints as ''.
			string source = this.SourceFieldId < 0 ? "'" + this.SourceValue + "'" : this.SourceInfoAreaId + "." + this.SourceFieldId;
			string target = this.TargetFieldId < 0 ? "'" + this.TargetValue + "'" : this.TargetInfoAreaId + "." + this.TargetFieldId;
			return source + "==>" + target;
		}
	}
}
