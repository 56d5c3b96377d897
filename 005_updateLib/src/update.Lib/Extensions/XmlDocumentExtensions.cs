namespace update.Lib.Extensions
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Xml;

	/// <summary>
	/// Provides XmlDocument extensions.
	/// </summary>
	public static class XmlDocumentExtensions
	{
		/// <summary>
		/// Returns the inner text of a node selected by XPath.
		/// </summary>
		/// <param name="xdoc">An XmlDocument node.</param>
		/// <param name="xpath">XPath.</param>
		/// <returns>String.</returns>
		public static string ValueOf(this XmlDocument xdoc, string xpath)
		{
			XmlNode n = xdoc.SelectSingleNode(xpath);
			return (n != null)
						? n.InnerText
						: null;
		}

		/// <summary>
		/// Loads XML into an XmlDocument.
		/// </summary>
		/// <param name="xdoc">An XmlDocument instance.</param>
		/// <param name="xml">XML.</param>
		/// <returns>XmlDocument instance.</returns>
		public static XmlDocument LoadXmlEx(this XmlDocument xdoc, string xml)
		{
			xdoc.LoadXml(xml);
			return xdoc;
		}

		/// <summary>
		/// Replaces the XInclude elements (xi:include) of the document by what their href names, relative to
		/// the including document: its XML (with its own includes done), or with parse="text" its text.
		/// </summary>
		/// <param name="xdoc">An XmlDocument instance.</param>
		public static void XInclude(this XmlDocument xdoc)
		{
			// ToList takes a snapshot, because replacing nodes changes the live XmlNodeList while
			// it is being iterated.
			var includes = xdoc.GetElementsByTagName("include", "http://www.w3.org/2001/XInclude").Cast<XmlElement>().ToList();
			foreach (XmlElement include in includes)
			{
				var href = include.GetAttribute("href");
				// Without a BaseURI, href is resolved against the current working directory.
				var uri = string.IsNullOrEmpty(include.BaseURI) ? new Uri(Path.GetFullPath(href)) : new Uri(new Uri(include.BaseURI), href);

				XmlNode included;
				if (include.GetAttribute("parse") == "text")
				{
					// The encoding attribute is not read; StreamReader detects the encoding from a
					// byte order mark, else uses UTF-8.
					using (var reader = new StreamReader((Stream)new XmlUrlResolver().GetEntity(uri, null, typeof(Stream))))
					{
						included = xdoc.CreateTextNode(reader.ReadToEnd());
					}
				}
				else
				{
					var document = new XmlDocument();
					document.Load(uri.AbsoluteUri);
					// Nested includes are resolved before import.
					document.XInclude();
					// A node from another document must be imported before insertion; only its
					// document element is taken.
					included = xdoc.ImportNode(document.DocumentElement, true);
				}

				include.ParentNode.ReplaceChild(included, include);
			}
		}
	}
}
