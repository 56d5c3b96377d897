/*
 * Options for reading variable values filtered by a name prefix. The parameterless constructor
 * leaves NameStartsWith null.
 */
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
namespace update.Crm.Core.Contracts
{
	/// <remarks/>
	public class GetVariableValuesOptions
	{
		/// <remarks/>
		public string NameStartsWith;

		/// <remarks/>
		public GetVariableValuesOptions()
		{
		}

		/// <remarks/>
		public GetVariableValuesOptions(string nameStartsWith)
		{
			this.NameStartsWith = nameStartsWith;
		}
	}
}
