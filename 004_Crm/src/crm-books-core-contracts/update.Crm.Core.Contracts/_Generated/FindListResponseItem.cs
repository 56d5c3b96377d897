namespace update.Crm.Core.Contracts
{
	/// <summary>
	/// Public fields only; a new instance has zero scores and null texts.
	/// </summary>
	public class FindListResponseItem
	{
		/// <remarks />
		public string ExternalId;

		/// <remarks />
		public string Text;

		/// <remarks />
		public string Description;

		/// <remarks />
		public string ListName;

		/// <remarks />
		public double Score;

		/// <remarks />
		public double AbortTres;

		/// <remarks />
		public int ListType;

		/// <remarks />
		public int ForceAbort;
	}
}
