/*
 * Options for copying a record. The constructor turns Recursive on, so a copy is recursive unless
 * a caller sets it to false.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class CopyRecordOptions
	{
		/// <remarks />
		public long[] PartnerRoleRecordIds { get; set; }

		/// <remarks />
		public bool Recursive { get; set; }

		///<remarks />
		public long TicketRecordId { get; set; }

		/// <remarks />
		public CopyRecordOptions()
		{
			Recursive = true;
		}
	}
}
