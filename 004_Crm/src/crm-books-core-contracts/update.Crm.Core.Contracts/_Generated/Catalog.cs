/*
 * Catalog descriptor. The constructor sets ParentCatNo to -1 instead of the int default 0.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	public class Catalog
	{
		public int CatNo { get; set; }
		public int CatNoCore;
		public string Text;
		public bool Fixed { get; set; }
		public int ParentCatNo { get; set; }
		
		/// <remarks/>
		public Catalog()
		{
			ParentCatNo = -1;
		}
	}
}
