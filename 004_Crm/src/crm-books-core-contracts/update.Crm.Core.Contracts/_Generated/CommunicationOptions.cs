/*
 * Abstract base of CommunicationInputOptions and CommunicationOutputOptions, holding
 * station-number selection and shared switches. Its constructor sets StatNoFrom and StatNoTo to -1
 * rather than 0. StatNos stays null until set.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public abstract class CommunicationOptions
	{
		/// <remarks />
		protected CommunicationOptions()
		{
			StatNoFrom = -1;
			StatNoTo = -1;
		}

		/// <remarks />
		public bool MinimizeMemory { get; set; }

		/// <remarks />
		public bool Benchmark { get; set; }

		/// <remarks />
		public IList<int> StatNos { get; set; }

		/// <remarks />
		public int StatNoFrom { get; set; }

		/// <remarks />
		public int StatNoTo { get; set; }

		/// <remarks />
		public CommunicationFlags Flags { get; set; }
	}
}
