/*
 * Groups the localized texts that share one StatSeqNo key.
 */
using System.Collections.Generic;
namespace update.Crm.Core.Contracts
{
	public class LocalizedTexts
	{
		/// <remarks/>
		public StatSeqNo Key { get; set; }
		
		public IList<LocalizedText> Texts { get; set; }
	}
}
