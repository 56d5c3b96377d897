using System.Xml;

namespace update.Lib.Contracts.Settings
{
	/// <summary>
	/// Summary description for IXmlSettings.
	/// </summary>
	public interface IXmlSettings
	{
		/// <summary>
		/// Getters only, so callers cannot replace the root node or location here.
		/// </summary>
		XmlNode XmlRootNode
		{
			get;
		}

		string Location
		{
			get;
		}
	}

}
