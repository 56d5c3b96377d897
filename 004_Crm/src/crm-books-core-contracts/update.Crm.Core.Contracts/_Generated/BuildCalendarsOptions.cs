/*
 * Options for building calendars over a From–To span, for a list of calendar IDs, on behalf of a
 * rep.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class BuildCalendarsOptions
	{
		public DateTime	From { get; set; }
		public DateTime To { get; set; }
		public IList<int> CalendarIds	{ get; set; }

		public int OnBehalfOfRepId { get; set; }
	}
}
