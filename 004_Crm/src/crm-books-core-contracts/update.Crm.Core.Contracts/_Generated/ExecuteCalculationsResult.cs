using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks />
	public class ExecuteCalculationsResult
	{
		/// <remarks />
		public WriteCursorField[] ChangedFields;
	}
}
