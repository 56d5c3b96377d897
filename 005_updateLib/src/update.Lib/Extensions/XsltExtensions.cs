namespace update.Lib.Extensions
{
	using System.Diagnostics.CodeAnalysis;
	using System.Xml.Xsl;
	
	/// <summary>
	/// Provides XSLT parameter list extensions.
	/// </summary>
	public static class XsltExtensions
	{
		/// <summary>
		/// Sets or adds an XSLT parameter with the specified name and namespace to a parameter list.
		/// </summary>
		/// <param name="list">An XsltArgumentList.</param>
		/// <param name="name">The local name of the parameter.</param>
		/// <param name="namespaceUri">The namespace URI of the parameter.</param>
		/// <param name="parameter">The object that specifies the value of the parameter.</param>
		[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Param")]
		public static void SetParam(this XsltArgumentList list, string name, string namespaceUri, object parameter)
		{
			// AddParam throws when a parameter with this name and namespace already exists, so it
			// is removed first.
			if (list.GetParam(name, namespaceUri) != null)
			{
				list.RemoveParam(name, namespaceUri);
			}
			list.AddParam(name, namespaceUri, parameter);
		}
	}
}
