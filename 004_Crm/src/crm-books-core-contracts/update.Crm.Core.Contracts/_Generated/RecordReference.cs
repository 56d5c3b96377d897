using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
namespace update.Crm.Core.Contracts
{
	public class RecordReference
	{
		#region Methods (2)
		/// <summary>Returns a <see cref="System.String" /> that represents this instance.</summary>
		/// <returns>A <see cref="System.String" /> that represents this instance.</returns>
		public override string ToString()
		{
			// Index in decimal and ID as 16 hex digits, so index 5 and ID 255 give
			// "#5/x00000000000000ff"; a negative ID prints its two's-complement bits.
			return string.Format(CultureInfo.CurrentCulture, "#{0}/x{1:x16}", this.InfoAreaIndex, this.RecordId);
		}

		/// <summary>Creates a new <see cref="update.Crm.Core.Contracts.RecordReference"/> of the specified information area index and record ID.</summary>
		/// <param name="infoAreaIndex">Index the information area.</param>
		/// <param name="recordId">The database's unique record identifier.</param>
		/// <returns>A <see cref="update.Crm.Core.Contracts.RecordReference"/> of the specified information area index and record ID.</returns>
		public static RecordReference Create(int infoAreaIndex, long recordId)
		{
			return new RecordReference { InfoAreaIndex = infoAreaIndex, RecordId = recordId };
		}
		#endregion Methods
		public int InfoAreaIndex;
		public long RecordId;
	}
}
