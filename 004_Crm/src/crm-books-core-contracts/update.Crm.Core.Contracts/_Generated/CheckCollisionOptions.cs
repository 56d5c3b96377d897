/*
 * Options for a collision check for one rep over a From–To span. The constructor sets
 * DaysToLookIntoPast to 30 and MaxResults to 100. ExcludedContactTypes stays null until a caller
 * assigns a list.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class CheckCollisionOptions
	{
		/// <remarks />
		public int RepId { get; set; }

		/// <remarks />
		public DateTime From { get; set; }

		/// <remarks />
		public DateTime To { get; set; }

		/// <remarks />
		public int MaxResults { get; set; }

		///<remarks/>
		public int DaysToLookIntoPast { get; set; }

		public IList<int> ExcludedContactTypes { get; set; }

		/// <remarks/>
		public CheckCollisionOptions()
		{
			DaysToLookIntoPast = 30;
			MaxResults = 100;
		}
	}
}
