using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ExecuteParameter
	{
		/// <remarks />
		public int Id;

		/// <remarks />
		public string Name;
		
		/// <remarks />
		public string[] Values;
	}
}
