namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class FieldHelp
	{
		/// <remarks />
		public string ShortText { get; set; }

		/// <remarks />
		public string LongText { get; set; }

		/// <remarks />
		public string AdminText { get; set; }
	}
}
